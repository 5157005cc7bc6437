#!/usr/bin/env bash
# Points every *.example host name that src/ names at this machine (/etc/hosts) and makes a
# self-signed certificate for those names (.local/cert.pem), which the server serves and the app
# trusts through SSL_CERT_FILE. Idempotent: a new host name in src/ makes a new certificate.
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p .local
hosts=$(grep -ohE '[A-Za-z0-9.-]+\.example\b' src/*.cs | sort -u)
for h in $hosts; do
  grep -qE "^127\.0\.0\.1[[:space:]]+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
if [ ! -f .local/cert.pem ] || [ "$(cat .local/hosts.txt 2>/dev/null)" != "$hosts" ]; then
  san=$(echo "$hosts" | sed 's/^/DNS:/' | paste -sd, -)
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=local backend" \
    -addext "subjectAltName=$san,IP:127.0.0.1" -keyout .local/key.pem -out .local/cert.pem 2>/dev/null
  echo "$hosts" > .local/hosts.txt
fi
