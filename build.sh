#!/usr/bin/env bash
# Builds every project of Evrania.sln, then runs every xunit test assembly under tests/ with
# xunit.console under Mono (under Xvfb when there is no display). Its last line is "N passed, N failed"; it exits non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Evrania.sln -nologo -v q -clp:ErrorsOnly || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# WinForms tests need an X display: without one, run them under Xvfb.
x=""
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then x="xvfb-run -a"; fi
passed=0 failed=0 status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  # A test assembly that hangs prints its threads' stacks (SIGQUIT) and is stopped after 5 minutes.
  out=$($x timeout -s QUIT -k 10 300 mono "$runner" "$dll" -parallel none 2>&1); rc=$?
  if [ "$rc" -eq 0 ]; then echo "$out" | grep -vE '^\s*$' | tail -n 3; else echo "$out"; fi
  line=$(echo "$out" | grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' | tail -n 1)
  if [ -z "$line" ]; then echo "no summary from $dll"; status=1; failed=$((failed + 1)); continue; fi
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + t - e - f - s)); failed=$((failed + e + f))
  [ "$rc" -eq 0 ] || status=1
done
[ "$failed" -eq 0 ] || status=1
echo "$passed passed, $failed failed"
exit $status
