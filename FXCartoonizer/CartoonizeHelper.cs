using System.IO;
using Cartoonizer.ToolsLib;
using System.Windows.Controls;
using System.Windows;
using Point = System.Windows.Point;
using System.Windows.Threading;
using Cartoonizer;
using System.Drawing;
using Facebook;

namespace FXCartoonizer
{
    #region CartoonizeHelper
    public partial class CartoonizeHelper
    {
        #region General
        /// <summary>
        /// Picks the overlay by number: below 100 from the colour-effect set, 100 to 199 from the
        /// photo-filter set.
        /// </summary>
        public static Bitmap GetImage(int p)
        {
            var d = Path.Combine(Path.GetDirectoryName(typeof(CartoonizeHelper).Assembly.Location), "Masks");

            if (p < 100)
            {
                d = Path.Combine(d, "ColorEffects");
            }
            else if (p < 200)
            {
                d = Path.Combine(d, "InstagramEffects");
                // Each set is numbered from zero on disk, so 105 loads
                // InstagramEffects\effect_5.png.
                p = p - 100;
            }

            d = Path.Combine(d, @"effect_" + p.ToString() + ".png");
            // Throws if the file is missing; the caller must dispose the returned bitmap.
            return new Bitmap(d);
        }
        public static string path
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    _path = Path.Combine(Path.GetTempPath(), "FXCartoonizer", "effects");
                    Directory.CreateDirectory(_path);
                }
                return _path;
            }
        }

        /// <summary>The working folder of the conversions; the progress polls count its files.</summary>
        private static string _path;

        /// <summary>Empties the working folder.</summary>
        public static void DeleteEffectImages()
        {
            foreach (string f in Directory.GetFiles(path))
            {
                File.Delete(f);
            }
        }

        /// <summary>
        /// Converts file in place by effect id, with the tools staged in toolsFolder and the masks
        /// in imFolder. Each step leaves its picture in the working folder, and the result is also
        /// written to the temp folder as final_saved.jpg.
        /// </summary>
        public static void CartoonizeImage(string toolsFolder, string file, int effectId, string imFolder)
        {
            var tools = new CartoonTools(toolsFolder, "ct.exe", "cpst.exe", "ca.exe", "ptce.exe");
            Directory.CreateDirectory(path);
            string work = Path.Combine(path, Path.GetFileNameWithoutExtension(file) + "_" + effectId.ToString().Replace('-', 'm') + "_");
            string input = work + "in.png";
            string result = work + "out.png";
            // The effect buttons 101 to 117 run the effects 1 to 17 at double strength.
            int s = effectId > 100 && effectId < 200 ? 2 : 1;

            // The first frame only, as 8-bit, the range that the effects are set for.
            tools.Convert(file + "[0]", "-auto-orient -depth 8", input);

            switch (effectId)
            {
                case -1: // trial watermark
                    File.Copy(input, result, true);
                    tools.Watermark(result);
                    break;
                case 0: // on open: the default cartoon look
                    tools.Gmic(input, "cartoon 3,200,20,0.25,1.5,8", result);
                    break;
                case 1: case 101: // painting
                    tools.Gmic(input, "kuwahara " + (2 * s + 1), result);
                    break;
                case 2: case 102: // pencil
                    tools.Gmic(input, "pencilbw " + (0.3 * s).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",60", result);
                    break;
                case 3: case 103: // pop art tiles
                    tools.Gmic(input, "warhol " + (2 * s) + "," + (2 * s), result);
                    break;
                case 4: case 104: // sketch
                    tools.Gmic(input, "sketchbw " + (2 * s), result);
                    break;
                case 5: case 105: // sepia
                    tools.Convert(input, "-sepia-tone " + (40 * s + 10) + "%", result);
                    break;
                case 6: case 106: // oil paint
                    tools.Convert(input, "-paint " + (2 * s), result);
                    break;
                case 7: case 107: // charcoal
                    tools.Convert(input, "-charcoal " + s, result);
                    break;
                case 8: case 108: // poster colours
                    tools.Convert(input, "-posterize " + (8 / s), result);
                    break;
                case 9: case 109: // emboss
                    tools.Convert(input, "-emboss " + s, result);
                    break;
                case 10: case 110: // paper texture, and spots for 110
                    tools.Composite(Path.Combine(imFolder, s == 1 ? "m1" : "m7"), input, "-compose multiply -tile", result);
                    break;
                case 11: case 111: // line textures l1 to l3 laid over the picture
                case 12: case 112:
                case 13: case 113:
                    tools.Composite(Path.Combine(imFolder, "l" + (effectId % 100 - 10)), input, "-dissolve " + (20 * s) + " -tile", result);
                    break;
                case 14: case 114: // traced ink lines over the picture
                    tools.Trace(input, work + "lines.png");
                    tools.Composite(work + "lines.png", input, "-dissolve " + (40 * s), result);
                    break;
                case 15: case 115: // swirl
                    tools.Convert(input, "-swirl " + (90 * s), result);
                    break;
                case 16: case 116: // pixels
                    tools.Gmic(input, "pixelize " + (5 * s), result);
                    break;
                case 17: case 117: // cubism
                    tools.Gmic(input, "cubism " + (20 * s) + ",5", result);
                    break;
                case 300: // resize to half
                    tools.Convert(input, "-resize 50%", result);
                    break;
                case 301: // resize to three quarters
                    tools.Convert(input, "-resize 75%", result);
                    break;
                case 302: // enlarge by half
                    tools.Convert(input, "-resize 150%", result);
                    break;
                case 303: // double
                    tools.Convert(input, "-resize 200%", result);
                    break;
                case 306: // cartoonize: smoothed, flattened colours under the traced lines
                    tools.Gmic(input, "bilateral 10,7", work + "smooth.png");
                    tools.Convert(work + "smooth.png", "-posterize 6", work + "flat.png");
                    tools.Trace(input, work + "lines.png");
                    tools.Composite(work + "lines.png", work + "flat.png", "-compose multiply", result);
                    break;
                case 307: // reset and undo: the picture as it was
                    File.Copy(input, result, true);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("effectId", effectId, "No such effect.");
            }

            tools.Convert(result, "", file);
            tools.Convert(result, "", Path.Combine(Path.GetTempPath(), "final_saved.jpg"));
        }
        #endregion
    }
    #endregion
    #region PeronalSegmentFilter
    #endregion
}
