#!/bin/bash
# Starts the WebDAV server (Debian's apache2 + mod_dav, installed beforehand: apache2 apache2-utils)
# on 127.0.0.1:${WEBDAV_PORT:-8089}, serving a copy of data/ at /webdav/ to user reader, password reader.
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
export WEBDAV_PORT="${WEBDAV_PORT:-8089}"
export WEBDAV_RUN="${WEBDAV_RUN:-/tmp/webdav-server}"
bash "$HERE/stop.sh" >/dev/null 2>&1 || true
rm -rf "$WEBDAV_RUN"
mkdir -p "$WEBDAV_RUN/lock"
cp -r "$HERE/data" "$WEBDAV_RUN/data"
htpasswd -cb "$WEBDAV_RUN/htpasswd" reader reader 2>/dev/null
# Started as root, apache's workers run as www-data (httpd.conf), which must read and lock there.
if [ "$(id -u)" = 0 ]; then chown -R www-data:www-data "$WEBDAV_RUN"; fi
apache2 -f "$HERE/httpd.conf" -k start
for i in $(seq 50); do
	if (exec 3<>"/dev/tcp/127.0.0.1/$WEBDAV_PORT") 2>/dev/null; then
		echo "http://127.0.0.1:$WEBDAV_PORT/webdav/"
		exit 0
	fi
	sleep 0.1
done
echo "WebDAV server did not answer; see $WEBDAV_RUN/error.log" >&2
exit 1
