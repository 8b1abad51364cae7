using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ToolsLib.Tests")]

namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// The pixel work behind DrawingCanvas.AdjustBrightness, on Bgra32 pixels. Every value is 0
    /// for "unchanged". Brightness and contrast run from -100 to 100. The three colour values are
    /// either red, green and blue shifts (-100 to 100) or saturation (-100 to 100), lightness
    /// (-100 to 100) and hue (degrees).
    /// </summary>
    internal static class ColorAdjust
    {
        public static byte[] Apply(byte[] bgra, int brightness, int contrast, int a, int b, int c, bool saturationLightnessHue)
        {
            byte[] result = (byte[])bgra.Clone();
            if (brightness == 0 && contrast == 0 && a == 0 && b == 0 && c == 0)
                return result;

            double shift = brightness / 200.0;
            double factor = contrast >= 0 ? 1 + contrast / 50.0 : 1 + contrast / 100.0;
            for (int i = 0; i + 3 < result.Length; i += 4)
            {
                double blue = bgra[i] / 255.0, green = bgra[i + 1] / 255.0, red = bgra[i + 2] / 255.0;
                if (saturationLightnessHue)
                {
                    Hsl(ref red, ref green, ref blue, a, b, c);
                }
                else
                {
                    red += a / 200.0;
                    green += b / 200.0;
                    blue += c / 200.0;
                }
                result[i] = Level(blue, shift, factor);
                result[i + 1] = Level(green, shift, factor);
                result[i + 2] = Level(red, shift, factor);
            }
            return result;
        }

        private static byte Level(double value, double shift, double factor)
        {
            value = (Clamp(value) + shift - 0.5) * factor + 0.5;
            return (byte)Math.Round(Clamp(value) * 255);
        }

        private static double Clamp(double value)
        {
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }

        private static void Hsl(ref double r, ref double g, ref double b, int saturation, int lightness, int hue)
        {
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double l = (max + min) / 2, h = 0, s = 0, d = max - min;
            if (d > 0)
            {
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                if (max == r)
                    h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g)
                    h = (b - r) / d + 2;
                else
                    h = (r - g) / d + 4;
                h *= 60;
            }

            h = ((h + hue) % 360 + 360) % 360 / 360;
            s = Clamp(s * (1 + saturation / 100.0));
            l = lightness >= 0 ? l + (1 - l) * lightness / 100.0 : l * (1 + lightness / 100.0);

            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            r = Channel(p, q, h + 1.0 / 3);
            g = Channel(p, q, h);
            b = Channel(p, q, h - 1.0 / 3);
        }

        private static double Channel(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }
    }
}
