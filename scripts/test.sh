#!/usr/bin/env bash
# Builds everything and runs the tests: bash scripts/test.sh [dotnet test options, e.g. --filter Name]
set -euo pipefail
STANDIN_PORT=8098
source "$(dirname "$0")/env.sh"
load_db fybj_test
start_standin /tmp/standin-test.log
trap 'pkill -f "RemoteStandIn.exe $STANDIN_PORT" || true' EXIT
dotnet build "$ROOT/src/DorvaVik/Api/DorvaVik.Api.csproj"
dotnet test "$ROOT/tests/AppInterFace.Tests/AppInterFace.Tests.csproj" "$@"
