#!/usr/bin/env bash
# Starts the payer-registration stand-in (server.py) on 127.0.0.1:5088 in the background; does
# nothing when the port already answers. Log: stubs/payer-registration/server.log.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT=5088

if ss -ltn "sport = :$PORT" | grep -q LISTEN; then
  echo "payer-registration stand-in already listening on 127.0.0.1:$PORT"
  exit 0
fi

setsid nohup /usr/bin/python3 -u "$HERE/server.py" "$PORT" </dev/null >>"$HERE/server.log" 2>&1 &
for _ in $(seq 1 20); do ss -ltn "sport = :$PORT" | grep -q LISTEN && break; sleep 0.5; done
ss -ltn "sport = :$PORT" | grep -q LISTEN || { echo "payer-registration stand-in did not start; see $HERE/server.log" >&2; exit 1; }
echo "payer-registration stand-in ready on 127.0.0.1:$PORT"
