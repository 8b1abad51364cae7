using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using ImageCartoonizerPremium;
using Xunit;
using static Tests.Shared.Pictures;

namespace Premium.Tests
{
    /// <summary>
    /// ImageCartoonizerPremium's own conversions, with the tools staged as InitCartoonizer stages
    /// them: the four tools into a tools folder, the edge pictures into edge\ beside it.
    /// </summary>
    public class ConversionTests : IDisposable
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(ConversionTests).Assembly.Location);
        private static readonly string Final = Path.Combine(Path.GetTempPath(), "final_ICP_saved.jpg");
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string tools;

        public ConversionTests()
        {
            tools = Path.Combine(root, "tools");
            Directory.CreateDirectory(tools);
            File.Copy(Path.Combine(Bin, "IM", "ct"), Path.Combine(tools, "ct.exe"));
            File.Copy(Path.Combine(Bin, "IM", "cpst"), Path.Combine(tools, "cpst.exe"));
            File.Copy(Path.Combine(Bin, "IM", "ptce"), Path.Combine(tools, "ptce.exe"));
            File.Copy(Path.Combine(Bin, "C32", "ca.deb"), Path.Combine(tools, "ca.exe"));
            Directory.CreateDirectory(Path.Combine(root, "edge"));
            File.Copy(Path.Combine(Bin, "IM", "edge", "0.jpg"), Path.Combine(root, "edge", "0.jpg"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Theory]
        [InlineData(1004)] // a filter
        [InlineData(2003)] // a colour effect
        [InlineData(2200)] // a kids frame
        [InlineData(300)]  // an edge
        public void ConversionChangesThePictureAndLeavesTheSavedResult(int effectId)
        {
            string file = Convert(effectId);

            Assert.True(Difference(Picture(), file) > 8, "effect " + effectId + " left the picture as it was");
            Assert.True(Difference(file, Final) < 4, "final_ICP_saved.jpg is not the result");
        }

        [Fact]
        public void ApplyChangesThePictureAndMakesTheToolboxThumbnails()
        {
            CartoonizeHelper.DeleteEffectImages();

            string file = Convert(902);

            Assert.True(Difference(Picture(), file) > 8);
            Assert.True(Difference(file, Final) < 4);
            Assert.Equal(85 + 62 + 72 + 4 + 11, Directory.GetFiles(CartoonizeHelper.path).Length);
            foreach (string name in new[] { "tone", "whiteframe", "e2061", "e10072", "e10076", "e10087" })
                Assert.True(File.Exists(Path.Combine(CartoonizeHelper.path, name + ".jpg")), name);
        }

        [Fact]
        public void UnknownEffectIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => CartoonizeHelper.CartoonizeImage(tools, Picture(), 1062, Path.Combine(Bin, "IM")));
        }

        [Fact]
        public void GetImagePicksColorEffectsBelow100AndInstagramEffectsFrom100()
        {
            using (Bitmap colour = FXCartoonizer.CartoonizeHelper.GetImage(3))
            using (Bitmap photo = FXCartoonizer.CartoonizeHelper.GetImage(103))
            using (var colourMask = new Bitmap(Path.Combine(Bin, "Masks", "ColorEffects", "effect_3.png")))
            using (var photoMask = new Bitmap(Path.Combine(Bin, "Masks", "InstagramEffects", "effect_3.png")))
            {
                Assert.Equal(colourMask.GetPixel(0, 0), colour.GetPixel(0, 0));
                Assert.Equal(photoMask.GetPixel(0, 0), photo.GetPixel(0, 0));
                Assert.NotEqual(colour.GetPixel(0, 0), photo.GetPixel(0, 0));
            }
        }

        private string Convert(int effectId)
        {
            string file = Picture();
            File.Delete(Final);
            CartoonizeHelper.CartoonizeImage(tools, file, effectId, Path.Combine(Bin, "IM"));
            return file;
        }

        /// <summary>A 64x48 gradient picture, always the same, in the test's folder.</summary>
        private string Picture()
        {
            string file = Path.Combine(root, Path.GetRandomFileName() + ".jpg");
            using (var bitmap = new Bitmap(64, 48))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var brush = new LinearGradientBrush(new Rectangle(0, 0, 64, 48), Color.SteelBlue, Color.Khaki, 30f))
            {
                g.FillRectangle(brush, 0, 0, 64, 48);
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            return file;
        }
    }
}
