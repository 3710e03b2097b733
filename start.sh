#!/usr/bin/env bash
# Starts Dusk: builds it if its sources changed since the last build, starts the INDI server with
# the telescope and focuser simulators unless one listens on port 7624, and runs the program under
# Mono beside the camera driver stand-in. Ctrl+C quits the program; an INDI server started here
# stops with it.
set -euo pipefail
cd "$(dirname "$0")"

program=src/Dusk/bin/Debug/net48/Dusk.exe
if [ ! -f "$program" ] || [ -n "$(find src stubs Directory.Build.props \( -name bin -o -name obj \) -prune -o -type f -newer "$program" -print -quit)" ]; then
    dotnet build src/Dusk/Dusk.csproj
fi

if ! (exec 3<>/dev/tcp/127.0.0.1/7624) 2>/dev/null; then
    indiserver -p 7624 indi_simulator_telescope indi_simulator_focus >/dev/null 2>&1 &
    indi=$!
    trap 'kill $indi 2>/dev/null || true' EXIT
fi

cd "$(dirname "$program")"
mono Dusk.exe "$@"
