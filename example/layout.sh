#!/bin/bash
# Builds the solution and lays out the two runnable folders: out/site (the SharePoint site)
# and out/service (the e-signature service replacement).
set -e
cd "$(dirname "$0")/.."
dotnet build DocuSign.sln -nologo -v q -clp:NoSummary
rm -rf out
S=out/site; V=out/service; L=$S/_layouts/DocuSignSharePointIntegration
mkdir -p $S/bin $L $S/FEATURES $S/App_Data $V/bin $V/App_Data
for p in src/DocuSignSharePointIntegration src/DocuSignFeatureReceiver stubs/WebHost; do
  cp $p/bin/Debug/net48/*.dll $p/bin/Debug/net48/*.exe $S/bin/ 2>/dev/null || true
done
cp src/*/Layouts/DocuSignSharePointIntegration/*.aspx src/*/Layouts/DocuSignSharePointIntegration/*.js $L/ 2>/dev/null || true
cp -r src/DocuSignSharePointIntegration/Features/ScriptsFeature $S/FEATURES/
cp example/site/web.config $S/; cp example/farm.xml $S/App_Data/
if [ -d stubs/SignatureService/bin ]; then
  cp stubs/SignatureService/bin/Debug/net48/*.dll stubs/WebHost/bin/Debug/net48/WebHost.exe $V/bin/
  cp stubs/SignatureService/web.config $V/; cp -r stubs/SignatureService/api $V/
  cp example/service-data.xml $V/App_Data/
fi
