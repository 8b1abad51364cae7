using System;
using System.Drawing;
using System.IO;
using ImageCartoonizer;
using Xunit;

namespace Batch.Tests
{
    /// <summary>
    /// ImageCartoonizer's batch conversion, with the tools staged as the batch window's ProcessImages
    /// stages them. The quality is passed as EffectSelector.HD_Conversion_Value would give it (that
    /// field lies on a WPF window, which Mono cannot load).
    /// </summary>
    public class CartoonizeHelperTests : IDisposable
    {
        private static readonly string Built = Path.GetDirectoryName(typeof(CartoonizeHelperTests).Assembly.Location);
        private static readonly string Im = Path.Combine(Built, "IM");
        private readonly string tools = Path.Combine(Path.GetTempPath(), "batch-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string output;

        public CartoonizeHelperTests()
        {
            output = Path.Combine(tools, "out");
            Directory.CreateDirectory(Path.Combine(tools, "mask"));
            Directory.CreateDirectory(output);
            File.Copy(Path.Combine(Built, "C32", "ca.deb"), Path.Combine(tools, "ca.exe"));
            File.Copy(Path.Combine(Im, "convert"), Path.Combine(tools, "convert.exe"));
            File.Copy(Path.Combine(Im, "composite"), Path.Combine(tools, "composite.exe"));
            File.Copy(Path.Combine(Im, "ptce"), Path.Combine(tools, "ptce.exe"));
            File.Copy(Path.Combine(Im, "mask", "frame201"), Path.Combine(tools, "mask", "frame201.png"));
        }

        public void Dispose()
        {
            Directory.Delete(tools, true);
        }

        [Fact]
        public void Batch_WritesEachPictureIntoTheOutputFolder()
        {
            string first = Picture("first.png", 80, 60, Color.SkyBlue);
            string second = Picture("second.jpg", 80, 60, Color.Gold);

            string a = CartoonizeHelper.CartoonizeImage(new ImageFile(), tools, first, output, 27, Im, string.Empty);
            string b = CartoonizeHelper.CartoonizeImage(new ImageFile(), tools, second, output, 27, Im, string.Empty);

            Assert.NotEqual(a, b);
            Assert.Equal(new Size(80, 60), SizeOf(Path.Combine(output, a)));
            Assert.Equal(new Size(80, 60), SizeOf(Path.Combine(output, b)));
        }

        [Theory]
        [InlineData("SD", 640, 360)]
        [InlineData("HD", 1280, 720)]
        [InlineData("Full_HD", 1920, 1080)]
        public void Quality_FitsThePictureToItsSize(string quality, int width, int height)
        {
            string name = CartoonizeHelper.CartoonizeImage(new ImageFile(), tools, Picture("wide.png", 160, 90, Color.SkyBlue), output, 16, Im, quality);

            Assert.Equal(new Size(width, height), SizeOf(Path.Combine(output, name)));
        }

        [Fact]
        public void Unregistered_MarksThePicture()
        {
            Assert.NotEqual(ApplicationStat.Registered, Secure.Instance.IsRegistered);

            string name = CartoonizeHelper.CartoonizeImage(new ImageFile(), tools, Picture("flat.png", 200, 200, Color.Gray), output, 16, Im, string.Empty);

            using (var b = new Bitmap(Path.Combine(output, name)))
            {
                float min = 1, max = 0;
                for (int x = 0; x < b.Width; x += 2)
                    for (int y = 0; y < b.Height; y += 2)
                    {
                        min = Math.Min(min, b.GetPixel(x, y).GetBrightness());
                        max = Math.Max(max, b.GetPixel(x, y).GetBrightness());
                    }
                Assert.True(max - min > 0.2f);
            }
        }

        [Fact]
        public void UnknownEffect_Throws()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                CartoonizeHelper.CartoonizeImage(new ImageFile(), tools, Picture("any.png", 8, 8, Color.Gray), output, 3, Im, string.Empty));
        }

        private string Picture(string name, int width, int height, Color colour)
        {
            string file = Path.Combine(tools, name);
            using (var b = new Bitmap(width, height))
            using (var g = Graphics.FromImage(b))
            {
                g.Clear(colour);
                g.FillEllipse(Brushes.DarkRed, width / 4, height / 4, width / 2, height / 2);
                b.Save(file, name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        private static Size SizeOf(string file)
        {
            using (var b = new Bitmap(file))
                return b.Size;
        }
    }
}
