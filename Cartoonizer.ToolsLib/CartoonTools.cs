using System.Globalization;
using System.IO;

namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// The conversion steps that every product's CartoonizeHelper builds its effects from. Each
    /// step runs one of the tools that the program staged into its tools folder (ImageMagick
    /// convert and composite, G'MIC, potrace) through ToolRunner; the staged file names are given
    /// once, since each product stages them under its own names.
    /// </summary>
    public class CartoonTools
    {
        private readonly string toolsFolder;
        private readonly string convertExe;
        private readonly string compositeExe;
        private readonly string gmicExe;
        private readonly string potraceExe;

        public CartoonTools(string toolsFolder, string convertExe, string compositeExe, string gmicExe, string potraceExe)
        {
            this.toolsFolder = toolsFolder;
            this.convertExe = convertExe;
            this.compositeExe = compositeExe;
            this.gmicExe = gmicExe;
            this.potraceExe = potraceExe;
        }

        /// <summary>convert input arguments output.</summary>
        public void Convert(string input, string arguments, string output)
        {
            ToolRunner.Run(toolsFolder, convertExe, ToolRunner.Quote(input) + " " + arguments + " " + ToolRunner.Quote(output));
        }

        /// <summary>composite arguments overlay input output: overlay laid over input.</summary>
        public void Composite(string overlay, string input, string arguments, string output)
        {
            ToolRunner.Run(toolsFolder, compositeExe, arguments + " " + ToolRunner.Quote(overlay) + " " + ToolRunner.Quote(input) + " " + ToolRunner.Quote(output));
        }

        /// <summary>gmic input commands -o output. The commands must leave one image.</summary>
        public void Gmic(string input, string commands, string output)
        {
            ToolRunner.Run(toolsFolder, gmicExe, ToolRunner.Quote(input) + " " + commands + " -o " + ToolRunner.Quote(output));
        }

        /// <summary>
        /// The line drawing of input as potrace traces it: the outlines of input (its grey divided
        /// by a blurred copy) thresholded to a bitmap, traced and rendered by potrace, then written
        /// as output. The two working files lie beside output and are removed.
        /// </summary>
        public void Trace(string input, string output)
        {
            string bitmap = output + ".trace.pbm";
            string traced = output + ".trace.pgm";
            try
            {
                Convert(input, "-colorspace Gray ( +clone -blur 0x2 ) +swap -compose divide -composite -threshold 90%", "pbm:" + bitmap);
                ToolRunner.Run(toolsFolder, potraceExe, "-b pgm -o " + ToolRunner.Quote(traced) + " " + ToolRunner.Quote(bitmap));
                Convert(traced, "", output);
            }
            finally
            {
                File.Delete(bitmap);
                File.Delete(traced);
            }
        }

        /// <summary>
        /// The trial mark, in place: the word TRIAL and a diagonal stroke, half transparent,
        /// tiled over the whole picture (the stroke shows even where no font is installed).
        /// </summary>
        public void Watermark(string file)
        {
            Convert(file,
                "( -size 160x60 xc:none -fill #FFFFFFA0 -stroke #00000080 -draw \"line 0,59 159,0\" -stroke none"
                + " -pointsize 24 -gravity center -annotate -20 TRIAL -write mpr:trialmark +delete )"
                + " ( +clone -tile mpr:trialmark -draw \"color 0,0 reset\" ) +gravity -composite",
                file);
        }

        /// <summary>Resizes file in place to exactly width x height.</summary>
        public void Resize(string file, int width, int height)
        {
            Convert(file, "-resize " + width.ToString(CultureInfo.InvariantCulture) + "x"
                + height.ToString(CultureInfo.InvariantCulture) + "!", file);
        }
    }
}
