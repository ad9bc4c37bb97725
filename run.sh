#!/usr/bin/env bash
# vDataScraper: ./run.sh test     builds every part, creates the site's database when missing and runs the tests
#              ./run.sh portal   starts the stand-in real-estate portal (stubs/portal) in the background
#              ./run.sh stop     stops what run.sh started
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
WEB_ROOT=$ROOT/003_WebPresentation/src/WebPresentation
SCHEMA=$ROOT/001_Alvorio/Database/schema.sql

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

# the stand-in real-estate portal (stubs/portal) on the port that the ServerSetting seeds of schema.sql name
PORTAL_PORT=${PORTAL_PORT:-8090}
start_portal() {
    if ! curl -s -o /dev/null "http://127.0.0.1:$PORTAL_PORT/index.html"; then
        mkdir -p .run
        nohup python3 -m http.server "$PORTAL_PORT" --bind 127.0.0.1 --directory stubs/portal > .run/portal.log 2>&1 &
        echo $! > .run/portal.pid
        for _ in $(seq 50); do curl -s -o /dev/null "http://127.0.0.1:$PORTAL_PORT/index.html" && break; sleep 0.1; done
        echo "portal stand-in on http://127.0.0.1:$PORTAL_PORT/"
    fi
}

stop() {
    if [ -f ".run/$1.pid" ]; then kill "$(cat ".run/$1.pid")" 2>/dev/null || true; rm -f ".run/$1.pid"; fi
}

run_tests() {
    local packages
    packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
    LANG=cs_CZ.UTF-8 mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/vDataScraper.Tests/bin/Debug/vDataScraper.Tests.dll -noshadow -parallel none
}

case "${1:-}" in
    test)
        build
        create_database "$WEB_ROOT/App_Data/vDataScraper.db"
        [ -f .run/portal.pid ] || trap 'stop portal' EXIT
        start_portal
        run_tests ;;
    portal) start_portal ;;
    stop) stop portal ;;
    *) echo "usage: $0 test|portal|stop" >&2; exit 2 ;;
esac
