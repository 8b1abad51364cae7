// Stand-in for SautinSoft PDF Focus .Net (class SautinSoft.PdfFocus), which no registry serves:
// only the members that PdfToWordConverter calls. PdfPig reads the pages and their text;
// Debian's Ghostscript (gs) renders the multipage TIFF. Word output is RTF, as PDF Focus writes.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace SautinSoft
{
    public class PdfFocus
    {
        private string _pdfPath;
        private string[] _pages = new string[0];

        /// <summary>The licence serial; the stand-in needs none.</summary>
        public string Serial { get; set; }

        public CImageOptions ImageOptions { get; } = new CImageOptions();

        /// <summary>The pages of the opened PDF, 0 when none is open or it could not be read.</summary>
        public int PageCount
        {
            get { return _pages.Length; }
        }

        public void OpenPdf(string pdfPath)
        {
            _pdfPath = pdfPath;
            try
            {
                using (PdfDocument document = PdfDocument.Open(pdfPath))
                {
                    _pages = document.GetPages().Select(p => ContentOrderTextExtractor.GetText(p)).ToArray();
                }
            }
            catch (Exception)
            {
                _pages = new string[0];
            }
        }

        /// <summary>The text of every page.</summary>
        public string ToText()
        {
            return GetText(1, PageCount);
        }

        /// <summary>Writes the text of every page; 0 on success, as PDF Focus returns.</summary>
        public int ToText(string textPath)
        {
            return ToText(textPath, 1, PageCount);
        }

        /// <summary>Writes the text of pages fromPage to toPage (1-based).</summary>
        public int ToText(string textPath, int fromPage, int toPage)
        {
            File.WriteAllText(textPath, GetText(fromPage, toPage));
            return 0;
        }

        public int ToWord(string wordPath)
        {
            return ToWord(wordPath, 1, PageCount);
        }

        /// <summary>Writes pages fromPage to toPage (1-based) as an RTF document, a page each.</summary>
        public int ToWord(string wordPath, int fromPage, int toPage)
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Times New Roman;}}\f0\fs24 ");
            string[] pages = Range(fromPage, toPage);
            for (int i = 0; i < pages.Length; i++)
            {
                if (i > 0)
                    rtf.Append(@"\page ");
                foreach (char c in pages[i])
                {
                    if (c == '\\' || c == '{' || c == '}')
                        rtf.Append('\\').Append(c);
                    else if (c == '\n')
                        rtf.Append("\\par\n");
                    else if (c > 127)
                        rtf.Append(@"\u").Append((int)(short)c).Append('?');
                    else if (c != '\r')
                        rtf.Append(c);
                }
            }
            File.WriteAllText(wordPath, rtf.Append('}').ToString());
            return 0;
        }

        /// <summary>Renders every page at ImageOptions.Dpi into one multipage TIFF.</summary>
        public int ToMultipageTiff(string tiffPath)
        {
            Process p = new Process();
            p.StartInfo.FileName = "gs";
            p.StartInfo.Arguments = string.Format("-q -dBATCH -dNOPAUSE -dSAFER -sDEVICE=tiff24nc -sCompression=lzw -r{0} -sOutputFile=\"{1}\" \"{2}\"", ImageOptions.Dpi, tiffPath, _pdfPath);
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            p.StandardOutput.ReadToEndAsync();
            string error = p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new InvalidOperationException("gs failed: " + error);
            return 0;
        }

        private string GetText(int fromPage, int toPage)
        {
            return string.Join("\f", Range(fromPage, toPage));
        }

        private string[] Range(int fromPage, int toPage)
        {
            int from = Math.Max(fromPage, 1);
            int to = Math.Min(toPage, PageCount);
            return _pages.Skip(from - 1).Take(Math.Max(to - from + 1, 0)).ToArray();
        }

        public class CImageOptions
        {
            /// <summary>Resolution of rendered pages, in dots per inch.</summary>
            public int Dpi { get; set; } = 96;
        }
    }
}
