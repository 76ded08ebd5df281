#!/usr/bin/env bash
# Starts the local Parse backend and loads the sample catalogue. Idempotent: what already runs
# is left alone, and the loader only fills an empty server.
#   PostgreSQL 15 cluster in server/.data/pg, on 127.0.0.1:${PARSE_PG_PORT:-5433}, database "parse"
#   parse-server at http://127.0.0.1:${PARSE_PORT:-1337}/parse/ (log: server/.data/parse.log)
set -euo pipefail

DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
DATA="$DIR/.data"
PG_ROOT="$DATA/pg"              # owned by the cluster's user
PGDATA="$PG_ROOT/data"
PG_PORT="${PARSE_PG_PORT:-5433}"
PORT="${PARSE_PORT:-1337}"
export PARSE_PG_PORT="$PG_PORT" PARSE_PORT="$PORT"
HEALTH="http://127.0.0.1:$PORT/parse/health"

die() { echo "start.sh: $*" >&2; exit 1; }

PGBIN=/usr/lib/postgresql/15/bin
[ -x "$PGBIN/pg_ctl" ] || PGBIN="$(dirname "$(command -v pg_ctl || die 'pg_ctl (PostgreSQL 15) not found')")"

# initdb refuses root: as root, the cluster belongs to the postgres user.
if [ "$(id -u)" = 0 ]; then
  AS_PG=(runuser -u postgres --)
else
  AS_PG=()
fi

mkdir -p "$DATA"

# 1. PostgreSQL cluster
if [ ! -f "$PGDATA/PG_VERSION" ]; then
  echo "start.sh: creating PostgreSQL cluster in $PGDATA"
  mkdir -p "$PG_ROOT"
  if [ "$(id -u)" = 0 ]; then chown postgres: "$PG_ROOT"; fi
  "${AS_PG[@]}" test -w "$PG_ROOT" || die "$PG_ROOT is not reachable by the postgres user"
  "${AS_PG[@]}" "$PGBIN/initdb" -D "$PGDATA" -U postgres --auth=trust -E UTF8 --no-locale >"$DATA/initdb.log" 2>&1 \
    || { tail -n 20 "$DATA/initdb.log" >&2; die "initdb failed"; }
fi
if ! "${AS_PG[@]}" "$PGBIN/pg_ctl" status -D "$PGDATA" >/dev/null 2>&1; then
  echo "start.sh: starting PostgreSQL on 127.0.0.1:$PG_PORT"
  "${AS_PG[@]}" "$PGBIN/pg_ctl" start -D "$PGDATA" -l "$PG_ROOT/postgres.log" -w -t 60 \
    -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -c unix_socket_directories='$PG_ROOT'" >/dev/null \
    || { tail -n 20 "$PG_ROOT/postgres.log" >&2; die "PostgreSQL did not start"; }
fi
PSQL=("$PGBIN/psql" -h 127.0.0.1 -p "$PG_PORT" -U postgres -d postgres -v ON_ERROR_STOP=1 -qtA)
if [ "$("${PSQL[@]}" -c "SELECT 1 FROM pg_database WHERE datname = 'parse'")" != 1 ]; then
  "${PSQL[@]}" -c "CREATE DATABASE parse"
fi

# 2. parse-server
[ -d "$DIR/node_modules/parse-server" ] || (cd "$DIR" && npm ci --no-audit --no-fund)
if ! curl -fs "$HEALTH" 2>/dev/null | grep -q '"ok"'; then
  pid="$(cat "$DATA/parse.pid" 2>/dev/null || true)"
  # a pid left from an earlier boot may now belong to another program
  if [ -z "$pid" ] || ! ps -p "$pid" -o args= 2>/dev/null | grep -q "$DIR/index.js"; then
    echo "start.sh: starting parse-server on http://127.0.0.1:$PORT/parse/"
    nohup node "$DIR/index.js" >"$DATA/parse.log" 2>&1 </dev/null &
    echo $! >"$DATA/parse.pid"
    pid=$!
  fi
  for _ in $(seq 1 "${PARSE_START_TIMEOUT:-90}"); do
    curl -fs "$HEALTH" 2>/dev/null | grep -q '"ok"' && break
    kill -0 "$pid" 2>/dev/null || { tail -n 30 "$DATA/parse.log" >&2; die "parse-server exited"; }
    sleep 1
  done
  curl -fs "$HEALTH" 2>/dev/null | grep -q '"ok"' \
    || { tail -n 30 "$DATA/parse.log" >&2; die "parse-server did not answer $HEALTH"; }
fi

# 3. sample catalogue (only into an empty server)
node "$DIR/load.js"
echo "start.sh: Parse is up at http://127.0.0.1:$PORT/parse/"
