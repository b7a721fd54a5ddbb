#!/usr/bin/env bash
# Starts the WCF service layer (host/ServiceHost: every service of 005 on http://127.0.0.1:8733/ePayroll/<Name>.svc)
# in the background and waits until all services are open. Log: host/run/services.log; stop with host/services-stop.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p host/run
exe=host/ServiceHost/bin/Debug/net48/ServiceHost.exe
[ -f "$exe" ] || dotnet build host/ServiceHost/ServiceHost.csproj -nologo -v:q -clp:NoSummary
if [ -f host/run/services.pid ] && kill -0 "$(cat host/run/services.pid)" 2>/dev/null; then
    echo "Services already running (pid $(cat host/run/services.pid))"
    exit 0
fi
export MONO_IOMAP=all
# Under Mono every open service keeps a pool thread waiting for its requests: room for all of them.
export MONO_THREADS_PER_CPU=100
nohup mono --debug "$exe" >host/run/services.log 2>&1 &
pid=$!
echo $pid >host/run/services.pid
for i in $(seq 1 300); do
    grep -q '^ready:' host/run/services.log && break
    if ! kill -0 $pid 2>/dev/null; then
        cat host/run/services.log
        rm -f host/run/services.pid
        exit 1
    fi
    sleep 1
done
if ! curl -s --max-time 120 -o /dev/null http://127.0.0.1:8733/ePayroll/; then
    cat host/run/services.log
    echo "The services do not answer on 127.0.0.1:8733"
    kill $pid
    rm -f host/run/services.pid
    exit 1
fi
grep '^ready:' host/run/services.log
