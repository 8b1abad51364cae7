using Cartoonizer.ToolsLib;
using Xunit;

namespace ToolsLib.Tests
{
    public class ColorAdjustTests
    {
        // One opaque pixel, Bgra32: pure red.
        private static readonly byte[] Red = { 0, 0, 255, 255 };

        [Fact]
        public void AdjustmentsWorkFromTheSourceAndZeroLeavesItAsItWas()
        {
            Assert.Equal(Red, ColorAdjust.Apply(Red, 0, 0, 0, 0, 0, false));
            // Red, green and blue shifts: +100 green adds half the range, -100 red halves it.
            Assert.Equal(new byte[] { 0, 128, 128, 255 }, ColorAdjust.Apply(Red, 0, 0, -100, 100, 0, false));
            // Saturation, lightness, hue: a 120 degree turn makes red green; no saturation is grey.
            Assert.Equal(new byte[] { 0, 255, 0, 255 }, ColorAdjust.Apply(Red, 0, 0, 0, 0, 120, true));
            Assert.Equal(new byte[] { 128, 128, 128, 255 }, ColorAdjust.Apply(Red, 0, 0, -100, 0, 0, true));
            // Brightness -100 takes half the range off; contrast -100 leaves mid grey.
            Assert.Equal(new byte[] { 0, 0, 128, 255 }, ColorAdjust.Apply(Red, -100, 0, 0, 0, 0, false));
            Assert.Equal(new byte[] { 128, 128, 128, 255 }, ColorAdjust.Apply(Red, 0, -100, 0, 0, 0, false));
        }
    }
}
