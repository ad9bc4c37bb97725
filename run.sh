#!/usr/bin/env bash
# vDataScraper: ./run.sh test     builds every part, creates the site's database when missing and runs the tests
#                                (further arguments go to xunit.console, e.g. -class vDataScraper.Tests.ScraperTests)
#              ./run.sh start    builds, creates the database when missing, starts the portal stand-in and the site
#              ./run.sh portal   starts only the stand-in real-estate portal (stubs/portal)
#              ./run.sh stop     stops what run.sh started
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
WEB_ROOT=$ROOT/003_WebPresentation/src/WebPresentation
SCHEMA=$ROOT/001_Alvorio/Database/schema.sql
SITE_PORT=${SITE_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
# the scraper and the site expect the Czech culture (mono reads it from LANG)
# the stand-in portal listens on the port that the ServerSetting seeds of schema.sql name
PORTAL_PORT=${PORTAL_PORT:-8090}

build() {
    gcc -shared -fPIC -O2 -o stubs/sqlite-interop/SQLite.Interop.dll stubs/sqlite-interop/interop_shim.c -lsqlite3
    dotnet build tests/vDataScraper.Tests/vDataScraper.Tests.csproj -nologo -v q -clp:NoSummary
}

# create_database FILE: a new SQLite database from the schema (with its seeds) unless FILE exists
create_database() {
    if [ ! -f "$1" ]; then
        mkdir -p "$(dirname "$1")"
        sqlite3 "$1" < "$SCHEMA"
        echo "created $1"
    fi
}

# wait_for URL: until it answers (60 s at most)
wait_for() {
    for _ in $(seq 600); do curl -sf -o /dev/null "$1" && return 0; sleep 0.1; done
    echo "no answer from $1" >&2; return 1
}

# background NAME COMMAND...: runs COMMAND with its output in .run/NAME.log and its pid in .run/NAME.pid
background() {
    local name=$1; shift
    mkdir -p .run
    nohup "$@" > ".run/$name.log" 2>&1 &
    echo $! > ".run/$name.pid"
}

stop() {
    local pid
    for pid in .run/"$1"*.pid; do
        [ -f "$pid" ] || continue
        kill "$(cat "$pid")" 2>/dev/null || true
        rm -f "$pid"
    done
}

start_portal() {
    if ! curl -s -o /dev/null "http://127.0.0.1:$PORTAL_PORT/index.html"; then
        background portal python3 -m http.server "$PORTAL_PORT" --bind 127.0.0.1 --directory stubs/portal
        wait_for "http://127.0.0.1:$PORTAL_PORT/index.html"
        echo "portal stand-in on http://127.0.0.1:$PORTAL_PORT/"
    fi
}

# start_site NAME WEB_ROOT PORT FASTCGI_PORT: fastcgi-mono-server4 behind nginx on 127.0.0.1:PORT
start_site() {
    local name=$1 root=$2 port=$3 fastcgi=$4 run=$ROOT/.run/$1
    mkdir -p "$run/logs" "$run/tmp"
    cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/logs/error.log;
daemon off;
events { worker_connections 64; }
http {
  access_log off;
  include /etc/nginx/mime.types;
  client_max_body_size 10m;
  client_body_buffer_size 10m;
  client_body_temp_path $run/tmp/body; fastcgi_temp_path $run/tmp/fastcgi; proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi; scgi_temp_path $run/tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location = / { return 302 /realtylist.aspx; }
    # static files are served here, as IIS does (a missing one is a plain 404 that never reaches Application_Error);
    # pages, WebResource.axd/ScriptResource.axd and extensionless routes go to the application
    location ~* \.(css|js|map|gif|jpe?g|png|svg|ico|woff2?|ttf|eot)\$ { }
    location / {
      fastcgi_pass 127.0.0.1:$fastcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
    background "$name-fastcgi" env LANG=cs_CZ.UTF-8 fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:"$fastcgi"
    background "$name-nginx" nginx -p "$run" -c "$run/nginx.conf"
    wait_for "http://127.0.0.1:$port/realtylist.aspx"
}

run_tests() {
    local packages site=$ROOT/.run/testsite/root
    # the site tests get a copy of the web root with a database of their own
    rm -rf "$ROOT/.run/testsite" && mkdir -p "$site"
    cp -r "$WEB_ROOT/." "$site/" && rm -rf "$site/App_Data"
    create_database "$site/App_Data/vDataScraper.db" > /dev/null
    start_site testsite "$site" 8081 9001
    packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
    LANG=cs_CZ.UTF-8 VDS_SITE=http://127.0.0.1:8081 VDS_SITE_ROOT=$site mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/vDataScraper.Tests/bin/Debug/vDataScraper.Tests.dll -noshadow -parallel none "$@"
}

case "${1:-}" in
    test)
        build
        create_database "$WEB_ROOT/App_Data/vDataScraper.db"
        trap 'stop testsite; [ -n "${started_portal:-}" ] && stop portal' EXIT
        [ -f .run/portal.pid ] || started_portal=1
        start_portal
        run_tests "${@:2}" ;;
    start)
        build
        create_database "$WEB_ROOT/App_Data/vDataScraper.db"
        start_portal
        start_site site "$WEB_ROOT" "$SITE_PORT" "$FASTCGI_PORT"
        echo "vDataScraper: http://127.0.0.1:$SITE_PORT/realtylist.aspx (./run.sh stop stops it)" ;;
    portal) start_portal ;;
    stop) stop site; stop portal ;;
    *) echo "usage: $0 test|start|portal|stop" >&2; exit 2 ;;
esac
