# ImageCartoonizer: the C32/ (and C64/, which GetGmicExecutablePath may pick) and IM/
# folders under every name that CartoonArtBatch's MainWindow.ProcessImages copies. The tools hand
# on to Debian's gmic, convert, composite and potrace; the Windows DLLs, configs and data files are
# blank; the masks under IM/mask/ are small valid placeholder pictures in the format of the name
# they are staged to (transparent PNG, white JPG/GIF). Sourced by layout.sh with $out set.

for batch_gmic in "$out/C32" "$out/C64"; do
  tool "$batch_gmic" ca.deb /usr/bin/gmic
  for i in $(seq 1 23); do blank "$batch_gmic" "convert$i.deb"; done
  blank "$batch_gmic" u294g
done

batch_im="$out/IM"
tool "$batch_im" convert /usr/bin/convert
tool "$batch_im" convert1 /usr/bin/convert
tool "$batch_im" composite /usr/bin/composite
tool "$batch_im" ptce /usr/bin/potrace
blank "$batch_im" cartoonize1 atl90.dll mfc90.dll msvcp90.dll msvcr90.dll vcomp90.dll vcomp100.dll X11.dll auto
for i in $(seq 1 103); do blank "$batch_im" "auto$i"; done
for i in $(seq 12 23); do blank "$batch_im" "cartoonize${i}589.tis"; done

batch_png="texture101 texture102 texture103 texture104 texture105 Background_painting 19 20 21 23 stripe2
  p43png color1 color2 mask35 l1 l2 l3 color3 m7it m1 m8 Dots water Dots2 stripe3 rain rain2 rain3 rain4
  $(printf 'frame%s ' $(seq 201 217)) $(printf 'sp%s ' $(seq 406 414)) $(printf 'Edge%s ' $(seq 1 5))
  $(printf 'Abstract%s ' $(seq 1 4))"
batch_jpg="note p43 p44 p45 p46 c32 c33 Background7 texture1 $(printf 'ART%s ' $(seq 1 22))
  $(printf 'mask%s ' $(seq 1 7))"

mkdir -p "$batch_im/mask"
[ -s "$batch_im/mask/.png" ] || /usr/bin/convert -size 4x4 xc:none "png:$batch_im/mask/.png"
[ -s "$batch_im/mask/.jpg" ] || /usr/bin/convert -size 4x4 xc:white "jpg:$batch_im/mask/.jpg"
[ -s "$batch_im/mask/texture_5" ] || /usr/bin/convert -size 4x4 xc:white "gif:$batch_im/mask/texture_5"
for n in $batch_png; do [ -s "$batch_im/mask/$n" ] || cp "$batch_im/mask/.png" "$batch_im/mask/$n"; done
for n in $batch_jpg; do [ -s "$batch_im/mask/$n" ] || cp "$batch_im/mask/.jpg" "$batch_im/mask/$n"; done
rm -f "$batch_im/mask/.png" "$batch_im/mask/.jpg"
