#!/usr/bin/env bash
# Stops what host/services-start.sh started.
cd "$(dirname "$0")/.."
[ -f host/run/services.pid ] && kill "$(cat host/run/services.pid)" 2>/dev/null
rm -f host/run/services.pid
exit 0
