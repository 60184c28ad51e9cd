#!/bin/bash
# Browser tests: Debian's chromium driven by playwright-core, against copies of out/site and
# out/service (run example/layout.sh first). Installs what is missing, then runs node's test runner.
set -e
cd "$(dirname "$0")"
[ -d ../../out/site ] || { echo "out/site is missing: run example/layout.sh first" >&2; exit 1; }
if [ ! -x /usr/bin/chromium ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq chromium >/dev/null
fi
[ -d node_modules/playwright-core ] || npm ci --no-audit --no-fund
node --test send.test.js settings.test.js
