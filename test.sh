#!/usr/bin/env bash
# Builds the library, the example and the tests, then runs the tests under Xvfb with xunit's
# console runner on Mono; fails when a test fails.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q example/Example.csproj
dotnet build -nologo -v q tests/CyteTor.Tests.csproj
runner=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
out=$(mktemp)
status=0
MONO_IOMAP=all timeout 600 xvfb-run -a mono "$runner" tests/bin/Debug/net48/CyteTor.Tests.dll -parallel none 2>&1 | tee "$out" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
  { read -r total errors failed skipped; echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; }
rm -f "$out"
exit $status
