#!/usr/bin/env bash
# Starts the program as a shop starts it, with the stand-ins of stubs/ around it: the devices
# (devices.sh: CUPS "PDF" printer, serial ptys, LPT file, cash-drawer listener) and the shop's cloud
# server stand-in on 127.0.0.1:$PORT (log: /tmp/cloudserver.log), which the program's setting
# VALSABEX_SERVER_HOST is pointed at. Without a display it runs under Xvfb.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-8720}
dotnet build src/BelleRel.csproj -nologo -v q
dotnet build stubs/CloudServer/CloudServer.csproj -nologo -v q
bash stubs/devices.sh
OUT=$PWD/src/bin/Debug/net48
mono stubs/CloudServer/bin/Debug/net48/CloudServer.exe "$PORT" > /tmp/cloudserver.log 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
sed -i "s#\(VALSABEX_SERVER_HOST\" value=\"\)[^\"]*#\1http://127.0.0.1:$PORT/#" "$OUT/BelleRel.exe.config"
cd "$OUT"
export LD_PRELOAD=$OUT/libptyshim.so ALSA_CONFIG_PATH=/tmp/stand-in-devices/alsa.conf
if [ -z "$DISPLAY" ]; then
  xvfb-run -a -s "-screen 0 1280x900x24" mono BelleRel.exe
else
  mono BelleRel.exe
fi
