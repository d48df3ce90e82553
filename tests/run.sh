#!/usr/bin/env bash
# The test command: the stand-in devices up, then the xunit tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")/.."
bash stubs/devices.sh
dotnet build src/BelleRel.csproj -nologo -v q
export ALSA_CONFIG_PATH=/tmp/stand-in-devices/alsa.conf LD_PRELOAD=$PWD/src/bin/Debug/net48/libptyshim.so
xvfb-run -a dotnet test tests/BelleRel.Tests
