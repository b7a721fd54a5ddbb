#!/usr/bin/env bash
# Stops what host/start.sh started: nginx, fastcgi-mono-server4, the service layer and the SQL Server stand-in.
cd "$(dirname "$0")/.."
[ -f host/run/nginx.pid ] && nginx -p "$PWD/host/" -c nginx.conf -s stop
[ -f host/run/fastcgi.pid ] && kill "$(cat host/run/fastcgi.pid)" 2>/dev/null
rm -f host/run/fastcgi.pid
[ -f host/run/smtp.pid ] && kill "$(cat host/run/smtp.pid)" 2>/dev/null
rm -f host/run/smtp.pid
[ -f host/run/sftp.pid ] && kill "$(cat host/run/sftp.pid)" 2>/dev/null
rm -f host/run/sftp.pid
[ -f host/run/irasapi.pid ] && kill "$(cat host/run/irasapi.pid)" 2>/dev/null
rm -f host/run/irasapi.pid
[ -f host/run/customerapi.pid ] && kill "$(cat host/run/customerapi.pid)" 2>/dev/null
rm -f host/run/customerapi.pid
host/services-stop.sh
stubs/SqlServer/stop.sh
exit 0
