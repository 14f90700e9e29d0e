#!/usr/bin/env bash
# Runs a command beside the stand-in SQL Server (stubs/sqlserver.py) on 127.0.0.1:14333, the address that the
# tests' and the example's configs name, with a new database made from the component's Schema.sql; stops it after.
cd "$(dirname "$0")/.."
DATA=$(mktemp -d)
python3 stubs/sqlserver.py 14333 "$DATA/bratalor.db" 001_BRATALORSystemWebComponent/Schema.sql > "$DATA/stand-in.log" 2>&1 &
STANDIN=$!
trap 'kill $STANDIN; rm -rf "$DATA"' EXIT
for i in $(seq 50); do
    (echo > /dev/tcp/127.0.0.1/14333) 2>/dev/null && break
    kill -0 $STANDIN 2>/dev/null || { cat "$DATA/stand-in.log"; exit 1; }
    sleep 0.2
done
"$@"
