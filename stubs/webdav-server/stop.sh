#!/bin/bash
# Stops the WebDAV server that start.sh started (same WEBDAV_RUN/WEBDAV_PORT).
HERE="$(cd "$(dirname "$0")" && pwd)"
export WEBDAV_PORT="${WEBDAV_PORT:-8089}"
export WEBDAV_RUN="${WEBDAV_RUN:-/tmp/webdav-server}"
[ -f "$WEBDAV_RUN/apache2.pid" ] || exit 0
apache2 -f "$HERE/httpd.conf" -k stop
for i in $(seq 50); do
	[ -f "$WEBDAV_RUN/apache2.pid" ] || exit 0
	sleep 0.1
done
