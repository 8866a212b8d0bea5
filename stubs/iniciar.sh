#!/usr/bin/env bash
# Starts MariaDB and the SQL Server stand-in (stubs/SqlServer) in the background, after (re)creating the
# database from db/ so that every run begins from the same data. Installs mariadb-server when it is missing.
set -euo pipefail
cd "$(dirname "$0")/.."
export PATH="$PATH:/usr/sbin:/sbin"
. stubs/entorno.sh
DATOS="$PWD/.datos"
SOCK="$DATOS/mariadb.sock"
mkdir -p "$DATOS"

if ! command -v mariadbd >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1; then
  if [ ! -d "$DATOS/mariadb/mysql" ]; then
    mariadb-install-db --user=root --datadir="$DATOS/mariadb" --auth-root-authentication-method=normal --skip-test-db >"$DATOS/install.log" 2>&1
  fi
  setsid mariadbd --no-defaults --user=root --datadir="$DATOS/mariadb" --socket="$SOCK" --pid-file="$DATOS/mariadb.pid" \
    --port="$MARIADB_PUERTO" --bind-address=127.0.0.1 --character-set-server=utf8mb4 \
    --collation-server=utf8mb4_unicode_ci --log-error="$DATOS/mariadb.log" </dev/null >/dev/null 2>&1 &
  for _ in $(seq 60); do mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1 && break; sleep 1; done
fi

{
  echo "DROP DATABASE IF EXISTS \`$MARIADB_BASE\`; CREATE DATABASE \`$MARIADB_BASE\`; USE \`$MARIADB_BASE\`;"
  cat db/tablas.sql db/datos.sql db/prc_*.sql
} | mariadb --socket="$SOCK" -uroot

if [ -f "$DATOS/standin.pid" ]; then kill "$(cat "$DATOS/standin.pid")" 2>/dev/null || true; fi
dotnet build stubs/SqlServer -c Release -o "$DATOS/standin" -v quiet -nologo >"$DATOS/standin-build.log" 2>&1 \
  || { cat "$DATOS/standin-build.log"; exit 1; }
setsid dotnet "$DATOS/standin/SqlServer.dll" </dev/null >"$DATOS/standin.log" 2>&1 &
echo $! >"$DATOS/standin.pid"
for _ in $(seq 60); do
  if (exec 3<>"/dev/tcp/127.0.0.1/$TDS_PUERTO") 2>/dev/null; then echo "MariaDB and the SQL Server stand-in are up"; exit 0; fi
  sleep 0.5
done
echo "the SQL Server stand-in did not start:" >&2; cat "$DATOS/standin.log" >&2; exit 1
