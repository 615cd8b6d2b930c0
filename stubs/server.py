#!/usr/bin/env python3
"""Stand-in for the game server. Every POST body is a text header ended by a 0 byte, then the
game; the server keeps them as N.txt and N.sav in the folder given (default: received) and
answers OK. Address: the first argument, else the "server" setting in App.config.
Usage: python3 stubs/server.py [url [folder]]"""
import http.server, os, sys, urllib.parse, xml.etree.ElementTree as ET

cfg = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'App.config')
url = sys.argv[1] if len(sys.argv) > 1 else ET.parse(cfg).find(".//add[@key='server']").get('value')
out = sys.argv[2] if len(sys.argv) > 2 else 'received'
os.makedirs(out, exist_ok=True)


class Handler(http.server.BaseHTTPRequestHandler):
    n = 0

    def do_POST(self):
        head, _, game = self.rfile.read(int(self.headers['Content-Length'])).partition(b'\0')
        Handler.n += 1
        for ext, data in (('.txt', head), ('.sav', game)):
            with open(os.path.join(out, '%d%s' % (Handler.n, ext)), 'wb') as f:
                f.write(data)
        self.send_response(200)
        self.end_headers()
        self.wfile.write(b'OK')


u = urllib.parse.urlsplit(url)
http.server.HTTPServer((u.hostname, u.port), Handler).serve_forever()
