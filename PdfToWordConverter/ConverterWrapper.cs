using System.IO;
using System.Reflection;
using Cartoonizer.ToolsLib;

namespace PdfToWordConverter
{
    /// <summary>
    /// Runs the bundled pdf2doc converter, which ProcessPdfFiles stages as convert.exe (with its
    /// config.ini, pvsdk.ini, DLLs and encoding folder) into a batch's temp folder.
    /// </summary>
    public class ConverterWrapper
    {
        /// <summary>
        /// The folder beside the program that holds the converter's files under their .deb names.
        /// </summary>
        public static string GetExecutablePath()
        {
            string assemblyFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ConverterWrapper)).Location);
            return Path.Combine(assemblyFolder, "Ptool");
        }

        /// <summary>
        /// Converts pdf into the Word or RTF document output (the extension names the format).
        /// A trial converts the first two pages only. Throws when the converter fails.
        /// </summary>
        public static void ConvertFile(string pdf, string output, bool trial, string tempPath)
        {
            string arguments = "-i " + ToolRunner.Quote(pdf) + " -o " + ToolRunner.Quote(output);
            if (trial)
            {
                arguments += " -first 1 -last 2";
            }
            ToolRunner.Run(tempPath, "convert.exe", arguments);
        }
    }
}
