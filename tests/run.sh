#!/usr/bin/env bash
# Builds library, stubs, example and tests, then runs the tests under Xvfb.
# MariaDB must run with the databases of setup.sql and demo.sql (see README).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -c Release
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/Allador.Windows.Forms.Db.Tests/bin/Release/net48
status=0
xvfb-run -a mono "$runner" Allador.Windows.Forms.Db.Tests.dll | tee /tmp/allador-tests.log || status=$?
# the summary as "N passed, N failed"
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' /tmp/allador-tests.log |
	while read -r total errors failed; do echo "$((total - failed)) passed, $((failed + errors)) failed"; done
exit "$status"
