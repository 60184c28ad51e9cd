#!/bin/bash
# The project's test command: builds and lays out the sites, runs the xunit tests and the browser tests,
# and closes with one "N passed, N failed" line.
cd "$(dirname "$0")/.."
bash example/layout.sh || exit 1
export MONO_IOMAP=all
dotnet test tests/Tests.csproj --no-build 2>&1 | tee /tmp/docusign-dotnet-test.log
status=${PIPESTATUS[0]}
summary=$(sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+),.*/\2 \1/p' /tmp/docusign-dotnet-test.log)
passed=${summary% *}; failed=${summary#* }
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
