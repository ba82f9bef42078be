# Stand-in for the research server that receives the game's results: listens on 127.0.0.1 at the port given,
# as the game's proxy (https_proxy). It takes the game's tunnel to the research host and opens TLS there with a
# certificate of its own for that host, made once and printed at start: the game trusts it through SSL_CERT_FILE.
# It prints each posted form as one line of its fields and answers 200.
import os
import ssl
import subprocess
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl

HOST = "survey.example"
folder = os.path.join(tempfile.gettempdir(), "research-server")
certificate = os.path.join(folder, "certificate.pem")
key = os.path.join(folder, "key.pem")
if not os.path.exists(certificate):
    os.makedirs(folder, exist_ok=True)
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "365", "-subj", "/CN=" + HOST,
                    "-addext", "subjectAltName=DNS:" + HOST, "-keyout", key, "-out", certificate], check=True, capture_output=True)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(certificate, key)


class Handler(BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200, "Connection established")
        self.end_headers()
        # The next request comes through TLS on the same connection.
        self.request = context.wrap_socket(self.request, server_side=True)
        self.setup()
        self.close_connection = False

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        print(", ".join(k + "=" + v for k, v in parse_qsl(body, keep_blank_values=True)), flush=True)
        self.send_response(200)
        self.end_headers()

    def log_message(self, *args):
        pass


print("certificate: " + certificate, flush=True)
HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
