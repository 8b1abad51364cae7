# Functions for the layout scripts in layout.d/. They lay out, beside a built program, the folders
# of bundled host programs (G'MIC, ImageMagick, potrace, Tesseract, pdf2doc) under the names that
# the staging code copies. The host programs themselves are Debian's; each tool here is a small
# stand-in script that hands on to one of them.

# blank DIR NAME... : empty files for the Windows DLLs, configs and data files that are only copied.
blank() {
  local dir=$1; shift
  for n in "$@"; do
    mkdir -p "$(dirname "$dir/$n")"
    [ -e "$dir/$n" ] || : > "$dir/$n"
  done
}

# tool DIR NAME PROGRAM [ARGS...] : an executable stand-in that runs Debian's PROGRAM, with the
# Windows path separators in its arguments turned into '/'.
tool() {
  local dir=$1 name=$2 program=$3; shift 3
  mkdir -p "$(dirname "$dir/$name")"
  cat > "$dir/$name" <<SCRIPT
#!/bin/bash
# Stand-in for the bundled Windows program $name: hands on to Debian's $program.
args=(); for a in "\$@"; do args+=("\${a//\\\\//}"); done
exec $program $* "\${args[@]}"
SCRIPT
  chmod +x "$dir/$name"
}
