#!/usr/bin/env bash
# Starts the SQL Server stand-in on 127.0.0.1:1433: a private PostgreSQL cluster (run/pg, 127.0.0.1:5433),
# then the TDS server in the background. On the first start it creates the company database and loads the
# schema, procedures and seed (db/*.sql) through the stand-in itself.
# With --reload it makes the company database again from db/*.sql.
# Settings (environment): SQL_LOGIN, SQL_PASSWORD, SQL_DATABASE (the company key), PG_PORT.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
run=$here/run
login=${SQL_LOGIN:-epayroll}
password=${SQL_PASSWORD:-ePayroll#2026}
database=${SQL_DATABASE:-DEMO}
pgport=${PG_PORT:-5433}
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
mkdir -p "$run"

as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
# the cluster lives in run/pg (owned by postgres when started as root); where postgres cannot reach
# the checkout (a home folder closed to others), in /var/tmp instead
pg=$run/pg
if [ "$(id -u)" = 0 ]; then
    mkdir -p "$pg" && chown postgres "$pg"
    runuser -u postgres -- test -w "$pg" || { pg=/var/tmp/epayroll-sqlserver-pg; mkdir -p "$pg"; chown postgres "$pg"; }
fi
echo "$pg" >"$run/pgdir"
psql_admin() { as_pg "$pgbin/psql" -X -q -v ON_ERROR_STOP=1 -h "$pg" -p "$pgport" -U postgres "$@"; }

if [ ! -f "$pg/data/PG_VERSION" ]; then
    as_pg "$pgbin/initdb" -D "$pg/data" -U postgres -E UTF8 --locale=C.UTF-8 \
        --auth-local=trust --auth-host=scram-sha-256 >"$run/initdb.log"
fi
if ! as_pg "$pgbin/pg_ctl" -D "$pg/data" status >/dev/null 2>&1; then
    as_pg "$pgbin/pg_ctl" -D "$pg/data" -l "$pg/postgres.log" -w \
        -o "-p $pgport -k $pg -c listen_addresses=127.0.0.1" start >/dev/null
fi
if [ "$(psql_admin -d template1 -tAc "SELECT 1 FROM pg_extension WHERE extname = 'citext'")" != 1 ]; then
    psql_admin -d template1 -1 -f "$here/prelude.sql"
fi
if [ "$(psql_admin -d postgres -tAc "SELECT 1 FROM pg_roles WHERE rolname = '$login'")" != 1 ]; then
    psql_admin -d postgres -c "CREATE ROLE \"$login\" LOGIN CREATEDB PASSWORD '$password'"
fi

dotnet build "$here/SqlServer.csproj" -nologo -v:q -clp:NoSummary -o "$run/bin" >"$run/build.log" || { cat "$run/build.log"; exit 1; }
"$here/stop.sh" --server-only
nohup dotnet "$run/bin/SqlServer.dll" --port 1433 --pg-port "$pgport" --names "$root/db" >>"$run/sqlserver.log" 2>&1 &
echo $! >"$run/sqlserver.pid"
for i in $(seq 1 240); do
    (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
    sleep 0.5
done
(exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null || { echo "SQL Server stand-in did not start; see $run/sqlserver.log"; exit 1; }

dbname=$(echo "$database" | tr 'A-Z' 'a-z')
# --reload: the company database is made again from db/*.sql
[ "${1:-}" = "--reload" ] && psql_admin -d postgres -c "DROP DATABASE IF EXISTS \"$dbname\" WITH (FORCE)"
if [ "$(psql_admin -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = '$dbname'")" != 1 ]; then
    psql_admin -d postgres -c "CREATE DATABASE \"$dbname\" OWNER \"$login\""
    psql_admin -d "$dbname" -c "ALTER TABLE tds_procedure OWNER TO \"$login\""
    LOAD_CONNECTION="Data Source=127.0.0.1,1433;Initial Catalog=$database;User ID=$login;Password=$password" \
    LOAD_FILES=$(ls "$root"/db/*.sql | sort | paste -sd:) \
        csharp -r:System.Data.dll "$here/load.cs" || { psql_admin -d postgres -c "DROP DATABASE \"$dbname\" WITH (FORCE)"; exit 1; }
fi
echo "SQL Server stand-in on 127.0.0.1:1433 (database $database, login $login); stop with stubs/SqlServer/stop.sh"
