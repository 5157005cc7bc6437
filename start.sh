#!/usr/bin/env bash
# Starts the program: the local server (it keeps running; `tools/server.sh stop` stops it), then
# the start, which builds the first scene and reads commands typed on standard input.
# `./start.sh --ios` starts the iOS build.
set -euo pipefail
cd "$(dirname "$0")"
tools/setup.sh
dotnet build example/Example.csproj -nologo -v q > .local/build.log || { cat .local/build.log; exit 1; }
tools/server.sh start
export SSL_CERT_FILE=$PWD/.local/cert.pem UNITY_PLAYERPREFS=${UNITY_PLAYERPREFS:-$PWD/.local/PlayerPrefs.json}
exec dotnet example/bin/Debug/net10.0/Start.dll "$@"
