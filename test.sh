#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono (on a virtual X display for the WinForms dialogs).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet restore PELROLIN.sln
dotnet build PELROLIN.sln --no-restore
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
OUT=$(mktemp)
set +e
xvfb-run -a mono "$RUNNER" tests/PELROLIN.Tests/bin/Debug/net48/PELROLIN.Tests.dll -noshadow "$@" | tee "$OUT"
RC=${PIPESTATUS[0]}
set -e
# The summary as a plain closing line: "N passed, N failed".
awk -F'[:,] *' '/Total: [0-9]+, Errors/ {t+=$2; e+=$4; f+=$6; s+=$8} END {printf "%d passed, %d failed, %d skipped\n", t-e-f-s, e+f, s}' "$OUT"
rm -f "$OUT"
exit "$RC"
