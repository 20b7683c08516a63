#!/usr/bin/env bash
# Builds the solution and runs all tests under Mono on an Xvfb display of their own (Windows Forms needs one).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build CommanderKS.slnx -v q -nologo
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
log=$(mktemp)
xlog=$(mktemp)
# Xvfb picks a display number that is free (-displayfd) and, with no cookie file, takes local clients.
# -noreset: without it the server resets when the xdpyinfo check below disconnects, and a client
# that connects after that now and then gets "Could not open display".
Xvfb -displayfd 3 -nolisten tcp -noreset -screen 0 1280x800x24 3>"$xlog.display" >"$xlog" 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null || true; rm -f "$log" "$xlog" "$xlog.display"' EXIT
for i in $(seq 1 100); do
  [ -s "$xlog.display" ] && xdpyinfo -display ":$(cat "$xlog.display")" >/dev/null 2>&1 && break
  sleep 0.1
done
if ! [ -s "$xlog.display" ] || ! xdpyinfo -display ":$(cat "$xlog.display")" >/dev/null 2>&1; then
  echo "tests: Xvfb did not answer:" >&2; cat "$xlog" >&2; exit 1
fi
export DISPLAY=":$(cat "$xlog.display")"
unset XAUTHORITY
status=0
mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/CommanderKS.Tests.dll -parallel none -noshadow "$@" | tee "$log" || status=$?
# xunit prints "Total: N, Errors: E, Failed: F, Skipped: S"; repeat it as a plain closing line.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
exit "$status"
