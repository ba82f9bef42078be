# Stand-in for the research server that receives the game's results: listens on 127.0.0.1 at the port given,
# prints each posted form as one line of its fields and answers 200. Proxied requests (a whole URL) are taken.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        print(", ".join(k + "=" + v for k, v in parse_qsl(body, keep_blank_values=True)), flush=True)
        self.send_response(200)
        self.end_headers()

    def log_message(self, *args):
        pass


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
