#!/usr/bin/env bash
# Starts PostgreSQL for this project: a throwaway cluster in $PGDATA_DIR (default
# /tmp/schematrading-pg), served on 127.0.0.1 port $PGPORT (default 55432), with the database
# schematrading holding db/schema.sql. Running it again while the server is up does no harm.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${PGPORT:-55432}
data=${PGDATA_DIR:-/tmp/schematrading-pg}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
# the server does not run as root: root runs it as the postgres user
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if as_postgres "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
	echo "PostgreSQL is already running on 127.0.0.1:$port"
	exit 0
fi
rm -rf "$data"
as_postgres "$bin/initdb" -D "$data" -U postgres --auth=trust >/dev/null
as_postgres "$bin/pg_ctl" -D "$data" -l "$data/server.log" -o "-h 127.0.0.1 -p $port -k ''" -w start
psql -h 127.0.0.1 -p "$port" -U postgres -v ON_ERROR_STOP=1 -q -c 'CREATE DATABASE schematrading'
psql -h 127.0.0.1 -p "$port" -U postgres -v ON_ERROR_STOP=1 -q -d schematrading -f "$here/schema.sql"
echo "PostgreSQL is running on 127.0.0.1:$port, database schematrading"
