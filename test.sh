#!/usr/bin/env bash
# Builds the solution and runs every test project: net48 tests under Mono with xunit's console runner
# (inside Xvfb, for the WinForms parts), generation-11 tests with `dotnet test`.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build LR.sln -v:q -nologo -clp:ErrorsOnly || exit 1
# Mono's file dialogs keep their last folder here; one since deleted (an earlier run's clone) stops them on a message box.
rm -f "$HOME/.mono/mwf_config"
XUNIT="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; status=0
for proj in $(dotnet sln LR.sln list | grep -E "^tests/.*\.csproj$"); do
  name=$(basename "$proj" .csproj)
  if grep -q '<TargetFramework>net48<' "$proj"; then
    dll="$(dirname "$proj")/bin/Debug/net48/$name.dll"
    [ -f "$dll" ] || continue
    out=$(xvfb-run -a mono "$XUNIT" "$dll" -parallel none 2>&1); rc=$?
    echo "$out"
    line=$(echo "$out" | grep -E "Total: [0-9]+" | tail -1)
    t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
    f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
    if [ -z "$line" ]; then failed=$((failed+1)); status=1; continue; fi
    passed=$((passed+t-e-f-s)); failed=$((failed+f+e))
  else
    out=$(dotnet test "$proj" --no-build -v:q --nologo 2>&1); rc=$?
    echo "$out"
    p=$(echo "$out" | grep -oE "Passed: +[0-9]+" | grep -oE "[0-9]+" | paste -sd+ | bc); f=$(echo "$out" | grep -oE "Failed: +[0-9]+" | grep -oE "[0-9]+" | paste -sd+ | bc)
    passed=$((passed+${p:-0})); failed=$((failed+${f:-0}))
  fi
  [ $rc -ne 0 ] && status=1
done
echo "$passed passed, $failed failed"
[ $failed -eq 0 ] || status=1
exit $status
