#!/usr/bin/env bash
# Starts MariaDB (database fybj, schema and seed loaded fresh), the stand-in for the remote systems on
# 127.0.0.1:8099, and the web app (src/Web) under fastcgi-mono-server4 behind nginx; prints the address.
# Stop with: bash scripts/stop.sh
set -euo pipefail
# the servers must not inherit a caller's open files (e.g. the lock of `flock FILE bash scripts/start.sh`)
for fd in $(ls /proc/$$/fd); do if [ "$fd" -gt 2 ] && [ "$fd" -lt 255 ] && [ -e /proc/$$/fd/$fd ]; then eval "exec $fd>&-"; fi; done
WEB=1
source "$(dirname "$0")/env.sh"
WEB_PORT=${WEB_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9099}
RUN=/tmp/fybj-start
mkdir -p "$RUN"
bash "$ROOT/scripts/stop.sh" >/dev/null 2>&1 || true

load_db fybj
start_standin /tmp/standin.log
dotnet build -v q "$ROOT/src/AppInterFace/AppInterFace.csproj" -o "$ROOT/src/Web/bin" >"$RUN/build.log" || { cat "$RUN/build.log"; exit 1; }
dotnet build -v q "$ROOT/stubs/SqlServerStandIn/SqlServerStandIn.csproj" -o "$ROOT/src/Web/bin" >"$RUN/build.log" || { cat "$RUN/build.log"; exit 1; }

nohup fastcgi-mono-server4 /applications=/:"$ROOT/src/Web" /socket=tcp:127.0.0.1:$FCGI_PORT \
  /logfile="$RUN/fastcgi.log" /loglevels=Standard >"$RUN/fastcgi.out" 2>&1 &
echo $! > "$RUN/fastcgi.pid"

cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi_temp;
  proxy_temp_path $RUN/proxy; uwsgi_temp_path $RUN/uwsgi; scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$WEB_PORT;
    root $ROOT/src/Web;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf"

for i in $(seq 60); do
  [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$WEB_PORT/interface.ashx?m=none")" = 404 ] && break
  sleep 1
done
echo "web app:  http://127.0.0.1:$WEB_PORT/interface.ashx?m=<method>   (database fybj; logs in $RUN)"
echo "stand-in: http://127.0.0.1:$STANDIN_PORT/   (log /tmp/standin.log)"
