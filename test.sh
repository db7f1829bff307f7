#!/usr/bin/env bash
# Builds every project and runs all the tests under Mono and Xvfb (see README for what to install).
set -e
cd "$(dirname "$0")"
dotnet build Security.slnx -nologo -v q
MONO_IOMAP=all xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
