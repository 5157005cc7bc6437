#!/usr/bin/env bash
# Starts (start) or stops (stop) the local backend replacement on https://127.0.0.1:443.
# Starting is a no-op while it runs; its data lives in memory until it stops.
set -euo pipefail
cd "$(dirname "$0")/.."
pidfile=.local/server.pid
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    running && exit 0
    dotnet build stubs/Server/Server.csproj -v q -nologo > .local/server-build.log || { cat .local/server-build.log; exit 1; }
    ASPNETCORE_Kestrel__Certificates__Default__Path=$PWD/.local/cert.pem \
    ASPNETCORE_Kestrel__Certificates__Default__KeyPath=$PWD/.local/key.pem \
      nohup dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls https://127.0.0.1:443 > .local/server.log 2>&1 &
    echo $! > "$pidfile"
    for _ in $(seq 1 100); do
      curl -sf --cacert .local/cert.pem https://apps.telridor.example/ > /dev/null && exit 0
      sleep 0.2
    done
    echo "server did not start:"; cat .local/server.log; exit 1 ;;
  stop)
    running && kill "$(cat "$pidfile")" || true
    rm -f "$pidfile" ;;
esac
