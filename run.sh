#!/usr/bin/env bash
# Starts the host stand-in (RevitHost.exe) with the add-in: ./run.sh --model M.json [--pick ID] [--point x,y,z] [--activate VIEW] --run BUTTON [--save OUT.json]
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
HOST=stubs/RevitHost/bin/Debug/net48/RevitHost.exe
if [ ! -f "$HOST" ]; then
  dotnet build stubs/RevitHost/RevitHost.csproj >&2
fi
exec xvfb-run -a mono "$HOST" "$@"
