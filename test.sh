#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono (on a virtual X display for the WinForms dialogs).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet restore PELROLIN.sln
dotnet build PELROLIN.sln --no-restore
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$RUNNER" tests/PELROLIN.Tests/bin/Debug/net48/PELROLIN.Tests.dll -noshadow "$@"
