#!/usr/bin/env python3
"""Plain stand-in for the outside translation service, which can't be reached here.

POST {"text": ..., "target": "ar"} answers {"translatedText": ...}: it does not translate; it
hands the text back marked with the target language, e.g. "[ar] Hello", so that callers of
CommonLogic.TranslateText can run. Usage: python3 stubs/translate.py PORT (listens on 127.0.0.1).
"""
import json, sys
from http.server import BaseHTTPRequestHandler, HTTPServer

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        reply = json.dumps({"translatedText": "[%s] %s" % (body.get("target", "ar"), body.get("text") or "")}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 5100), Handler).serve_forever()
