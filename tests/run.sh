#!/usr/bin/env bash
# Builds the whole solution, then runs the xunit tests under Mono (and Xvfb, for the WinForms tests).
# Ends with the line "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build FENRATRA.slnx -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
# The programs keep their user settings (the Designer's recent projects, panel layouts, macro folder)
# under ApplicationData and LocalApplicationData, which Mono takes from XDG_CONFIG_HOME and
# XDG_DATA_HOME: the run keeps them in a folder of its own, removed when it ends.
settings=$(mktemp -d)
trap 'rm -rf "$settings"' EXIT
mkdir -p "$settings/config" "$settings/data"
export XDG_CONFIG_HOME="$settings/config" XDG_DATA_HOME="$settings/data"
# Mono's libgdiplus can abort the whole runner natively now and then (a double free in its font
# code, outside the project); only then, with no summary printed, the run is made once more.
for attempt in 1 2; do
  set +e
  xvfb-run -a mono "$runner" bin/FENRATRA.Tests.dll -noshadow -parallel none "$@" | tee "$out"
  code=${PIPESTATUS[0]}
  set -e
  summary=$(grep -E "Total: [0-9]+" "$out" | tail -1 || true)
  [ -z "$summary" ] && grep -q "Native Crash Reporting" "$out" || break
  echo "The test runner crashed natively (attempt $attempt)."
done
field() { echo "$summary" | grep -oE "$1: [0-9]+" | grep -oE "[0-9]+" || echo 0; }
total=$(field Total); failed=$(field Failed); errors=$(field Errors); skipped=$(field Skipped)
[ -n "$summary" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $code
