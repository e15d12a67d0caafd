#!/usr/bin/env bash
# Stand-in for the EmailConfiguration SMTP host: Debian's python3-aiosmtpd (smtp_server.py) on
# 127.0.0.1:2525 (SMTP_PORT overrides), with TLS from the start of the connection and any login
# accepted, as EmailService connects. Its certificate is signed by a local CA made here once and added
# to the machine's trusted store (update-ca-certificates); the CA's (empty) revocation list is served on
# 127.0.0.1:2580 (the SMTP port + 55). Every message is printed, decoded, to
# stubs/smtp/smtp.log (read reset links and two-factor codes there). Installs the package where
# missing; does nothing when the port already answers.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${SMTP_PORT:-2525}"
PY=/usr/bin/python3   # Debian's interpreter, the one python3-aiosmtpd installs into
TLS="$HERE/tls/$PORT"
CRL_PORT=$((PORT + 55))   # the CA's revocation list, served by smtp_server.py (2580 for 2525)
# One trusted CA per checkout and port, so several checkouts on one machine do not replace each other's.
TRUSTED="/usr/local/share/ca-certificates/mis-smtp-ca-$(printf '%s' "$TLS" | sha1sum | cut -c1-8).crt"

if ! "$PY" -c 'import aiosmtpd' 2>/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq python3-aiosmtpd >/dev/null
fi

if [[ ! -f "$TLS/server.crt" ]]; then
  mkdir -p "$TLS"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=MIS stand-in SMTP CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout "$TLS/ca.key" -out "$TLS/ca.crt" 2>/dev/null
  # MailKit checks revocation, so the certificate names a CRL that smtp_server.py serves.
  printf '[ca]\ndefault_ca=local\n[local]\ndatabase=%s/index.txt\ncrlnumber=%s/crlnumber\ndefault_md=sha256\ndefault_crl_days=3650\n' \
    "$TLS" "$TLS" > "$TLS/ca.cnf"
  : > "$TLS/index.txt"; echo 01 > "$TLS/crlnumber"
  openssl ca -config "$TLS/ca.cnf" -gencrl -keyfile "$TLS/ca.key" -cert "$TLS/ca.crt" -out "$TLS/ca.crl.pem" 2>/dev/null
  openssl crl -in "$TLS/ca.crl.pem" -outform DER -out "$TLS/ca.crl"
  openssl req -newkey rsa:2048 -nodes -subj "/CN=127.0.0.1" -keyout "$TLS/server.key" -out "$TLS/server.csr" 2>/dev/null
  printf 'subjectAltName=IP:127.0.0.1,DNS:localhost\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\ncrlDistributionPoints=URI:http://127.0.0.1:%s/ca.crl\n' \
    "$CRL_PORT" > "$TLS/server.ext"
  openssl x509 -req -in "$TLS/server.csr" -CA "$TLS/ca.crt" -CAkey "$TLS/ca.key" -CAcreateserial -days 3650 \
    -extfile "$TLS/server.ext" -out "$TLS/server.crt" 2>/dev/null
  # .NET caches downloaded revocation lists by URL; one of an earlier CA would now fail the check.
  rm -rf "$HOME/.dotnet/corefx/cryptography/crls"
fi
if ! cmp -s "$TLS/ca.crt" "$TRUSTED"; then
  cp "$TLS/ca.crt" "$TRUSTED"
  update-ca-certificates >/dev/null
fi

if ss -ltn "sport = :$PORT" | grep -q LISTEN; then
  echo "SMTP already listening on 127.0.0.1:$PORT"
  exit 0
fi

setsid nohup "$PY" -u "$HERE/smtp_server.py" 127.0.0.1 "$PORT" "$TLS/server.crt" "$TLS/server.key" \
  "$TLS/ca.crl" "$CRL_PORT" \
  </dev/null >>"$HERE/smtp.log" 2>&1 &
for _ in $(seq 1 20); do ss -ltn "sport = :$PORT" | grep -q LISTEN && break; sleep 0.5; done
ss -ltn "sport = :$PORT" | grep -q LISTEN || { echo "SMTP stand-in did not start; see $HERE/smtp.log" >&2; exit 1; }
echo "SMTP (TLS) ready on 127.0.0.1:$PORT, messages in $HERE/smtp.log"
