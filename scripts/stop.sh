#!/usr/bin/env bash
# Stops what scripts/start.sh started: nginx, fastcgi-mono-server4 and the stand-in on port 8099 (MariaDB keeps running).
RUN=/tmp/fybj-start
STANDIN_PORT=${STANDIN_PORT:-8099}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop
[ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/fastcgi.pid"
pkill -f "RemoteStandIn.exe $STANDIN_PORT" || true
