#!/bin/sh
# Makes a demo for the LR device stand-in (lrdevice.py) and LRFirmwareInstall in folder $1:
#   $1/fs      an MV300G device file system (old load files, dspparms.cfg, environment.cfg, netinfo,
#              /etc/net.cfg for the Toolkit's Host Configuration)
#   $1/*.cab   the four firmware cabinets (gcab); only mv300g.cab holds the MV300G firmware
set -e
mkdir -p "${1:?usage: demo.sh FOLDER}"
d=$(cd "$1" && pwd)
rm -rf "$d/fs" "$d/cab"
g="$d/fs/root/mv300g/bin"
mkdir -p "$g/settings/netinfo" "$d/fs/etc"
printf 'old dsp' > "$g/dsp"
printf 'x' > "$g/DDC_FPGA_Ver11.rbf"
printf 'x' > "$g/G3RangeDSP_N50.hex"
printf 'x' > "$g/waveform-19.rbf"
printf '[G3 Load Files]\nDDC_FPGA_File            "DDC_FPGA_Ver11.rbf"\nWaveform_FPGA_File       "waveform-19.rbf"\nDSP_Hex_File             "G3RangeDSP_N50.hex"\n' > "$g/settings/dspparms.cfg"
printf '[ADC]\nEnable                   1\nAirPressure              0.18310547,0\n' > "$g/settings/environment.cfg"
printf 'net' > "$g/settings/netinfo/net.cfg"
printf '/root/mv300g/bin/startlr\n' > "$d/fs/etc/startlr.sh"
printf 'hostname=lr5\nmode=manual\nmanual_ip=127.0.0.1\nmanual_netmask=255.0.0.0\n' > "$d/fs/etc/net.cfg"

for m in mv300 mv300m mv300g mv400; do
  c="$d/cab/$m/root/$m"
  mkdir -p "$c/bin/settings" "$c/bin/tools" "$c/log"
  printf "$m dsp" > "$c/bin/dsp"
  printf 'ddc' > "$c/bin/DDC_FPGA_Ver12.rbf"
  printf 'hex' > "$c/bin/G3RangeDSP_N51.hex"
  printf 'wf' > "$c/bin/waveform-1A.rbf"
  printf 'tool' > "$c/bin/tools/calib"
  printf "$m release notes" > "$c/release.doc"
  printf 'log' > "$c/log/old.log"
  printf 'db' > "$c/bin/settings/MCMDB.db"
  (cd "$d/cab/$m" && rm -f "$d/$m.cab" && gcab -c "$d/$m.cab" $(find root -type f))
done
rm -rf "$d/cab"
