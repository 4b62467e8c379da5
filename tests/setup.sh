#!/usr/bin/env bash
# Installs and starts what the tests and the example need (as root on Debian): the Firebird 3
# server with SYSDBA/masterkey and the database "zallevia", and the ODBC DSN "ZalleVia" on SQLite3.
# Safe to run again.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive

if ! dpkg -s firebird3.0-server unixodbc libsqliteodbc >/dev/null 2>&1; then
  apt-get update
  apt-get install -y firebird3.0-server unixodbc libsqliteodbc
fi

data=/var/lib/firebird/3.0/data/zallevia.fdb
conf=/etc/firebird/3.0/databases.conf
grep -q '^zallevia' "$conf" || echo "zallevia = $data" >> "$conf"

if ! pgrep -x fbguard >/dev/null; then
  # hasło SYSDBA jak domyślne w FbDb; baza bezpieczeństwa otwarta lokalnie, przed startem serwera
  echo "CREATE OR ALTER USER SYSDBA PASSWORD 'masterkey'; COMMIT;" \
    | su -s /bin/sh firebird -c "cd /tmp && isql-fb -q -bail -user SYSDBA security.db"
  install -d -o firebird -g firebird /run/firebird3.0
  su -s /bin/sh firebird -c "/usr/sbin/fbguard -daemon -forever"
fi
for i in $(seq 30); do (echo > /dev/tcp/localhost/3050) 2>/dev/null && break; sleep 1; done

if [ ! -f "$data" ]; then
  isql-fb -q -bail -user SYSDBA -password masterkey <<SQL
CREATE DATABASE 'localhost:$data' DEFAULT CHARACTER SET WIN1250;
CREATE SEQUENCE GEN_ZALLEVIA;
CREATE TABLE DOMYSLNE (
  ID INTEGER NOT NULL,
  NAZWA VARCHAR(40) DEFAULT 'O''Neil',
  ILOSC NUMERIC(15,2) DEFAULT 1.5,
  DATA TIMESTAMP DEFAULT CURRENT_TIMESTAMP,
  AKTYWNY SMALLINT DEFAULT 1,
  USUNIETY SMALLINT DEFAULT 0
);
COMMIT;
SQL
fi

grep -q '^\[ZalleVia\]' /etc/odbc.ini 2>/dev/null \
  || printf '[ZalleVia]\nDriver=SQLite3\nDatabase=/tmp/zallevia.sqlite\n' >> /etc/odbc.ini
