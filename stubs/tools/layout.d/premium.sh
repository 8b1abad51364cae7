# ImageCartoonizerPremium: the C32/ and IM/ folders under every name that
# MainControl.InitCartoonizer copies, and the frame masks that its CartoonizeHelper reads from IM/.
# The tools hand on to Debian's gmic, convert, composite and potrace; the Windows DLLs, configs and
# data files are blank; the pictures (copied out as .gif/.png/.jpg, or read as masks) are small
# valid placeholder images. Sourced by layout.sh with $out set.

premium_c32="$out/C32"
premium_im="$out/IM"

tool "$premium_c32" ca.deb /usr/bin/gmic
for i in $(seq 1 11); do blank "$premium_c32" "convert$i.deb"; done

tool "$premium_im" ct /usr/bin/convert
tool "$premium_im" ct1 /usr/bin/convert
tool "$premium_im" cpst /usr/bin/composite
tool "$premium_im" ptce /usr/bin/potrace
blank "$premium_im" auto cartoonize1
for i in $(seq 1 103); do blank "$premium_im" "auto$i"; done
for i in $(seq 12 23); do blank "$premium_im" "cartoonize${i}589.tis"; done

# premium_picture NAME FORMAT ARGS... : a 64x48 placeholder picture made by convert ARGS.
premium_picture() {
  local name=$1 format=$2; shift 2
  mkdir -p "$(dirname "$premium_im/$name")"
  [ -s "$premium_im/$name" ] || /usr/bin/convert -size 64x48 "$@" "$format:$premium_im/$name"
}
premium_colours=(red orange gold green teal blue purple magenta brown gray)

# Textures and 17 (copied to texture_N.gif and 17.png beside the tools folder).
for i in $(seq 1 7); do premium_picture "t_$i" gif -seed "$i" "plasma:${premium_colours[$i]}-white"; done
premium_picture 17 png xc:none -fill '#FFFFFF80' -draw 'circle 32,24 32,8'

# Edges edge/0..42.jpg (effects 300 to 342, laid over the picture by multiply): white in the
# middle, darkening towards the rim.
for i in $(seq 0 42); do
  premium_picture "edge/$i.jpg" jpg "radial-gradient:white-${premium_colours[$((i % 10))]}"
done

# Frame masks: a coloured rim around a transparent middle. Borders by their file number (69 to 102,
# 114 to 127), kids frames (2200 + N) and various frames (2300 + N).
premium_frame() {
  premium_picture "$1" png xc:none -fill none -stroke "$2" -strokewidth 8 -draw 'rectangle 0,0 63,47'
}
for i in $(seq 69 102) $(seq 114 127); do premium_frame "borders/effet$i.png" "${premium_colours[$((i % 10))]}"; done
for i in $(seq 0 3); do premium_frame "frames/kids_$i.png" "${premium_colours[$i]}"; done
for i in $(seq 0 10); do premium_frame "frames/various_$i.png" "${premium_colours[$((i % 10))]}"; done
