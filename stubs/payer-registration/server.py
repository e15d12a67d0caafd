# Stand-in for the payer-registration microservice that ApiService calls as
# MicroserviceSettings.Microservices["PayerRegistration"]: a form login answering {"token": ...} and
# GET {MetricsEndpoint}/payers/DTSS and {MetricsEndpoint}/agents/DTSS answering {"data": [...]}, the
# records read from payers.json and agents.json beside this file on every request.
# Login: POST to any path ending in /login with form fields username and password.
# The list routes require "Authorization: Bearer <token>" from a login (unless PAYER_REG_OPEN=1) and
# the header PAYER_REG_HEADER_NAME: PAYER_REG_HEADER_VALUE when both are set (empty name = no check).
import json
import os
import secrets
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
USERNAME = os.environ.get("PAYER_REG_USER", "mis")
PASSWORD = os.environ.get("PAYER_REG_PASSWORD", "mis")
REQUIRE_LOGIN = os.environ.get("PAYER_REG_OPEN", "0") != "1"
HEADER_NAME = os.environ.get("PAYER_REG_HEADER_NAME", "X-Api-Key")
HEADER_VALUE = os.environ.get("PAYER_REG_HEADER_VALUE", "mis-dev-key")
LISTS = {"payers/DTSS": "payers.json", "agents/DTSS": "agents.json"}
tokens = set()


class Handler(BaseHTTPRequestHandler):
    def send_json(self, status, body):
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        if not urlsplit(self.path).path.endswith("/login"):
            return self.send_json(404, {"message": "not found"})
        length = int(self.headers.get("Content-Length") or 0)
        form = parse_qs(self.rfile.read(length).decode("utf-8"))
        if form.get("username", [""])[0] != USERNAME or form.get("password", [""])[0] != PASSWORD:
            return self.send_json(401, {"message": "invalid username or password"})
        token = secrets.token_urlsafe(32)
        tokens.add(token)
        self.send_json(200, {"token": token})

    def do_GET(self):
        path = urlsplit(self.path).path.rstrip("/")
        name = next((f for suffix, f in LISTS.items() if path.endswith("/" + suffix)), None)
        if name is None:
            return self.send_json(404, {"message": "not found"})
        if HEADER_NAME and HEADER_VALUE and self.headers.get(HEADER_NAME) != HEADER_VALUE:
            return self.send_json(403, {"message": f"missing or wrong {HEADER_NAME} header"})
        if REQUIRE_LOGIN:
            auth = self.headers.get("Authorization", "")
            if not auth.startswith("Bearer ") or auth[len("Bearer "):] not in tokens:
                return self.send_json(401, {"message": "missing or unknown bearer token"})
        with open(os.path.join(HERE, name), encoding="utf-8") as f:
            self.send_json(200, {"data": json.load(f)})


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 5088
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
