#!/bin/bash
# Builds, lays out and starts the e-signature service replacement and the SharePoint site.
set -e
cd "$(dirname "$0")/.."
bash example/layout.sh
export MONO_IOMAP=all
trap 'kill $(jobs -p) 2>/dev/null' EXIT
mono out/service/bin/WebHost.exe "$PWD/out/service" 8401 &
mono out/site/bin/WebHost.exe "$PWD/out/site" 8400 &
until farm=$(curl -sf -u 'CONTOSO\owner:any' http://127.0.0.1:8400/_vti_bin/farm.xml); do sleep 1; done
list=$(echo "$farm" | sed -n 's/.*<List Id="\([^"]*\)" Title="Shared Documents".*/\1/p')
echo "Library:      http://127.0.0.1:8400/Shared%20Documents/Forms/AllItems.aspx"
echo "Turn signing on for it: http://127.0.0.1:8400/_layouts/DocuSignSharePointIntegration/DocusignConnector.aspx?listid=$list"
echo "Features:     http://127.0.0.1:8400/_layouts/ManageFeatures.aspx"
echo "Service:      http://127.0.0.1:8401/state.xml"
echo "The browser asks for a login: CONTOSO\\owner, CONTOSO\\member or CONTOSO\\reader, any password;"
echo "open a new browser window or profile to change user."
wait
