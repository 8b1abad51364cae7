using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using SautinSoft;

namespace PdfToWordConverter
{
    public class OcrConverter
    {
        public static void Convert(string ocrTempPath, string actualFileName, string outPath)
        {
            // The TIFF must exist before the external tool starts, since its arguments point at
            // it.
            ConvertToTiff(actualFileName, ocrTempPath);

            using (Process p = new Process())
            {
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.FileName = ocrTempPath + @"\convert.exe";
                p.StartInfo.Arguments = GetConvertArguments(Path.GetFileName(actualFileName), outPath, ocrTempPath);
                p.Start();
                // Both pipes are drained while the tool runs, so it never blocks on a full one.
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // The timeout is in milliseconds, so 600000000 waits about 166 hours.
                p.WaitForExit(600000000);
                //just to be sure
                if (!p.HasExited)
                {
                    p.Kill();
                    throw new Exception("Timeout");
                }
                // A failed tool (no TIFF for a PDF without pages) has written nothing.
                if (p.ExitCode != 0)
                {
                    throw new Exception("OCR failed for " + Path.GetFileName(actualFileName) + " (exit code " + p.ExitCode + ")");
                }
            }
        }

        private static void ConvertToTiff(string actualFileName, string tempFilePath)
        {
            PdfFocus conv = new PdfFocus();
            conv.Serial = "YOUR-PDFFOCUS-SERIAL";
            conv.OpenPdf(actualFileName);
            conv.ImageOptions.Dpi = 300;
            // A PDF with no pages writes no TIFF, so the tool fails on the missing file.
            if (conv.PageCount > 0)
            {
                var actualFileOnlyName = Path.GetFileNameWithoutExtension(actualFileName);
                var tiffFilePath = Path.Combine(tempFilePath, actualFileOnlyName + ".tiff");
                conv.ToMultipageTiff(tiffFilePath);
            }
        }

        private static string GetConvertArguments(string actualFileName, string outPath, string ocrTempPath)
        {
            var actualFileOnlyName = Path.GetFileNameWithoutExtension(actualFileName);
            var destination = Path.Combine(outPath, actualFileOnlyName);
            // The TIFF name must match what ConvertToTiff wrote: "scan.pdf" becomes
            // "<temp>\scan.tiff".
            return string.Format("\"{0}\\{1}.tiff\" \"{2}\"", ocrTempPath, actualFileOnlyName, destination);
        }

        public static string GetExecutablePath()
        {
            string assemblyFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ConverterWrapper)).Location);
            return Path.Combine(assemblyFolder, "Otool");
        }
    }
}
