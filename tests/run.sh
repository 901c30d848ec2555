#!/bin/bash
# Builds everything and runs all tests, with the WebDAV server (apache2, installed beforehand) and
# the promo stand-in server started for them and stopped afterwards.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj
bash stubs/webdav-server/start.sh
python3 stubs/promo-server/server.py 8090 >/dev/null 2>&1 & PROMO=$!
trap 'kill $PROMO 2>/dev/null; bash stubs/webdav-server/stop.sh' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null && break; sleep 0.1; done
# The code's fixed promo address reaches the stand-in through the standard proxy setting.
export http_proxy=http://127.0.0.1:8090 no_proxy=127.0.0.1,localhost WEBDAV_URL=http://127.0.0.1:8089/webdav/
dotnet test tests/Tests.csproj --no-build "$@"
