#!/usr/bin/env bash
# Builds everything and runs the tests: bash scripts/test.sh [dotnet test options, e.g. --filter Name]
set -euo pipefail
STANDIN_PORT=8098
source "$(dirname "$0")/env.sh"
load_db fybj_test
start_standin /tmp/standin-test.log
trap 'pkill -f "RemoteStandIn.exe $STANDIN_PORT" || true' EXIT
dotnet build "$ROOT/src/DorvaVik/Api/DorvaVik.Api.csproj"
# Mono's test host has been seen to crash natively now and then: such a run is tried once more
dotnet test "$ROOT/tests/AppInterFace.Tests/AppInterFace.Tests.csproj" "$@" 2>&1 | tee /tmp/dotnet-test.log ||
  { grep -q "Test host process crashed" /tmp/dotnet-test.log && dotnet test "$ROOT/tests/AppInterFace.Tests/AppInterFace.Tests.csproj" "$@"; }
