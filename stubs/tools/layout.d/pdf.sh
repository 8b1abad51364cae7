# PdfToWordConverter: the Ptool/ folder that ProcessPdfFiles stages for ConverterWrapper (the
# pdf2doc converter, stand-in stubs/pdf2doc/convert.sh; its configs and DLLs blank) and the Otool/
# folder that it stages for OcrConverter (Tesseract: Debian's tesseract with a copy of its English
# data, found in the tessdata folder beside the staged convert.exe). Sourced by layout.sh with $out set.

p="$out/Ptool"
mkdir -p "$p/encoding"
install -m 755 "$here/../pdf2doc/convert.sh" "$p/convert.deb"
blank "$p" convert1.deb converter.deb 1.deb 2.deb 3.deb

o="$out/Otool"
tool "$o" convert.deb /usr/bin/tesseract '--tessdata-dir "$(dirname "$0")/tessdata"'
mkdir -p "$o/tessdata"
[ -s "$o/tessdata/eng.traineddata" ] || cp /usr/share/tesseract-ocr/*/tessdata/eng.traineddata "$o/tessdata/"

# pdf.dll, the PDF2TXT text converter that MainWindow declares: stand-in stubs/pdfdll/pdf.c.
[ "$out/pdf.dll" -nt "$here/../pdfdll/pdf.c" ] || gcc -shared -fPIC -O2 -o "$out/pdf.dll" "$here/../pdfdll/pdf.c"
