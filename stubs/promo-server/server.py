#!/usr/bin/env python3
# Stand-in for the maker's promo server: serves the promo list and images from data/ on 127.0.0.1.
# Start: python3 stubs/promo-server/server.py 8090 &   (then PROMO_PID=$!)   Stop: kill $PROMO_PID
# The game's fixed address http://promo.example/ reaches it through http_proxy=http://127.0.0.1:8090,
# so it takes absolute-URI request lines (proxy form) as well as plain paths.
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = urlsplit(self.path).path
        name = None
        if path == "/get_promo_list/":
            name, kind = "list.json", "application/json; charset=utf-8"
        elif path.startswith("/img/") and "/" not in path[5:]:
            name, kind = os.path.join("img", path[5:] + ".png"), "image/png"
        file = name and os.path.join(DATA, name)
        if not file or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8090
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
