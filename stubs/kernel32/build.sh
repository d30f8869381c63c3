#!/bin/sh
# Builds the kernel32 timer stand-in (kernel32.c) into the given folder (default: this folder).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libKernel32.so" "$here/kernel32.c"
cp "$out/libKernel32.so" "$out/libkernel32.so"
