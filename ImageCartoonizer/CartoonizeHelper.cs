using System;
using System.IO;
using Cartoonizer.ToolsLib;

namespace ImageCartoonizer
{
    /// <summary>
    /// ImageCartoonizer's table of effects (the Tags of CartoonArtBatch's EffectSelector). The
    /// tools are the ones that the batch window's ProcessImages stages into its tools folder.
    /// </summary>
    public static class CartoonizeHelper
    {
        /// <summary>
        /// The working folder of one conversion; the batch window's progress poll counts its files.
        /// </summary>
        public static string path
        {
            get { return Path.Combine(Path.GetTempPath(), "ImageCartoonizer"); }
        }

        /// <summary>Removes the working files of the last conversion.</summary>
        public static void DeleteEffectImages()
        {
            if (Directory.Exists(path))
            {
                foreach (string f in Directory.GetFiles(path))
                    File.Delete(f);
            }
        }

        /// <summary>
        /// Converts file with the effect effectType at the size that the batch window's
        /// EffectSelector.HD_Conversion_Value names, and writes it into outFolder. Returns the
        /// output file's name.
        /// </summary>
        public static string CartoonizeImage(ImageFile image, string toolsFolder, string file, string outFolder, int effectType, string imFolder)
        {
            return CartoonizeImage(image, toolsFolder, file, outFolder, effectType, imFolder, CartoonArtBatch.EffectSelector.HD_Conversion_Value);
        }

        /// <summary>
        /// Converts file with the effect effectType, fitted to the size that quality names (SD,
        /// HD, Full_HD; any other value keeps the picture's size), marked while unregistered, and
        /// writes it into outFolder. Returns the output file's name. The masks are the copies of
        /// imFolder's mask/ that the caller staged into toolsFolder.
        /// </summary>
        public static string CartoonizeImage(ImageFile image, string toolsFolder, string file, string outFolder, int effectType, string imFolder, string quality)
        {
            CartoonTools tools = new CartoonTools(toolsFolder, "convert.exe", "composite.exe", "ca.exe", "ptce.exe");
            DeleteEffectImages();
            Directory.CreateDirectory(path);

            // The first frame only, as 8-bit PNG, so that every tool reads one picture in the range
            // that the effects' thresholds are set for.
            string source = Path.Combine(path, "source.png");
            string step = Path.Combine(path, "step.png");
            string effect = Path.Combine(path, "effect.png");
            tools.Convert(file + "[0]", "-depth 8", source);

            switch (effectType)
            {
                case 0: // cartoon: flat colours with dark outlines
                    tools.Gmic(source, "cartoon 3,200,20,0.25,1.5,8", effect);
                    break;
                case 1: // black-and-white pencil drawing
                    tools.Gmic(source, "pencilbw 0.3,60", effect);
                    break;
                case 2: // ink drawing traced by potrace
                    tools.Trace(source, effect);
                    break;
                case 7: // oil painting
                    tools.Gmic(source, "kuwahara 3", effect);
                    break;
                case 8: // black-and-white stencil
                    tools.Gmic(source, "stencilbw 10,10", effect);
                    break;
                case 10: // pop art: four colour variations
                    tools.Gmic(source, "warhol 2,2", effect);
                    break;
                case 13: // old photo
                    tools.Gmic(source, "old_photo", effect);
                    break;
                case 14: // soft glow
                    tools.Gmic(source, "glow 1%", effect);
                    break;
                case 15: // contour drawing
                    tools.Convert(source, "-colorspace Gray -edge 1 -negate -normalize", effect);
                    break;
                case 16: // comic colours
                    tools.Convert(source, "-posterize 5", effect);
                    break;
                case 18: // cartoon in the rain
                    tools.Gmic(source, "cartoon 3,200,20,0.25,1.5,8", step);
                    tools.Composite(Mask(toolsFolder, "rain.png"), step, "-compose Screen -tile", effect);
                    break;
                case 19: // pencil drawing on note paper
                    tools.Gmic(source, "pencilbw 0.3,60", step);
                    tools.Composite(Mask(toolsFolder, "note.jpg"), step, "-compose Multiply -tile", effect);
                    break;
                case 20: // painting over a painted background
                    tools.Gmic(source, "kuwahara 3", step);
                    tools.Composite(Mask(toolsFolder, "Background_painting.png"), step, "-dissolve 30 -tile", effect);
                    break;
                case 22:
                case 23:
                case 24:
                case 25:
                case 26: // cartoon on canvas: 22 takes mask texture101 ... 26 texture105
                    tools.Gmic(source, "cartoon 3,200,20,0.25,1.5,8", step);
                    tools.Composite(Mask(toolsFolder, "texture" + (effectType + 79) + ".png"), step, "-compose Multiply -tile", effect);
                    break;
                case 27:
                case 28:
                case 29:
                case 30:
                case 31: // cartoon in a frame: 27 takes mask frame201 ... 31 frame205
                    tools.Gmic(source, "cartoon 3,200,20,0.25,1.5,8", step);
                    System.Drawing.Size size = SizeOf(step);
                    string frame = Path.Combine(path, "frame.png");
                    tools.Convert(Mask(toolsFolder, "frame" + (effectType + 174) + ".png"), "-resize " + size.Width + "x" + size.Height + "!", frame);
                    tools.Composite(frame, step, "-compose Over", effect);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("effectType", effectType, "No such effect.");
            }

            int width = 0, height = 0;
            switch (quality)
            {
                case "SD": width = 640; height = 480; break;
                case "HD": width = 1280; height = 720; break;
                case "Full_HD": width = 1920; height = 1080; break;
            }
            if (width > 0)
            {
                // Fitted: the sides keep their ratio, and the one that limits meets the box.
                System.Drawing.Size size = SizeOf(effect);
                double scale = Math.Min((double)width / size.Width, (double)height / size.Height);
                tools.Resize(effect, Math.Max(1, (int)Math.Round(size.Width * scale)), Math.Max(1, (int)Math.Round(size.Height * scale)));
            }

            if (Secure.Instance.IsRegistered != ApplicationStat.Registered)
                tools.Watermark(effect);

            string name = Path.GetFileNameWithoutExtension(file) + "_cartoon" + Path.GetExtension(file);
            tools.Convert(effect, "", Path.Combine(outFolder, name));
            return name;
        }

        private static string Mask(string toolsFolder, string name)
        {
            return Path.Combine(toolsFolder, "mask", name);
        }

        private static System.Drawing.Size SizeOf(string picture)
        {
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(picture))
                return img.Size;
        }
    }
}
