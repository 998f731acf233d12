# Sourced by test.sh and start.sh: installs what is missing, starts MariaDB, and loads a fresh database.
export LANG=zh_CN.UTF-8 MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1 DOTNET_CLI_UI_LANGUAGE=en
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
STANDIN_PORT=${STANDIN_PORT:-8099}

need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mariadb >/dev/null || need="$need mariadb-server"
command -v curl >/dev/null || need="$need curl"
if [ -n "${WEB:-}" ]; then
  command -v nginx >/dev/null || need="$need nginx"
  command -v fastcgi-mono-server4 >/dev/null || need="$need mono-fastcgi-server4"
fi
if [ -n "$need" ]; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi

mariadb -e "select 1" >/dev/null 2>&1 || service mariadb start || (mysqld_safe --user=mysql >/dev/null 2>&1 &)
for i in $(seq 30); do mariadb -e "select 1" >/dev/null 2>&1 && break; sleep 1; done

# load_db NAME: a fresh database with the schema and the seed rows
load_db() {
  mariadb -e "drop database if exists $1; create database $1 character set utf8mb4;
    create user if not exists 'fybj'@'127.0.0.1' identified by 'fybj'; create user if not exists 'fybj'@'localhost' identified by 'fybj';
    grant all on *.* to 'fybj'@'127.0.0.1'; grant all on *.* to 'fybj'@'localhost';"
  cat "$ROOT/src/db/schema.sql" "$ROOT/stubs/seed.sql" | sed "s/127.0.0.1:8099/127.0.0.1:$STANDIN_PORT/" | mariadb --default-character-set=utf8mb4 "$1"
}

# start_standin LOG: the stand-in for the remote systems on 127.0.0.1:$STANDIN_PORT
start_standin() {
  : > "$1"
  pkill -f "RemoteStandIn.exe $STANDIN_PORT" || true
  dotnet build -v q "$ROOT/stubs/RemoteStandIn/RemoteStandIn.csproj" -o "$ROOT/stubs/RemoteStandIn/bin/out" >/dev/null
  (mono "$ROOT/stubs/RemoteStandIn/bin/out/RemoteStandIn.exe" $STANDIN_PORT "$ROOT/stubs/RemoteStandIn/data.json" "$1" >/dev/null 2>&1 &)
  for i in $(seq 30); do curl -s -o /dev/null "http://127.0.0.1:$STANDIN_PORT/" && break; sleep 1; done
}
