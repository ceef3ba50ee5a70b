// Stands in for the KT internet-phone ActiveX control (AxKTPCBizLib.AxKTPCBizX and its interop
// assembly KTPCBizLib). A plain stand-in: the carrier's server is not reachable from this machine,
// so a login answers 500 (request failed), a call request answers 2000 (not logged in), and no
// caller-ID or call event ever arrives.
using System.Windows.Forms;

namespace AxKTPCBizLib
{
    public delegate void _IKTPCBizXEvents_EventCIDEventHandler(object sender, _IKTPCBizXEvents_EventCIDEvent e);
    public delegate void _IKTPCBizXEvents_EventCTCEventHandler(object sender, _IKTPCBizXEvents_EventCTCEvent e);

    public class _IKTPCBizXEvents_EventCIDEvent
    {
        public string sCaller;
        public string sCallee;
        public string sResult;
    }

    public class _IKTPCBizXEvents_EventCTCEvent
    {
        public string sCaller;
        public string sCallee;
        public string sResult;
        public string sMiSeqno;
    }

    public class AxKTPCBizX : Control
    {
        private const int RequestFailed = 500;
        private const int NotLoggedIn = 2000;

        public event _IKTPCBizXEvents_EventCIDEventHandler EventCID;
        public event _IKTPCBizXEvents_EventCTCEventHandler EventCTC;

        public int Login(int serverType, string apiKey, string id, string password)
        {
            return RequestFailed;
        }

        public int SendCTC(string callerNumber, string calleeNumber)
        {
            return NotLoggedIn;
        }

        /// <summary>The carrier's sign-up, password, help and settings pages: nothing to open here.</summary>
        public void LineJoin(string apiKey) { }
        public void UserJoinEx(int serverType) { }
        public void FindPasswdEx(int serverType) { }
        public void HelpEx(int serverType) { }
        public void SetMyInfo() { }
    }
}
