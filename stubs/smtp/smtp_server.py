"""Stand-in for the EmailConfiguration SMTP host: an SMTP server with TLS from the start of the
connection (the way EmailService connects) that accepts any login and every message, and prints
each one, decoded, to stdout (read reset links and two-factor codes there).

usage: smtp_server.py HOST PORT CERTFILE KEYFILE CRLFILE CRLPORT

The certificate authority's revocation list (CRLFILE) is served over HTTP on HOST:CRLPORT, where the
certificate says it is, since the client checks revocation.
"""
import email
import http.server
import os
import email.policy
import signal
import ssl
import sys
import threading
import warnings

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult


class PrintingHandler:
    async def handle_DATA(self, server, session, envelope):
        message = email.message_from_bytes(envelope.content, policy=email.policy.default)
        print("---------- MESSAGE FOLLOWS ----------")
        print(f"From: {envelope.mail_from}")
        print(f"To: {', '.join(envelope.rcpt_tos)}")
        print(f"Subject: {message['subject']}")
        print()
        for part in message.walk():
            if part.get_content_maintype() == "text":
                print(part.get_content().replace("\r\n", "\n"))
        print("------------ END MESSAGE ------------", flush=True)
        return "250 Message accepted for delivery"


def accept_any_login(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True)


def serve_crl(host, port, crlfile):
    class CrlHandler(http.server.BaseHTTPRequestHandler):
        def do_GET(self):
            if self.path != "/" + os.path.basename(crlfile):
                self.send_error(404)
                return
            with open(crlfile, "rb") as f:
                body = f.read()
            self.send_response(200)
            self.send_header("Content-Type", "application/pkix-crl")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)

        def log_message(self, *args):
            pass

    server = http.server.ThreadingHTTPServer((host, port), CrlHandler)
    threading.Thread(target=server.serve_forever, daemon=True).start()


def main():
    # aiosmtpd warns about its own deprecated attribute on every login.
    warnings.filterwarnings("ignore", message="Session.login_data")
    host, port, certfile, keyfile = sys.argv[1], int(sys.argv[2]), sys.argv[3], sys.argv[4]
    serve_crl(host, int(sys.argv[6]), sys.argv[5])
    context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
    context.load_cert_chain(certfile, keyfile)
    controller = Controller(PrintingHandler(), hostname=host, port=port, ssl_context=context,
                            authenticator=accept_any_login, auth_require_tls=False)
    controller.start()
    print(f"SMTP (TLS) listening on {host}:{port}", flush=True)
    stop = threading.Event()
    signal.signal(signal.SIGTERM, lambda *_: stop.set())
    signal.signal(signal.SIGINT, lambda *_: stop.set())
    stop.wait()
    controller.stop()


if __name__ == "__main__":
    main()
