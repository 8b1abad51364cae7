using System;
using System.IO;
using PdfToWordConverter;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Pdf.Tests
{
    public class ConverterTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>A PDF in the test folder with one line of text (at the given size) on each page.</summary>
        private string MakePdf(string name, double fontSize, params string[] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var text in pages)
                builder.AddPage(PageSize.A4).AddText(text, fontSize, new PdfPoint(50, 700), font);
            string path = Path.Combine(_dir, name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>Stages a tool folder laid out beside the program as ProcessPdfFiles does.</summary>
        private string Stage(string toolFolder, string subFolder)
        {
            string temp = Directory.CreateDirectory(Path.Combine(_dir, Path.GetRandomFileName())).FullName;
            File.Copy(Path.Combine(toolFolder, "convert.deb"), Path.Combine(temp, "convert.exe"));
            CopyFiles(new DirectoryInfo(Path.Combine(toolFolder, subFolder)), Directory.CreateDirectory(Path.Combine(temp, subFolder)));
            return temp;
        }

        private static void CopyFiles(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name));
        }

        [Fact]
        public void OcrReadsTheWordsOfARenderedPage()
        {
            string pdf = MakePdf("scan.pdf", 36, "QUICK BROWN FOX");
            string ocrTemp = Stage(OcrConverter.GetExecutablePath(), "tessdata");

            OcrConverter.Convert(ocrTemp, pdf, _dir);

            string text = File.ReadAllText(Path.Combine(_dir, "scan.txt"));
            Assert.Contains("QUICK BROWN FOX", text);
        }

        [Fact]
        public async System.Threading.Tasks.Task OcrWaitsOutAChattyToolAndFailsWithAFailingOne()
        {
            string pdf = MakePdf("scan.pdf", 36, "QUICK BROWN FOX");
            string ocrTemp = Stage(OcrConverter.GetExecutablePath(), "tessdata");

            // A PDF without pages gives the tool no TIFF to read.
            Assert.Throws<Exception>(() => OcrConverter.Convert(ocrTemp, MakePdf("empty.pdf", 36), _dir));

            // A tool that writes more than a pipe holds before it ends.
            File.WriteAllText(Path.Combine(ocrTemp, "convert.exe"), "#!/bin/sh\nhead -c 400000 /dev/zero | tr '\\0' x\nhead -c 400000 /dev/zero | tr '\\0' y >&2\n");
            var run = System.Threading.Tasks.Task.Run(() => OcrConverter.Convert(ocrTemp, pdf, _dir));
            Assert.Same(run, await System.Threading.Tasks.Task.WhenAny(run, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(60))));
            await run;
        }

        [Fact]
        public void ConvertFileWritesEveryPage()
        {
            string pdf = MakePdf("doc.pdf", 12, "PageOne", "PageTwo", "PageThree");
            string output = Path.Combine(_dir, "doc.doc");

            ConverterWrapper.ConvertFile(pdf, output, false, Stage(ConverterWrapper.GetExecutablePath(), "encoding"));

            string rtf = File.ReadAllText(output);
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.Contains("PageOne", rtf);
            Assert.Contains("PageThree", rtf);
        }

        [Fact]
        public void TrialConvertsTheFirstTwoPagesOnly()
        {
            string pdf = MakePdf("doc.pdf", 12, "PageOne", "PageTwo", "PageThree");
            string output = Path.Combine(_dir, "doc.rtf");

            ConverterWrapper.ConvertFile(pdf, output, true, Stage(ConverterWrapper.GetExecutablePath(), "encoding"));

            string rtf = File.ReadAllText(output);
            Assert.Contains("PageTwo", rtf);
            Assert.DoesNotContain("PageThree", rtf);
        }

        [Fact]
        public void ConvertFileThrowsWhenThePdfCannotBeRead()
        {
            string temp = Stage(ConverterWrapper.GetExecutablePath(), "encoding");

            Assert.Throws<InvalidOperationException>(() => ConverterWrapper.ConvertFile(Path.Combine(_dir, "missing.pdf"), Path.Combine(_dir, "x.doc"), false, temp));
        }
    }
}
