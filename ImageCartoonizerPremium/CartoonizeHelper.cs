using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using Cartoonizer.ToolsLib;

namespace ImageCartoonizerPremium
{
    /// <summary>
    /// ImageCartoonizerPremium's table of effect ids, as its toolboxes send them. The tools that
    /// MainControl.InitCartoonizer stages (ct.exe convert, cpst.exe composite, ca.exe G'MIC,
    /// ptce.exe potrace) run through the shared CartoonTools.
    /// </summary>
    public static class CartoonizeHelper
    {
        private static string _path;

        /// <summary>
        /// The working folder: the steps of a conversion and the toolbox thumbnails that
        /// MainControl.UpdateIcons reads.
        /// </summary>
        public static string path
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    _path = Path.Combine(Path.GetTempPath(), "IgeCP", "effects");
                    Directory.CreateDirectory(_path);
                }
                return _path;
            }
        }

        /// <summary>Removes the thumbnails, so the next open or Apply makes them anew.</summary>
        public static void DeleteEffectImages()
        {
            foreach (string f in Directory.GetFiles(path))
            {
                File.Delete(f);
            }
        }

        /// <summary>
        /// The thumbnail of each cartoon effect button that UpdateIcons fills, by file name (without
        /// .jpg), with the effect id of that button.
        /// </summary>
        private static readonly Dictionary<string, int> EffectPreviews = new Dictionary<string, int>
        {
            { "tone", 15 }, { "tone1", 16 }, { "cck", 51 }, { "tone2", 17 }, { "lin2", 12 }, { "poc", 45 },
            { "geo", 44 }, { "bd", 21 }, { "csk", 60 }, { "geo9", 61 }, { "geo8", 35 }, { "mig", 37 },
            { "lin", 19 }, { "line2", 34 }, { "win", 141 }, { "pen", 62 }, { "line1", 48 }, { "dig1", 3 },
            { "purple", 28 }, { "tone3", 14 }, { "pocy", 143 }, { "pocb", 144 }, { "brown1", 31 },
            { "white", 63 }, { "green", 23 }, { "blue", 18 }, { "red", 30 }, { "black", 20 },
            { "red2", 140 }, { "pen2", 41 }, { "blue2", 42 }, { "col2", 47 }, { "red1", 46 },
            { "black1", 4 }, { "clr", 7 }, { "blue1", 38 }, { "green1", 36 }, { "orange", 64 },
            { "yellow", 50 }, { "sketch", 9 }, { "black2", 52 }, { "lightgreen", 32 }, { "walnut", 13 },
            { "rock3", 54 }, { "lightyellow", 142 }, { "tone4", 53 }, { "main", 6 }, { "purple1", 29 },
            { "silver1", 55 }, { "red3", 65 }, { "gol", 145 }, { "purple2", 27 }, { "brown3", 58 },
            { "red4", 59 }, { "car3", 57 }, { "rock2", 43 }, { "rock6", 146 }, { "rock5", 39 },
            { "clr1", 11 }, { "green2", 35 }, { "silver", 56 }, { "brown2", 49 }, { "vintage", 10 },
            { "blue3", 40 }, { "car2", 5 }, { "color", 1 }, { "gold", 2 }, { "pink", 147 },
            { "silver2", 148 }, { "glitter", 149 }, { "motif", 150 }, { "embos", 151 }, { "pantone", 152 },
            { "gouache", 153 }, { "watercolor", 154 }, { "blackframe", 165 }, { "yellowframe", 164 },
            { "redframe", 163 }, { "purpleframe", 162 }, { "pinkframe", 161 }, { "orangeframe", 160 },
            { "greyframe", 159 }, { "greenframe", 158 }, { "blueframe", 156 }, { "whiteframe", 166 }
        };

        /// <summary>
        /// The filters (1000 + n): one convert filter each, its kind n % 10 and its strength
        /// 1 + n / 10.
        /// </summary>
        private static readonly string[] Filters =
        {
            "-blur 0x{0}", "-sharpen 0x{0}", "-charcoal {0}", "-paint {0}", "-emboss {0}",
            "-sepia-tone {1}%", "-edge {0}", "-swirl {2}", "-solarize {1}%", "-implode 0.{0}"
        };

        /// <summary>
        /// Converts file in place by effect id, with the tools staged in toolsFolder (the edge
        /// pictures lie beside it, in ..\edge) and the frame masks in imFolder. The result is also
        /// left as final_ICP_saved.jpg in the temp folder. Opening (0) and Apply
        /// (902) also make the toolbox thumbnails from the picture.
        /// </summary>
        public static void CartoonizeImage(string toolsFolder, string file, int effectId, string imFolder)
        {
            var tools = new CartoonTools(toolsFolder, "ct.exe", "cpst.exe", "ca.exe", "ptce.exe");
            string work = Path.Combine(path, Path.GetFileNameWithoutExtension(file) + "_" + effectId.ToString().Replace('-', 'm') + "_");
            string input = work + "in.png";
            string result = work + "out.png";
            var workFiles = new List<string> { input, result, work + "flat.png", work + "lines.png", work + "thumb.png" };
            try
            {
                // The first frame only, as 8-bit, the range that the effects are set for.
                tools.Convert(file + "[0]", "-auto-orient -depth 8", input);
                Size size = SizeOf(input);

                switch (effectId)
                {
                    case -1: // trial watermark
                        File.Copy(input, result, true);
                        tools.Watermark(result);
                        break;
                    case 0: // on open: the picture as it is
                        File.Copy(input, result, true);
                        break;
                    case 902: // Apply: flat colours under the traced lines
                        tools.Convert(input, "+dither -posterize 6", work + "flat.png");
                        tools.Trace(input, work + "lines.png");
                        tools.Composite(work + "lines.png", work + "flat.png", "-compose multiply", result);
                        break;
                    default:
                        tools.Convert(input, Look(effectId, size, toolsFolder, imFolder, work, workFiles), result);
                        break;
                }

                if (effectId == 0 || effectId == 902)
                {
                    WritePreviews(tools, input, toolsFolder, imFolder, work, workFiles);
                }

                tools.Convert(result, "", file);
                tools.Convert(result, "", Path.Combine(Path.GetTempPath(), "final_ICP_saved.jpg"));
            }
            finally
            {
                foreach (string f in workFiles)
                {
                    File.Delete(f);
                }
            }
        }

        /// <summary>
        /// The convert arguments of one effect for a picture of the given size. Effects and
        /// borders come by their file number, edges 300 to 342, filters from 1000, colour effects
        /// from 2000, photo effects from 2100, kids frames from 2200, various frames from 2300.
        /// </summary>
        private static string Look(int effectId, Size size, string toolsFolder, string imFolder, string work, List<string> workFiles)
        {
            if ((effectId >= 69 && effectId <= 102) || (effectId >= 114 && effectId <= 127))
                return Overlay(Path.Combine(imFolder, "borders", "effet" + effectId + ".png"), size, "over");
            if (effectId >= 1 && effectId <= 233) // cartoon effects: flat colours turned in hue
                return "+dither -posterize " + (3 + effectId / 100) + " -modulate 100,130," + (effectId % 100 * 2);
            if (effectId >= 300 && effectId <= 342)
                return Overlay(Path.Combine(Path.GetDirectoryName(toolsFolder), "edge", (effectId - 300) + ".jpg"), size, "multiply");
            if (effectId >= 1000 && effectId <= 1000 + AForgeHelper.FILTERS_COUNT)
            {
                int n = effectId - 1000, s = 1 + n / 10;
                return string.Format(CultureInfo.InvariantCulture, Filters[n % 10], s, 40 + 5 * s, 30 * s);
            }
            if ((effectId >= 2000 && effectId < 2000 + AForgeHelper.COLOR_EFFECTS_COUNT)
                || (effectId >= 2100 && effectId < 2100 + AForgeHelper.INSTAGRAM_EFFECTS_COUNT))
            {
                string mask = work + "mask" + effectId + ".png";
                workFiles.Add(mask);
                using (Bitmap overlay = FXCartoonizer.CartoonizeHelper.GetImage(effectId - 2000))
                {
                    overlay.Save(mask, ImageFormat.Png);
                }
                return Overlay(mask, size, "over");
            }
            if (effectId >= 2200 && effectId < 2200 + AForgeHelper.KIDS_FRAMES_COUNT)
                return Overlay(Path.Combine(imFolder, "frames", "kids_" + (effectId - 2200) + ".png"), size, "over");
            if (effectId >= 2300 && effectId < 2300 + AForgeHelper.VARIOUS_FRAMES_COUNT)
                return Overlay(Path.Combine(imFolder, "frames", "various_" + (effectId - 2300) + ".png"), size, "over");
            throw new ArgumentOutOfRangeException("effectId", effectId, "No such effect.");
        }

        /// <summary>The mask stretched to the picture and laid over it with the given compose.</summary>
        private static string Overlay(string mask, Size size, string compose)
        {
            return "( " + ToolRunner.Quote(mask) + " -resize " + size.Width + "x" + size.Height + "! ) -compose " + compose + " -composite";
        }

        private static Size SizeOf(string picture)
        {
            using (Image image = Image.FromFile(picture))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// The toolbox thumbnails that UpdateIcons reads, each the look of its button on a small
        /// copy of the picture: the cartoon effects by name, the filters as e2000 + n, the colour
        /// and photo effects alternating from e10001 (odd colour, even photo), then the kids
        /// frames from e10073 and the various frames from e10077. One convert run writes a group.
        /// </summary>
        private static void WritePreviews(CartoonTools tools, string input, string toolsFolder, string imFolder, string work, List<string> workFiles)
        {
            string thumb = work + "thumb.png";
            tools.Convert(input, "-thumbnail 120x120", thumb);
            Size size = SizeOf(thumb);

            var filters = new Dictionary<string, int>();
            for (int n = 0; n <= AForgeHelper.FILTERS_COUNT; ++n)
                filters.Add("e" + (2000 + n), 1000 + n);

            var colours = new Dictionary<string, int>();
            for (int n = 0; n < AForgeHelper.COLOR_EFFECTS_COUNT; ++n)
                colours.Add("e" + (10001 + 2 * n), 2000 + n);
            for (int n = 0; n < AForgeHelper.INSTAGRAM_EFFECTS_COUNT; ++n)
                colours.Add("e" + (10002 + 2 * n), 2100 + n);

            var frames = new Dictionary<string, int>();
            for (int n = 0; n < AForgeHelper.KIDS_FRAMES_COUNT; ++n)
                frames.Add("e" + (10073 + n), 2200 + n);
            for (int n = 0; n < AForgeHelper.VARIOUS_FRAMES_COUNT; ++n)
                frames.Add("e" + (10077 + n), 2300 + n);

            foreach (var group in new[] { EffectPreviews, filters, colours, frames })
            {
                var args = new StringBuilder();
                foreach (var preview in group)
                {
                    args.Append("( +clone " + Look(preview.Value, size, toolsFolder, imFolder, work, workFiles)
                        + " -write " + ToolRunner.Quote(Path.Combine(path, preview.Key + ".jpg")) + " +delete ) ");
                }
                tools.Convert(thumb, args.ToString(), "null:");
            }
        }
    }
}
