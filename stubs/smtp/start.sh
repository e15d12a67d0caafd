#!/usr/bin/env bash
# Stand-in for the EmailConfiguration SMTP host: Debian's python3-aiosmtpd on 127.0.0.1:2525, which
# accepts every message and prints it to stubs/smtp/smtp.log (read reset links and two-factor codes
# there). Installs the package where missing; does nothing when the port already answers.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT=2525
PY=/usr/bin/python3   # Debian's interpreter, the one python3-aiosmtpd installs into

if ! "$PY" -c 'import aiosmtpd' 2>/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq python3-aiosmtpd >/dev/null
fi

if ss -ltn "sport = :$PORT" | grep -q LISTEN; then
  echo "SMTP already listening on 127.0.0.1:$PORT"
  exit 0
fi

setsid nohup "$PY" -u -m aiosmtpd -n -l 127.0.0.1:$PORT </dev/null >>"$HERE/smtp.log" 2>&1 &
for _ in $(seq 1 20); do ss -ltn "sport = :$PORT" | grep -q LISTEN && break; sleep 0.5; done
ss -ltn "sport = :$PORT" | grep -q LISTEN || { echo "SMTP stand-in did not start; see $HERE/smtp.log" >&2; exit 1; }
echo "SMTP ready on 127.0.0.1:$PORT, messages in $HERE/smtp.log"
