#!/usr/bin/env bash
# Stops the SQL Server stand-in (the TDS server, and with no argument also its PostgreSQL cluster).
here=$(cd "$(dirname "$0")" && pwd)
run=$here/run
if [ -f "$run/sqlserver.pid" ]; then
    kill "$(cat "$run/sqlserver.pid")" 2>/dev/null || true
    rm -f "$run/sqlserver.pid"
fi
[ "${1:-}" = "--server-only" ] && exit 0
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
pg=$(cat "$run/pgdir" 2>/dev/null || echo "$run/pg")
if [ -f "$pg/data/PG_VERSION" ]; then
    if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$pgbin/pg_ctl" -D "$pg/data" -m fast stop >/dev/null 2>&1 || true
    else "$pgbin/pg_ctl" -D "$pg/data" -m fast stop >/dev/null 2>&1 || true; fi
fi
exit 0
