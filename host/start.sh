#!/usr/bin/env bash
# Starts the program on 127.0.0.1: the web applications under fastcgi-mono-server4 behind nginx
# (http://127.0.0.1:8080/ePayroll/).
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
dotnet build Lorrerex.ePayroll.sln -nologo -v:q
mkdir -p host/run/tmp
export MONO_IOMAP=all
host/stop.sh >/dev/null 2>&1 || true
stubs/SqlServer/run.sh
apps="/ePayroll:$root/019_LorrerexeSolutionePayroll/src"
nohup fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:9000 \
    /logfile="$root/host/run/fastcgi.log" >host/run/fastcgi.out 2>&1 &
echo $! >host/run/fastcgi.pid
nginx -p "$root/host/" -c nginx.conf
for i in $(seq 1 30); do
    curl -s -o /dev/null http://127.0.0.1:8080/ePayroll/ && break
    sleep 1
done
echo "Serving http://127.0.0.1:8080/ePayroll/ (stop with host/stop.sh)"
