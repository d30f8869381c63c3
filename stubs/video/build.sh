#!/bin/sh
# Builds the video.dll stand-in (video.c) as libvideo.so into the given folder (default: this folder).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libvideo.so" "$here/video.c" -ldl -lm -lpthread
