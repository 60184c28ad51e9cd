#!/bin/bash
# The project's test command: builds and lays out the sites, runs the xunit tests, then the browser
# tests, and closes with one "N passed, N failed" line.
cd "$(dirname "$0")/.."
bash example/layout.sh || exit 1
export MONO_IOMAP=all
dotnet test tests/Tests.csproj --no-build 2>&1 | tee /tmp/docusign-test.log
status=${PIPESTATUS[0]}
bash tests/browser/run.sh 2>&1 | tee -a /tmp/docusign-test.log
[ ${PIPESTATUS[0]} -eq 0 ] || status=1
passed=$(sed -nE 's/.*Failed: +[0-9]+, Passed: +([0-9]+),.*/\1/p; s/^# pass ([0-9]+)$/\1/p' /tmp/docusign-test.log | awk '{s+=$1} END {print s+0}')
failed=$(sed -nE 's/.*Failed: +([0-9]+), Passed:.*/\1/p; s/^# fail ([0-9]+)$/\1/p' /tmp/docusign-test.log | awk '{s+=$1} END {print s+0}')
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
