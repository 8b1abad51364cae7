#!/bin/sh
# Stand-in for the bundled pdf2doc converter (convert.exe with pdf2doc.dll), which no registry
# serves: writes the text of the PDF, read by Debian's pdftotext (poppler-utils), as an RTF
# document (a page each), for the .doc and the .rtf asked for alike.
# Usage: convert.exe -i PDF -o OUTPUT [-first N -last M]
set -e
first=1 last=0 in= out=
while [ $# -gt 1 ]; do
  v=$(printf '%s' "$2" | tr '\\' '/')
  case $1 in
    -i) in=$v ;;
    -o) out=$v ;;
    -first) first=$v ;;
    -last) last=$v ;;
    *) echo "convert.exe: unknown option $1" >&2; exit 2 ;;
  esac
  shift 2
done
if [ $# -ne 0 ] || [ -z "$in" ] || [ -z "$out" ]; then
  echo "usage: convert.exe -i PDF -o OUTPUT [-first N -last M]" >&2; exit 2
fi
text=$(pdftotext -enc UTF-8 -f "$first" -l "$last" "$in" -)
printf '%s' "$text" | perl -CS -0777 -pe '
  s/([\\{}])/\\$1/g; s/\f\z//; s/\n/\\par\n/g; s/\f/\\page\n/g;
  s/([^\x00-\x7f])/ord($1) > 0xFFFF ? "?" : sprintf("\\u%d?", ord($1) > 0x7FFF ? ord($1) - 0x10000 : ord($1))/ge;
  $_ = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Times New Roman;}}\\f0\\fs24 $_}";
' > "$out"
