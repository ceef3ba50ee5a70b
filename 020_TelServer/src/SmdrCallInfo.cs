/*
 * Carries one call record as four strings, InNum, Line, Cid and Div, all set by the constructor
 * and left writable through public setters.
 */
namespace TelServer
{
    class SmdrCallInfo
    {
        public string InNum { get; set; }
        public string Line { get; set; }
        public string Cid { get; set; }
        public string Div { get; set; }
        public SmdrCallInfo(string sInNum, string sLine, string sCid, string sDiv)
        {
            this.InNum = sInNum;
            this.Line = sLine;
            this.Cid = sCid;
            this.Div = sDiv;
        }
    }
}
