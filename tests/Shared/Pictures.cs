using System;
using System.Drawing;
using Xunit;

namespace Tests.Shared
{
    /// <summary>Comparison of pictures, shared by the conversion tests.</summary>
    public static class Pictures
    {
        /// <summary>Mean difference per colour channel (0 to 255) of two pictures of the same size.</summary>
        public static double Difference(string a, string b)
        {
            using (var x = new Bitmap(a))
            using (var y = new Bitmap(b))
            {
                Assert.Equal(x.Size, y.Size);
                double sum = 0;
                for (int i = 0; i < x.Width; i++)
                    for (int j = 0; j < x.Height; j++)
                    {
                        Color p = x.GetPixel(i, j), q = y.GetPixel(i, j);
                        sum += Math.Abs(p.R - q.R) + Math.Abs(p.G - q.G) + Math.Abs(p.B - q.B);
                    }
                return sum / (3.0 * x.Width * x.Height);
            }
        }
    }
}
