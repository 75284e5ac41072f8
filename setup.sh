#!/usr/bin/env bash
# Installs what building and running need (run once as root; safe to run again): Mono with
# Windows Forms, libgdiplus, a Chinese font for the grid and its print, Xvfb, and CUPS with the
# cups-pdf virtual printer as the default queue.
set -eu
export DEBIAN_FRONTEND=noninteractive
pkgs="mono-devel libmono-system-windows-forms4.0-cil libgdiplus fonts-wqy-microhei xvfb xauth cups printer-driver-cups-pdf"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update
  apt-get install -y --no-install-recommends $pkgs
fi
for i in $(seq 1 30); do
  lpstat -r 2>/dev/null | grep -q 'is running' && break
  pgrep -x -r R,S,D cupsd >/dev/null || /usr/sbin/cupsd
  sleep 1
done
if ! lpstat -p PDF >/dev/null 2>&1; then
  lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
fi
lpadmin -d PDF
