using System;
using System.Drawing;
using System.IO;
using FXCartoonizer;
using Xunit;
using static Tests.Shared.Pictures;

namespace FX.Tests
{
    /// <summary>FXCartoonizer's effects, run with the tools staged as MainControl.InitCartoonizer stages them.</summary>
    public class CartoonizeHelperTests : IDisposable
    {
        private static readonly string Built = Path.GetDirectoryName(typeof(CartoonizeHelperTests).Assembly.Location);
        private static readonly string Im = Path.Combine(Built, "IM");
        private readonly string tools = Path.Combine(Path.GetTempPath(), "fx-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string picture;

        public CartoonizeHelperTests()
        {
            Directory.CreateDirectory(tools);
            File.Copy(Path.Combine(Built, "C32", "ca.deb"), Path.Combine(tools, "ca.exe"));
            File.Copy(Path.Combine(Im, "ct"), Path.Combine(tools, "ct.exe"));
            File.Copy(Path.Combine(Im, "cpst"), Path.Combine(tools, "cpst.exe"));
            File.Copy(Path.Combine(Im, "ptce"), Path.Combine(tools, "ptce.exe"));

            picture = Path.Combine(tools, "picture.png");
            using (var b = new Bitmap(80, 60))
            using (var g = Graphics.FromImage(b))
            {
                g.Clear(Color.SkyBlue);
                g.FillEllipse(Brushes.DarkRed, 10, 10, 40, 40);
                g.FillRectangle(Brushes.Gold, 50, 5, 25, 50);
                b.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        public void Dispose()
        {
            Directory.Delete(tools, true);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(14)]
        [InlineData(110)]
        [InlineData(306)]
        public void Effect_ChangesThePictureAndKeepsItReadable(int effectId)
        {
            string before = Copy();
            CartoonizeHelper.CartoonizeImage(tools, picture, effectId, Im);

            Assert.True(Difference(before, picture) > 4);
            Assert.True(Difference(picture, Path.GetTempPath() + "final_saved.jpg") < 4);
        }

        [Fact]
        public void SixteenBitPicture_OpensLikeItsEightBitCopy()
        {
            // A grainy picture, as a photo is: G'MIC's cartoon turns its 16-bit form black.
            string deep = Path.Combine(tools, "deep.png"), eight = Path.Combine(tools, "eight.png");
            var im = new Cartoonizer.ToolsLib.CartoonTools(tools, "ct.exe", "cpst.exe", "ca.exe", "ptce.exe");
            im.Convert(picture, "+noise Gaussian -depth 16", deep);
            im.Convert(deep, "-depth 8", eight);

            CartoonizeHelper.CartoonizeImage(tools, eight, 0, Im);
            CartoonizeHelper.CartoonizeImage(tools, deep, 0, Im);

            Assert.True(Difference(eight, deep) < 4);
        }

        [Theory]
        [InlineData(300, 40, 30)]
        [InlineData(303, 160, 120)]
        public void Resize_ChangesTheSize(int effectId, int width, int height)
        {
            CartoonizeHelper.CartoonizeImage(tools, picture, effectId, Im);

            using (var b = new Bitmap(picture))
                Assert.Equal(new Size(width, height), b.Size);
        }

        [Fact]
        public void TrialWatermark_MarksThePicture()
        {
            string before = Copy();
            CartoonizeHelper.CartoonizeImage(tools, picture, -1, Im);

            Assert.True(Difference(before, picture) > 2);
        }

        [Fact]
        public void ResetAndUnknownIds_KeepThePicture()
        {
            string before = Copy();
            CartoonizeHelper.CartoonizeImage(tools, picture, 307, Im);
            Assert.True(Difference(before, picture) < 0.5);

            Assert.Throws<ArgumentOutOfRangeException>(() => CartoonizeHelper.CartoonizeImage(tools, picture, 18, Im));
        }

        [Fact]
        public void WorkingFolder_FillsAndDeleteEffectImagesEmptiesIt()
        {
            CartoonizeHelper.CartoonizeImage(tools, picture, 5, Im);
            Assert.NotEmpty(Directory.GetFiles(CartoonizeHelper.path));

            CartoonizeHelper.DeleteEffectImages();
            Assert.Empty(Directory.GetFiles(CartoonizeHelper.path));
        }

        private string Copy()
        {
            string copy = Path.Combine(tools, "before.png");
            File.Copy(picture, copy, true);
            return copy;
        }
    }
}
