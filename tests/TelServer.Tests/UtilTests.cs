/*
 * Pins the Util string helpers used to read phone records and numbers. They find the nth space in
 * a record, strip everything but digits, prefix an area code to local numbers, and match a login
 * against a list of numbers.
 */
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    public class UtilTests
    {
        private readonly Util util = new Util();

        [Fact]
        public void NktRecordFieldsLieBetweenNumberedSpaces()
        {
            string record = "1 1004 15:9:4 7329 0 O 7329 0535550037 no CID name";

            // n counts from 0, so n = 0 finds the first space, at position 1 after the leading 1.
            Assert.Equal(1, util.IndexOfnTH(record, " ", 0));
            // Spaces 5 and 6 bound the seventh field. The substring starts one past space 5 and is
            // as long as the gap between the two spaces, giving the second 7329.
            Assert.Equal("7329", record.Substring(util.IndexOfnTH(record, " ", 5) + 1, util.IndexOfnTH(record, " ", 6) - util.IndexOfnTH(record, " ", 5) - 1));
            // The result is -1 when the record has fewer than n + 1 spaces.
            Assert.Equal(-1, util.IndexOfnTH(record, " ", 20));
        }

        [Fact]
        public void CallerIdKeepsDigitsOnly()
        {
            Assert.Equal("0212345678", util.trimNoNumber(" 02-1234-5678 no"));
            Assert.Equal(string.Empty, util.trimNoNumber("P"));
        }

        [Theory]
        [InlineData("5551234", "025551234")]
        [InlineData("0315551234", "0315551234")]
        [InlineData("15881234", "15881234")]
        [InlineData("7901", "7901")]
        public void LocalNumbersGetTheAreaCode(string number, string dialled)
        {
            // Only the seven-digit number gains 02. A number already starting with 0, the
            // eight-digit 1588 number and the four-digit extension pass unchanged.
            Assert.Equal(dialled, util.GetAddDDD("02", number));
        }

        [Fact]
        public void EachLoginMatchesOneOfTheListedNumbers()
        {
            // Commas, semicolons and dashes on either side are ignored, and only a whole number
            // matches. A prefix such as 0701234567 fails, and so do two empty strings.
            Assert.True(util.getIPhoneLoginEachData("070-1234-5678, 07011112222", "07011112222"));
            Assert.True(util.getIPhoneLoginEachData("07012345678;0701111", "070-1234-5678"));
            Assert.False(util.getIPhoneLoginEachData("07012345678", "0701234567"));
            Assert.False(util.getIPhoneLoginEachData("", ""));
        }
    }
}
