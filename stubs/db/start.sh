#!/usr/bin/env bash
# Stand-in for the program's SQL Server databases: MariaDB (Debian's mariadb-server) on 127.0.0.1:3306.
# Every connection string of the Development settings points at the one database `mis` made here
# (user mis / password mis; env MIS_DB names another database, e.g. mis_<helper>; the user may use every
# mis% database). Installs MariaDB where missing, starts it, creates the database and the user, then,
# when the database holds no tables yet, builds the tables from the program's EF model (SchemaTool/)
# and loads seed/*.sql in name order. `--reset` drops and recreates the database before loading.
# Runs as root, needs no stdin, and can be run again while the server is up.
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
DB="${MIS_DB:-mis}"
DATADIR=/var/lib/mysql
SOCKDIR=/run/mysqld
LOG=/var/log/mysql/error.log
# Default MariaDB mode without NO_AUTO_CREATE_USER; ONLY_FULL_GROUP_BY stays off.
SQL_MODE="STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_ENGINE_SUBSTITUTION"
RESET=0
[[ "${1:-}" == "--reset" ]] && RESET=1

export DEBIAN_FRONTEND=noninteractive
if ! command -v mariadbd >/dev/null || ! command -v mariadb >/dev/null; then
  apt-get update -qq
  apt-get install -y -qq mariadb-server mariadb-client >/dev/null
fi

ping_db() { mariadb-admin --protocol=socket ping >/dev/null 2>&1; }

if ! ping_db; then
  mkdir -p "$SOCKDIR" "$(dirname "$LOG")"
  chown mysql:mysql "$SOCKDIR" "$(dirname "$LOG")"
  if [[ ! -d "$DATADIR/mysql" ]]; then
    mariadb-install-db --user=mysql --datadir="$DATADIR" >/dev/null
  fi
  setsid nohup mysqld_safe --user=mysql --datadir="$DATADIR" --skip-syslog --log-error="$LOG" \
    --bind-address=127.0.0.1 --port=3306 \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    --sql-mode="$SQL_MODE" --log-bin-trust-function-creators=1 \
    </dev/null >/dev/null 2>&1 &
  for _ in $(seq 1 60); do ping_db && break; sleep 1; done
  ping_db || { echo "MariaDB did not answer within 60 s; see $LOG" >&2; exit 1; }
fi

# Also applied when the server was already running (e.g. started by the package's own init script).
mariadb --protocol=socket -e "SET GLOBAL sql_mode='$SQL_MODE'; SET GLOBAL log_bin_trust_function_creators=1;"

if [[ $RESET == 1 ]]; then
  mariadb --protocol=socket -e "DROP DATABASE IF EXISTS \`$DB\`;"
fi
mariadb --protocol=socket <<SQL
CREATE DATABASE IF NOT EXISTS \`$DB\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'mis'@'localhost' IDENTIFIED BY 'mis';
CREATE USER IF NOT EXISTS 'mis'@'127.0.0.1' IDENTIFIED BY 'mis';
ALTER USER 'mis'@'localhost' IDENTIFIED BY 'mis';
ALTER USER 'mis'@'127.0.0.1' IDENTIFIED BY 'mis';
GRANT ALL PRIVILEGES ON \`$DB\`.* TO 'mis'@'localhost';
GRANT ALL PRIVILEGES ON \`$DB\`.* TO 'mis'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`mis%\`.* TO 'mis'@'localhost';
GRANT ALL PRIVILEGES ON \`mis%\`.* TO 'mis'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

TABLES=$(mariadb --protocol=socket -N -e "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema='$DB';")
if [[ $TABLES == 0 ]]; then
  echo "building the tables of database $DB from the EF model"
  dotnet run --project "$HERE/SchemaTool" -- "Server=127.0.0.1;Port=3306;Database=$DB;User ID=mis;Password=mis" \
    || echo "warning: some statements of the EF model failed on MariaDB (see above)" >&2
  for f in $(LC_ALL=C ls "$HERE"/seed/*.sql 2>/dev/null); do
    echo "loading seed/$(basename "$f")"
    mariadb --protocol=socket --default-character-set=utf8mb4 "$DB" < "$f"
  done
else
  echo "database $DB already holds $TABLES tables; run with --reset to rebuild the schema and reload seed/"
fi
echo "MariaDB ready on 127.0.0.1:3306, database $DB, user mis/mis"
