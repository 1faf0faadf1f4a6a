#!/usr/bin/env bash
# Runs a command against the MongoDB stand-in (server.js): installs its node packages if missing,
# starts it on a free loopback port, sets NEMESIS_MONGO for the command, and stops it afterwards.
# Usage: stubs/mongod/run.sh CMD...   (exits with CMD's status)
set -u
here="$(cd "$(dirname "$0")" && pwd)"
if [ ! -d "$here/node_modules" ]; then
  (cd "$here" && npm ci --silent) || exit 1
fi
log="$(mktemp)"
node "$here/server.js" 0 > "$log" &
pid=$!
trap 'kill "$pid" 2>/dev/null; rm -f "$log"' EXIT
port=""
for _ in $(seq 100); do
  port="$(sed -n 's/^listening on 127\.0\.0\.1:\([0-9]*\)$/\1/p' "$log")"
  [ -n "$port" ] && break
  kill -0 "$pid" 2>/dev/null || break
  sleep 0.1
done
if [ -z "$port" ]; then
  echo "run.sh: the MongoDB stand-in did not start" >&2
  cat "$log" >&2
  exit 1
fi
NEMESIS_MONGO="mongodb://127.0.0.1:$port" "$@"
