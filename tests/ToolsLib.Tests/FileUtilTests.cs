using Cartoonizer.ToolsLib;
using Xunit;

namespace ToolsLib.Tests
{
    public class FileUtilTests
    {
        [Fact]
        public void BytesToSizeStepsUpInUnitsOf1024()
        {
            Assert.Equal("0 Bytes", FileUtil.bytesToSize(0, 2));
            Assert.Equal("1023 Bytes", FileUtil.bytesToSize(1023, 2));
            Assert.Equal("1 KB", FileUtil.bytesToSize(1024, 2));
            Assert.Equal("1.5 KB", FileUtil.bytesToSize(1536, 2));
            Assert.Equal("2.5 MB", FileUtil.bytesToSize(5 * 512 * 1024, 2));
            Assert.Equal("1 GB", FileUtil.bytesToSize(1L << 30, 2));
            Assert.Equal("3 TB", FileUtil.bytesToSize(3L << 40, 2));
            Assert.Equal("2048 TB", FileUtil.bytesToSize(1L << 51, 2));
        }

        [Fact]
        public void BytesToSizeRoundsHalfAwayFromZeroAndCarriesIntoTheNextUnit()
        {
            Assert.Equal("1.21 KB", FileUtil.bytesToSize(1234, 2));
            Assert.Equal("1.2 KB", FileUtil.bytesToSize(1234, 1));
            Assert.Equal("1 KB", FileUtil.bytesToSize(1234, 0));
            // 1.125 KB is a tie: it goes up, not to the even 1.12.
            Assert.Equal("1.13 KB", FileUtil.bytesToSize(1152, 2));
            // 1023.999 KB rounds to 1024 KB and reads as 1 MB.
            Assert.Equal("1 MB", FileUtil.bytesToSize(1024 * 1024 - 1, 2));
        }
    }
}
