using System;
using System.Diagnostics;
using System.IO;

namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// Runs the conversion tools that a program has staged into its tools folder (ca.exe G'MIC,
    /// ct.exe or convert.exe ImageMagick convert, cpst.exe or composite.exe composite, ptce.exe
    /// potrace). Written once for every product; each product keeps its own table of effect ids.
    /// </summary>
    public static class ToolRunner
    {
        /// <summary>
        /// Runs toolsFolder\exeName with the arguments and waits for it. A tool that exits with an
        /// error throws, with what the tool printed on its error stream.
        /// </summary>
        public static void Run(string toolsFolder, string exeName, string arguments)
        {
            Process p = new Process();
            p.StartInfo.FileName = Path.Combine(toolsFolder, exeName);
            p.StartInfo.Arguments = arguments;
            p.StartInfo.WorkingDirectory = toolsFolder;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            p.StandardOutput.ReadToEndAsync();
            string error = p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new InvalidOperationException(exeName + " " + arguments + " failed: " + error);
        }

        /// <summary>A path or text as one quoted argument.</summary>
        public static string Quote(string path)
        {
            return "\"" + path + "\"";
        }
    }
}
