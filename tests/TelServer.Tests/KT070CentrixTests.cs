/*
 * Checks how clsKT070Centrix turns pipe-separated KT070 messages into eResult events and return
 * strings. xUnit builds a new class instance for each test, so every test starts with an empty
 * events list and its own centrix. The constructor subscribes a handler that flattens each raised
 * event into one slash-joined string, so a test can compare the whole ordered event list at once.
 */
using System.Collections.Generic;
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    public class KT070CentrixTests
    {
        private readonly List<string> events = new List<string>();
        private readonly clsKT070Centrix centrix = new clsKT070Centrix();

        public KT070CentrixTests()
        {
            // The five arguments are joined as type/subType/msg1/msg2/msg3, so empty messages show
            // as nothing between slashes, as in the login expectations that end in //.
            centrix.eResult += (type, subType, msg1, msg2, msg3) => events.Add(string.Format("{0}/{1}/{2}/{3}/{4}", type, subType, msg1, msg2, msg3));
        }

        [Fact]
        public void IncomingCallIsReportedWithTheLinesLastFourDigits()
        {
            // An accepted message returns an empty string; the error texts come back only for
            // rejected input.
            Assert.Equal(string.Empty, centrix.Event("CALL||07012345678|0212345678|DIALING|07012345678|IN"));
            centrix.Event("CALL||07012345678|0212345678|CALLING|07012345678|IN");

            Assert.Equal(new[] { "3/5/5678/5678/0212345678", "3/6/5678/5678/0212345678" }, events);
        }

        [Fact]
        public void OutgoingCallIsNotReported()
        {
            centrix.Event("CALL||07012345678|0212345678|DIALING|07012345678|out");
            Assert.Empty(events);
        }

        [Fact]
        public void RepeatedDialingOfTheSameNumberWithinTwoSecondsIsDropped()
        {
            centrix.Event("CALL||07012345678|0212345678|DIALING|07012345678|IN");
            centrix.Event("CALL||07012345678|0212345678|DIALING|07012345678|IN");
            // A different caller number is not a repeat, so two of the three dialings are
            // reported.
            centrix.Event("CALL||07012345678|0319876543|DIALING|07012345678|IN");

            Assert.Equal(2, events.Count);
        }

        [Fact]
        public void LoginFailureCarriesTheErrorCode()
        {
            centrix.Event("LOGIN|FAIL|07012345678|403");
            Assert.Equal(new[] { "2/2/[실패] KT070 로그인 - ID : 07012345678 - ERROR(403)//" }, events);
        }

        [Fact]
        public void ThreeFieldLoginSuccessIsReported()
        {
            // SUCCESS is accepted with three fields, while FAIL takes its error code from a fourth
            // field.
            Assert.Equal(string.Empty, centrix.Event("LOGIN|SUCCESS|07012345678"));
            Assert.Equal(new[] { "2/1/[성공] KT070 로그인 - ID : 07012345678 - OK//" }, events);
        }

        [Fact]
        public void ShortOrUnknownMessagesRaiseNothing()
        {
            // Three fields are too few for CALL, and an unknown first field gets a different
            // message even when there are enough fields.
            Assert.Equal("인자부족", centrix.Event("CALL|x|y"));
            Assert.Equal("미확인 프로토콜", centrix.Event("HELLO|a|b|c"));
            Assert.Empty(events);
        }
    }
}
