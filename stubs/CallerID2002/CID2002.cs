// Stands in for the EndWin caller-ID control (CallerID2002.CID2002). A plain stand-in: no EndWin
// box is attached to this machine, so no caller-ID event ever arrives.
namespace CallerID2002
{
    public delegate void __CID2002_RcvdCIDDataEventHandler(ref string rPort, ref string rDate, ref string rTime, ref string rTel, ref string rName);

    public class CID2002
    {
        public event __CID2002_RcvdCIDDataEventHandler RcvdCIDData;
    }
}
