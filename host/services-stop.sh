#!/usr/bin/env bash
# Stops what host/services-start.sh started (and waits until the port is free again).
cd "$(dirname "$0")/.."
if [ -f host/run/services.pid ]; then
    pid=$(cat host/run/services.pid)
    kill "$pid" 2>/dev/null
    for i in $(seq 1 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
fi
rm -f host/run/services.pid
exit 0
