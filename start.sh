#!/usr/bin/env bash
# Builds and starts the program: the SQL Server stand-in (127.0.0.1:1433), fastcgi-mono-server4
# (127.0.0.1:9001) and nginx (http://127.0.0.1:8080/). Extra .sql files for the database may be
# named after it. "./start.sh stop" stops what it started, by process id.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
mkdir -p run
exec 9>run/start.lock
flock 9
stop() {
  for p in nginx fastcgi sqlserver; do
    [ -f run/$p.pid ] && kill "$(cat run/$p.pid)" 2>/dev/null || true
    rm -f run/$p.pid
  done
}
if [ "$1" = stop ]; then stop; exit 0; fi
stop
dotnet build BusinessLogicLayer -c Release -v q -nologo
dotnet build stubs/DevExpress -c Release -v q -nologo
dotnet build stubs/SqlServer -c Release -v q -nologo -o run/sqlserver
mkdir -p /tmp/crm-sqlupload ExportFiles/Upload ExportFiles/ServerDebugging
sqlfiles=(); for f in "$@"; do sqlfiles+=("$(readlink -f "$f")"); done
dotnet run/sqlserver/SqlServer.dll 1433 "${sqlfiles[@]}" > run/sqlserver.log 2>&1 9>&- &
echo $! > run/sqlserver.pid
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:9001 > run/fastcgi.log 2>&1 9>&- &
echo $! > run/fastcgi.pid
nginx -p "$ROOT" -c conf/nginx.conf 9>&- &
echo $! > run/nginx.pid
for i in $(seq 60); do
  grep -q listening run/sqlserver.log 2>/dev/null && curl -s -o /dev/null http://127.0.0.1:8080/ && break
  sleep 1
done
echo "started: http://127.0.0.1:8080/src/ChangeOtherUserPassword.aspx (stop: ./start.sh stop)"
