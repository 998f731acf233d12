#!/usr/bin/env bash
# Builds everything and runs the tests: bash scripts/test.sh
set -euo pipefail
source "$(dirname "$0")/env.sh"
load_db fybj_test
start_standin /tmp/standin-test.log
trap 'pkill -f RemoteStandIn.exe || true' EXIT
dotnet build "$ROOT/src/DorvaVik/Api/DorvaVik.Api.csproj"
dotnet test "$ROOT/tests/AppInterFace.Tests/AppInterFace.Tests.csproj"
