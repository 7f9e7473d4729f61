# Stand-in for the program's three servers (update check, setup download, internet check) on 127.0.0.1.
# Usage: python3 stubs/server.py LATEST_VERSION SETUP_FILE [PORT]
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

LATEST, SETUP_FILE = sys.argv[1], sys.argv[2]
PORT = int(sys.argv[3]) if len(sys.argv) > 3 else 8080


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path == "/v1/support-app.txt":
            current = parse_qs(url.query).get("current", [""])[0]
            body = b"OK" if current == LATEST else LATEST.encode()
        elif url.path == "/check-internet":
            body = b"OK"
        elif url.path == "/SupportSetup.exe":
            with open(SETUP_FILE, "rb") as setup:
                body = setup.read()
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
