#!/usr/bin/env bash
# vDataScraper: ./run.sh test   builds every part, creates the site's database when missing and runs the tests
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

run_tests() {
    local packages
    packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
    mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/vDataScraper.Tests/bin/Debug/vDataScraper.Tests.dll -noshadow -parallel none
}

case "${1:-}" in
    test) build; create_database "$WEB_ROOT/App_Data/vDataScraper.db"; run_tests ;;
    *) echo "usage: $0 test" >&2; exit 2 ;;
esac
