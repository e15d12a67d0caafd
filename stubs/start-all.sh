#!/usr/bin/env bash
# Starts this machine's stand-ins for the program's other hosts, in order: MariaDB for the SQL Server
# databases, the SMTP sink. Pass --reset to reload the database.
set -euo pipefail
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
bash "$HERE/db/start.sh" "$@"
bash "$HERE/smtp/start.sh"
