# FXCartoonizer: the C32/ and IM/ folders under every name that MainControl.InitCartoonizer
# and ReadDefaultEffect copy. The tools hand on to Debian's gmic, convert, composite and potrace;
# the Windows DLLs, configs and data files are blank; the pictures that are copied out as .png/.jpg
# (and read as masks) are small valid placeholder images. Sourced by layout.sh with $out set.

fx_c32="$out/C32"
fx_im="$out/IM"

tool "$fx_c32" ca.deb /usr/bin/gmic
for i in $(seq 1 39); do blank "$fx_c32" "convert$i.deb"; done
blank "$fx_c32" u203g

tool "$fx_im" ct /usr/bin/convert
tool "$fx_im" ct1 /usr/bin/convert
tool "$fx_im" cpst /usr/bin/composite
tool "$fx_im" ptce /usr/bin/potrace
blank "$fx_im" auto
for i in $(seq 1 103); do blank "$fx_im" "auto$i"; done
blank "$fx_im" cartoonize1
for i in $(seq 12 23); do blank "$fx_im" "cartoonize${i}589.tis"; done

# Placeholder pictures (no extension, as the code names them; the staging copies them to .png/.jpg).
fx_picture() {
  local name=$1 format=$2; shift 2
  mkdir -p "$fx_im"
  [ -s "$fx_im/$name" ] || /usr/bin/convert -size 64x64 "$@" "$format:$fx_im/$name"
}
fx_picture m1 png gradient:white-gray50
fx_picture m7 png radial-gradient:white-black
fx_picture l1 png pattern:checkerboard
fx_picture l2 png pattern:hs_diagcross
fx_picture l3 png pattern:crosshatch45
fx_picture degrade jpg gradient:skyblue-white
