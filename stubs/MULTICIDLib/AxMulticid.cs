// Stands in for the Sunpo multi-line caller-ID ActiveX control (AxMULTICIDLib.AxMulticid). A plain
// stand-in: no Sunpo box is attached to this machine, so no caller-ID, ring or hook event ever
// arrives.
using System.Windows.Forms;

namespace AxMULTICIDLib
{
    public delegate void _DMulticidEvents_CidMsgRxEventHandler(object sender, _DMulticidEvents_CidMsgRxEvent e);
    public delegate void _DMulticidEvents_RingEventEventHandler(object sender, _DMulticidEvents_RingEventEvent e);
    public delegate void _DMulticidEvents_HookStateChangeEventHandler(object sender, _DMulticidEvents_HookStateChangeEvent e);

    public class _DMulticidEvents_CidMsgRxEvent
    {
        public string cidMsg;
    }

    public class _DMulticidEvents_RingEventEvent
    {
        public string strRing;
    }

    public class _DMulticidEvents_HookStateChangeEvent
    {
        public string hookState;
    }

    public class AxMulticid : Control
    {
        public event _DMulticidEvents_CidMsgRxEventHandler CidMsgRx;
        public event _DMulticidEvents_RingEventEventHandler RingEvent;
        public event _DMulticidEvents_HookStateChangeEventHandler HookStateChange;
    }
}
