#!/usr/bin/env python3
"""Stand-in for a router that reconnects its WAN, answering the requests of both models in
RouterModels.xml on 127.0.0.1. Every request carries the login as HTTP Basic: a wrong one gets 401.
GET /wanN/disconnect and /wanN/connect (N 1 or 2) need the user and the password;
POST /reconnect, the model without a user name, needs the password only. Anything else is 404.
Usage: router.py PORT USER PASSWORD (PORT 0 takes a free one); prints the port it took."""
import base64, re, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

USER, PASSWORD = sys.argv[2], sys.argv[3]


class Handler(BaseHTTPRequestHandler):
    def answer(self, method):
        auth = self.headers.get("Authorization", "")
        user, _, password = base64.b64decode(auth[6:]).decode().partition(":") if auth.startswith("Basic ") else ("", "", None)
        wan = re.fullmatch(r"/wan([12])/(disconnect|connect)", self.path)
        if method == "GET" and wan:
            if (user, password) != (USER, PASSWORD):
                return self.send_error(401)
        elif method == "POST" and self.path == "/reconnect":
            self.rfile.read(int(self.headers.get("Content-Length", 0)))
            if password != PASSWORD:
                return self.send_error(401)
        else:
            return self.send_error(404)
        body = b"OK"
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        self.answer("GET")

    def do_POST(self):
        self.answer("POST")


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
