#!/bin/sh
# Builds the kernel32 timer stand-in (kernel32.c) into the given folder (default: this folder).
# Mono resolves "Kernel32.dll" to its own runtime, so the assemblies that import the timers get a
# dllmap (<assembly>.dll.config) pointing at libKernel32.so in the same folder.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libKernel32.so" "$here/kernel32.c"
cp "$out/libKernel32.so" "$out/libkernel32.so"
for asm in AlbeNex.LR.Math AlbeNex.LR.Common; do
  cat > "$out/$asm.dll.config" <<CFG
<configuration>
  <dllmap dll="Kernel32.dll" target="$out/libKernel32.so" os="!windows" />
</configuration>
CFG
done
