#!/usr/bin/env bash
# Starts the program on 127.0.0.1, in order: the SQL Server stand-in (127.0.0.1,1433), the WCF service layer
# (host/services-start.sh, 127.0.0.1:8733), then the web applications under fastcgi-mono-server4 behind nginx
# (http://127.0.0.1:8080/ePayroll/, sign-in at /ePayroll/Login.aspx). Stop with host/stop.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
dotnet build Lorrerex.ePayroll.sln -nologo -v:q
mkdir -p host/run/tmp
export MONO_IOMAP=all
host/stop.sh >/dev/null 2>&1 || true
stubs/SqlServer/run.sh
host/services-start.sh
# The PDF callers look for the library at ~/ePayroll/bin/ under the site's root.
site=$root/019_LorrerexeSolutionePayroll/src
mkdir -p "$site/ePayroll/bin"
cp "$site/bin/DebenuPDFLibrary64DLL0911.dll" "$site/ePayroll/bin/"
apps="/ePayroll:$site"
# The employee self-service portals, each a web application of its own beside /ePayroll: PaySlip (030's src,
# pages of 031) and IRAS (027's src, pages of 028).
apps="$apps,/ePaySlip:$root/030_LorrerexSolutionPaySlipWeb/src,/eIRAS:$root/027_LorrerexSolutionIrasWeb/src"
nohup fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:9000 \
    /logfile="$root/host/run/fastcgi.log" >host/run/fastcgi.out 2>&1 &
echo $! >host/run/fastcgi.pid
nginx -p "$root/host/" -c nginx.conf
for i in $(seq 1 60); do
    curl -s -o /dev/null http://127.0.0.1:8080/ePayroll/Login.aspx && break
    sleep 1
done
echo "Serving http://127.0.0.1:8080/ePayroll/Login.aspx, the portals http://127.0.0.1:8080/ePaySlip/Login.aspx and http://127.0.0.1:8080/eIRAS/Login.aspx (stop with host/stop.sh)"
