/*
 * Checks that SelectImage.GetImage returns an image for a known file name, and null for an unknown
 * or null name.
 */
using Xunit;

namespace EldeNo.Tests
{
    public class SelectImageTests
    {
        [Fact]
        public void GetImage_FindsTheImageOfAFileName()
        {
            Assert.NotNull(SelectImage.GetImage("FCH 11 C.png"));
        }

        [Theory]
        [InlineData("FCH 99 Z.png")]
        [InlineData(null)]
        public void GetImage_GivesNullWhereNoImageIsFound(string imageName)
        {
            Assert.Null(SelectImage.GetImage(imageName));
        }
    }
}
