#!/bin/sh
# Builds the user32/advapi32 stand-ins (user32.c) into the given folder (default: this folder).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libuser32.so" "$here/user32.c" $(pkg-config --cflags mono-2)
cp "$out/libuser32.so" "$out/libadvapi32.so"
# the UI imports it both as "advapi32.dll" and "Advapi32.dll" (file names are case-sensitive here)
cp "$out/libuser32.so" "$out/libAdvapi32.so"
