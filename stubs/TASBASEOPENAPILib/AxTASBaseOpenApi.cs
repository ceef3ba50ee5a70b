// Stands in for the LG U+ IMS internet-phone ActiveX control (AxTASBASEOPENAPILib.AxTASBaseOpenApi
// and its interop assembly TASBASEOPENAPILib). A plain stand-in: the carrier's server is not
// reachable from this machine, so a login is refused and call requests fail; no ring, channel or
// login event ever arrives.
using System;
using System.Windows.Forms;

namespace AxTASBASEOPENAPILib
{
    public delegate void _DTASBaseOpenApiEvents_SendRingEventEventHandler(object sender, _DTASBaseOpenApiEvents_SendRingEventEvent e);
    public delegate void _DTASBaseOpenApiEvents_SendChannelListEventEventHandler(object sender, _DTASBaseOpenApiEvents_SendChannelListEventEvent e);
    public delegate void _DTASBaseOpenApiEvents_SendLoginResultEventEventHandler(object sender, _DTASBaseOpenApiEvents_SendLoginResultEventEvent e);

    public class _DTASBaseOpenApiEvents_SendRingEventEvent
    {
        public string bstrRingEvent;
    }

    public class _DTASBaseOpenApiEvents_SendChannelListEventEvent
    {
        public string bstrChannelList;
    }

    public class _DTASBaseOpenApiEvents_SendLoginResultEventEvent
    {
        public string bstrLoginResult;
    }

    public class AxTASBaseOpenApi : Control
    {
        public event _DTASBaseOpenApiEvents_SendRingEventEventHandler SendRingEvent;
        public event _DTASBaseOpenApiEvents_SendChannelListEventEventHandler SendChannelListEvent;
        public event _DTASBaseOpenApiEvents_SendLoginResultEventEventHandler SendLoginResultEvent;

        public bool LoginServer(string id, string password, string serverAddress)
        {
            return false;
        }

        public void Click2Call(string callerNumber, string calleeNumber, string callerName)
        {
            throw new InvalidOperationException("Not logged in to the carrier's server.");
        }

        public void Transfer(string number)
        {
            throw new InvalidOperationException("Not logged in to the carrier's server.");
        }

        public void Pickup(string number)
        {
            throw new InvalidOperationException("Not logged in to the carrier's server.");
        }
    }
}
