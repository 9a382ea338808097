#!/usr/bin/env python3
"""Plain stand-in for the outside sign-in service: no code of this project issues tokens.

python3 stubs/signin.py USERID [SECONDS] prints an HS256 JWT with the claim UserId, valid for
SECONDS (default 3600), signed with the Jwt:Key that src/appsettings.json holds for the program.
"""
import base64, hashlib, hmac, json, os, sys, time

def b64(data):
    return base64.urlsafe_b64encode(data).rstrip(b"=").decode()

settings = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "appsettings.json")
key = json.load(open(settings))["Jwt"]["Key"].encode()
payload = {"UserId": sys.argv[1], "exp": int(time.time()) + int(sys.argv[2] if len(sys.argv) > 2 else 3600)}
signing_input = b64(json.dumps({"alg": "HS256", "typ": "JWT"}).encode()) + "." + b64(json.dumps(payload).encode())
print(signing_input + "." + b64(hmac.new(key, signing_input.encode(), hashlib.sha256).digest()))
