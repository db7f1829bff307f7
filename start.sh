#!/usr/bin/env bash
# Starts the stand-in server of stubs/ on 127.0.0.1, points ManagementV19 at it (AAFULL_SERVER)
# and runs the example chart with example/ticks.txt (under Xvfb when there is no display).
# Usage: bash start.sh [SECONDS_OPEN]
set -eu
cd "$(dirname "$0")"
dotnet build Security.slnx -nologo -v q >/dev/null
export MONO_IOMAP=all AAFULL_SERVER=http://127.0.0.1:${AAFULL_PORT:-8719}/
mono stubs/Server/bin/Debug/net48/Server.exe "${AAFULL_PORT:-8719}" core/bin/Debug/net48/AaFullProjects25262728.dll &
trap 'kill $!' EXIT
sleep 1
run=(mono example/bin/Debug/net48/Example.exe example/ticks.txt "$@")
if [ -n "${DISPLAY:-}" ]; then "${run[@]}"; else xvfb-run -a "${run[@]}"; fi
