#!/usr/bin/env bash
# The start: builds, starts the learning-portal server stand-in on 127.0.0.1:${PORT:-8080}, then
# the game (example/), whose host input lines come from standard input. The server stops with it.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-8080}
dotnet build example/Example.csproj -v q -nologo >&2
dotnet build stubs/PortalServer/PortalServer.csproj -v q -nologo >&2
dotnet stubs/PortalServer/bin/Debug/net10.0/PortalServer.dll "$PORT" > portal.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "http://127.0.0.1:$PORT" PlayerPrefs.json
