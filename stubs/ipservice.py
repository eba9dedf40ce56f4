#!/usr/bin/env python3
"""Stand-in for the public-IP service that Network.GetIPAddress asks: an HTTP proxy on 127.0.0.1
that answers every GET with the caller's address as text. Reach it through the proxy setting
(http_proxy, or WebRequest.DefaultWebProxy). Usage: ipservice.py PORT (0 takes a free one); prints the port it took."""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = self.client_address[0].encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
