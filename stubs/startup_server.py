#!/usr/bin/env python3
"""Stand-in for the maker's startup server, which can't be had here.

Listens on 127.0.0.1:PORT, prints the query of each startup report (build, cpu, win) and answers
with the newest build number it was started with.
Use: python3 stubs/startup_server.py PORT NEWEST_BUILD
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # Through a proxy the path is the whole URL; urlsplit takes the query from either form.
        query = parse_qs(urlsplit(self.path).query, keep_blank_values=True)
        print("report:", {k: v[0] for k, v in query.items()}, flush=True)
        body = self.server.newest.encode("ascii")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.newest = sys.argv[2]
    server.serve_forever()
