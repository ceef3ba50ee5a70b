// Stands in for the LG U+ 070 internet-phone ActiveX control (AxLGUBASEOPENAPILib.AxLGUBaseOpenApi
// and its interop assembly LGUBASEOPENAPILib). A plain stand-in: the carrier's server is not
// reachable from this machine, so a login is refused and call requests fail; no ring, channel or
// login event ever arrives.
using System;
using System.Windows.Forms;

namespace AxLGUBASEOPENAPILib
{
    public delegate void _DLGUBaseOpenApiEvents_SendRingEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendRingEventEvent e);
    public delegate void _DLGUBaseOpenApiEvents_SendChannelListEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendChannelListEventEvent e);
    public delegate void _DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendLoginResultEventEvent e);
    public delegate void _DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler(object sender, _DLGUBaseOpenApiEvents_SendChannelOutEventEvent e);

    public class _DLGUBaseOpenApiEvents_SendRingEventEvent
    {
        public string bstrRingEvent;
    }

    public class _DLGUBaseOpenApiEvents_SendChannelListEventEvent
    {
        public string bstrChannelList;
    }

    public class _DLGUBaseOpenApiEvents_SendLoginResultEventEvent
    {
        public string bstrLoginResult;
    }

    public class _DLGUBaseOpenApiEvents_SendChannelOutEventEvent
    {
        public string bstrChannelOut;
    }

    public class AxLGUBaseOpenApi : Control
    {
        public event _DLGUBaseOpenApiEvents_SendRingEventEventHandler SendRingEvent;
        public event _DLGUBaseOpenApiEvents_SendChannelListEventEventHandler SendChannelListEvent;
        public event _DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler SendLoginResultEvent;
        public event _DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler SendChannelOutEvent;

        /// <summary>
        /// Every argument is ignored and the answer is always false, so no login event follows; the
        /// real control sends these credentials to the given server.
        /// </summary>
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
