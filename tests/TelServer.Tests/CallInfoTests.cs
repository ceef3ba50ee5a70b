/*
 * Checks the telephony server's call bookkeeping: trunk redirect targets, a sequence-number log,
 * pending rings per line and caller IDs per line. All of these except the log are reached through
 * static members, so their contents last across tests. Each test therefore uses keys that no other
 * test uses.
 */
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    public class CallInfoTests
    {
        [Fact]
        public void TrunkKeepsOneCallAndRedirectsToItsCalledNumber()
        {
            // A call with an empty called number gives "Err" as its redirect.
            CallInfoList.Add(new CallInfo(91, "0212345678", ""));
            Assert.Equal("Err", CallInfoList.GetRedirectingId(91));

            CallInfoList.Add(new CallInfo(91, "0212345678", "7901"));
            Assert.Equal("7901", CallInfoList.GetRedirectingId(91));
            // Adding the same trunk again must replace the entry, leaving exactly one for trunk
            // 91.
            Assert.Single(CallInfoList.cil.FindAll(c => c.TrunkId == 91));

            CallInfoList.Del(91);
            Assert.Equal("Err", CallInfoList.GetRedirectingId(91));
        }

        [Fact]
        public void SequenceLogGivesTheNewestNumberOfTheLastThirty()
        {
            // A per-instance log; only the most recent thirty entries are searched, and the newest
            // match wins.
            clsTelSeqNoLog log = new clsTelSeqNoLog();
            log.AddLog("0212345678", "100");
            log.AddLog("0212345678", "101");

            string seq = "none";
            Assert.True(log.GetSeqNo("0212345678", ref seq));
            Assert.Equal("101", seq);

            // Thirty later entries push both out; a number not found leaves seq unchanged.
            for (int i = 0; i < 30; i++)
                log.AddLog("0319876543", i.ToString());
            seq = "none";
            Assert.False(log.GetSeqNo("0212345678", ref seq));
            Assert.Equal("none", seq);
        }

        [Fact]
        public void PendingRingIsKeptPerLineUntilPickedUp()
        {
            SmdrCallInfoList.Add(new SmdrCallInfo("01", "7301", "0212345678", "2"));
            SmdrCallInfoList.Add(new SmdrCallInfo("02", "7301", "0319876543", "3"));

            Assert.Equal("0319876543", SmdrCallInfoList.GetCallInfo("7301").Cid);
            Assert.Null(SmdrCallInfoList.GetCIDInfo("0212345678"));

            SmdrCallInfoList.Del("7301");
            Assert.Null(SmdrCallInfoList.GetCallInfo("7301"));
        }

        [Fact]
        public void CallerIdOfALineIsHandedOutOnce()
        {
            TelInfoList.Add(new TelInfo { _Num = "3", _Cid = "0212345678" });

            // GetDiv is true only before the caller ID has been taken; after one GetCid, both read
            // as empty.
            Assert.True(TelInfoList.GetDiv("3"));
            Assert.Equal("0212345678", TelInfoList.GetCid("3"));
            Assert.False(TelInfoList.GetDiv("3"));
            Assert.Equal(string.Empty, TelInfoList.GetCid("3"));
        }
    }
}
