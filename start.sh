#!/bin/sh
# Starts the program in run/ (made here, with its start-up databases from src/Data/*.sql when they are missing).
# SQL Server catalogs are SQLite files <catalog>.db in $K3_SQLSERVER_DIR (default: run/). Needs mono, dotnet, sqlite3 (and xvfb without a display).
set -e
cd "$(dirname "$0")"
[ -f src/bin/Debug/K3CloudInterface.exe ] || dotnet build src/K3CloudInterface.csproj
mkdir -p run
for db in ConfigData Config; do
    [ -f run/$db.mdb ] || sqlite3 run/$db.mdb < src/Data/$db.sql
done
cd run
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1280x900x24" mono ../src/bin/Debug/K3CloudInterface.exe "$@"
fi
exec mono ../src/bin/Debug/K3CloudInterface.exe "$@"
