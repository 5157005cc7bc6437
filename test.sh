#!/usr/bin/env bash
# Builds everything and runs the tests against the local server: it maps the host names, makes the
# certificate, starts the server and stops it afterwards.
set -euo pipefail
cd "$(dirname "$0")"
tools/setup.sh
dotnet build tests/Tests.csproj -nologo -v q
tools/server.sh start
trap 'tools/server.sh stop' EXIT
set +e
SSL_CERT_FILE=$PWD/.local/cert.pem dotnet test tests/Tests.csproj --no-build -nologo 2>&1 | tee .local/test.log
status=${PIPESTATUS[0]}
set -e
summary=$(grep -E "Failed: +[0-9]+, Passed: +[0-9]+" .local/test.log | tail -1)
failed=$(echo "$summary" | sed -E 's/.*Failed: +([0-9]+).*/\1/')
passed=$(echo "$summary" | sed -E 's/.*Passed: +([0-9]+).*/\1/')
echo "${passed:-0} passed, ${failed:-0} failed"
exit "$status"
