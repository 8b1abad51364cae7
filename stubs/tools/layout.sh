#!/usr/bin/env bash
# Stand-in for the installer's bundled tool folders: lays them out in OUTDIR (a built program's
# folder) by running every script in layout.d/. Usage: layout.sh OUTDIR
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=$1
source "$here/lib.sh"
for s in "$here"/layout.d/*.sh; do
  [ -e "$s" ] && source "$s"
done
exit 0
