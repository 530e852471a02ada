#!/usr/bin/env python3
"""Stand-in for the bulletin board's stats endpoint, which cannot be had here.

Serves 127.0.0.1 (port 8642, or the first argument) and answers the widget's POST of nick,
passhash and optional favids as the board would, computing every count from forum.json beside
this file, read anew on each request: users, threads, posts, private messages, closed or not.
"""
import json
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "forum.json")
ENCODING = "iso-8859-1"


def answer(form):
    try:
        with open(DATA, encoding="utf-8") as f:
            data = json.load(f)
    except (OSError, ValueError):
        return "db error"
    if data.get("closed"):
        return "<!DOCTYPE html>\n<html><body>The board is closed.</body></html>"
    nick = form.get("nick", [""])[0]
    user = next((u for u in data["users"] if u["nick"] == nick), None)
    if user is None:
        return "unknown username"
    if user["password_md5"] != form.get("passhash", [""])[0]:
        return "wrong password"
    if user["banned"]:
        return "access denied"

    last = user["last_visit"]
    forum_of = {t["id"]: t["forum"] for t in data["threads"]}
    new_threads = [t["forum"] for t in data["threads"] if t["started"] > last]
    new_posts = [forum_of[p["thread"]] for p in data["posts"] if p["time"] > last]
    pms = sum(1 for m in data["pms"] if m["to"] == nick and not m["read"])
    values = [("timestampLast", last), ("timestampNow", int(time.time())), ("pms", pms),
              ("threads", len(new_threads)), ("posts", len(new_posts))]
    if "favids" in form:
        favs = {int(i) for i in form["favids"][0].split(",") if i}
        values += [("favthreads", sum(1 for f in new_threads if f in favs)),
                   ("favposts", sum(1 for f in new_posts if f in favs))]
    body = "".join("<%s>%s</%s>" % (name, value, name) for name, value in values)
    return '<?xml version="1.0" ?>\n<livebb>' + body + "</livebb>"


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = parse_qs(self.rfile.read(length).decode(ENCODING), keep_blank_values=True, encoding=ENCODING)
        body = answer(form).encode(ENCODING)
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=" + ENCODING)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8642
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
