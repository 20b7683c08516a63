#!/usr/bin/env bash
# Builds the solution and runs all tests under Mono inside xvfb-run (Windows Forms needs a display).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build CommanderKS.slnx -v q -nologo
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
log=$(mktemp)
status=0
xvfb-run -a -s "-screen 0 1280x800x24" mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/CommanderKS.Tests.dll -parallel none -noshadow "$@" | tee "$log" || status=$?
# xunit prints "Total: N, Errors: E, Failed: F, Skipped: S"; repeat it as a plain closing line.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
rm -f "$log"
exit "$status"
