#!/usr/bin/env bash
# vDataScraper: ./run.sh test   builds every part and runs the tests
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD

build() {
    dotnet build tests/vDataScraper.Tests/vDataScraper.Tests.csproj -nologo -v q -clp:NoSummary
}

run_tests() {
    local packages
    packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
    mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/vDataScraper.Tests/bin/Debug/vDataScraper.Tests.dll -parallel none
}

case "${1:-}" in
    test) build; run_tests ;;
    *) echo "usage: $0 test" >&2; exit 2 ;;
esac
