# Stand-in for the ad server: answers getAdDetails.php?game=NAME from its table ads.txt beside it.
# It is reached as an HTTP proxy, so the full URL arrives on the request line.
# Usage: python3 stubs/adserver.py PORT
import os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qsl

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "ads.txt")) as table:
    ADS = {fields[0]: fields[1:] for fields in map(str.split, table) if fields}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        ids = ADS.get(dict(parse_qsl(url.query)).get("game"))
        if not url.path.endswith("/getAdDetails.php") or ids is None:
            return self.send_error(404)
        body = ("SERVER_" + "_COL_".join(ids)).encode()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print("serving on", sys.argv[1], flush=True)
server.serve_forever()
