#!/bin/bash
# Builds, lays out and starts the e-signature service replacement and the SharePoint site.
set -e
cd "$(dirname "$0")/.."
bash example/layout.sh
export MONO_IOMAP=all
trap 'kill $(jobs -p) 2>/dev/null' EXIT
if [ -f out/service/bin/WebHost.exe ]; then mono out/service/bin/WebHost.exe "$PWD/out/service" 8401 & fi
mono out/site/bin/WebHost.exe "$PWD/out/site" 8400 &
sleep 2
echo "Site:    http://127.0.0.1:8400/Shared%20Documents/Forms/AllItems.aspx"
echo "Service: http://127.0.0.1:8401/state.xml"
wait
