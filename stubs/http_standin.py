#!/usr/bin/env python3
"""Stand-in for the outside HTTP services of ObdaRioService, for runs and tests on this machine.

Not the real services: one small server (Python 3, standard library only) that answers the calls
the service makes, each service under its own path prefix:

  /mailer/ObdaRio/MailRuleLog          mailer back end (POST JSON: id, surveyresponsecompleteddatetime)
  /sms/SendSMS                         HTTP SMS gateway (GET with API_Key, MobileNos of 10 to 15 digits, Message, ...)
  /telegram/bot<token>/sendMessage     Telegram Bot API (POST, chat_id and text in the query)
  /whatsapp/v1/...                     WhatsApp Business API server (users/login, contacts, media, messages)
  /tatatele/media, /tatatele/messages  Tatatele WhatsApp API
  /sender/WhatsAppData                 sender API (WhatsAppData.Table[0]: UserName, Passwords, EndsPoint, NameSpaces)

Every accepted request is appended to the record file as one JSON line {"service": ..., ...}.
"""
import argparse
import base64
import email.parser
import email.policy
import json
import re
import sys
import threading
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

BOT_TOKEN = re.compile(r"^\d+:[A-Za-z0-9_-]+$")
WHATSAPP_NUMBER = re.compile(r"^\+\d{10,15}$")
SMS_NUMBER = re.compile(r"^\d{10,15}$")


class StandIn:
    def __init__(self, args):
        self.args = args
        self.lock = threading.Lock()
        self.tokens = set()
        self.media = {}

    def record(self, service, **entry):
        with self.lock:
            with open(self.args.record, "a", encoding="utf-8") as f:
                f.write(json.dumps(dict(service=service, **entry)) + "\n")

    def new_media(self, data, media_type):
        media_id = uuid.uuid4().hex
        with self.lock:
            self.media[media_id] = (media_type, data)
        return media_id

    def template_message(self, body):
        """Checks a template message; returns (error, message)."""
        try:
            message = json.loads(body)
        except ValueError:
            return "body is not JSON", None
        template = message.get("template") or {}
        if not message.get("to") or not template.get("name"):
            return "to and template.name are required", None
        for component in template.get("components", []):
            for parameter in component.get("parameters", []):
                media = parameter.get(parameter.get("type"))
                if isinstance(media, dict) and media.get("id") not in self.media:
                    return "unknown media id %r" % media.get("id"), None
        return None, message


class Handler(BaseHTTPRequestHandler):
    standin = None

    def log_message(self, fmt, *args):
        sys.stderr.write("http_standin: " + (fmt % args) + "\n")

    def reply(self, status, payload):
        body = payload.encode("utf-8") if isinstance(payload, str) else json.dumps(payload).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json" if not isinstance(payload, str) else "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def body(self):
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length else b""

    def bearer(self):
        auth = self.headers.get("Authorization", "")
        return auth[7:] if auth.startswith("Bearer ") else None

    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        args = self.standin.args
        if url.path == "/sms/SendSMS":
            if query.get("API_Key") != args.sms_key:
                return self.reply(401, "invalid API_Key")
            if not query.get("MobileNos") or not query.get("Message"):
                return self.reply(400, "MobileNos and Message are required")
            if not SMS_NUMBER.match(query["MobileNos"]):
                return self.reply(400, "invalid MobileNos")
            self.standin.record("sms", **query)
            return self.reply(200, "Message '%s' accepted for %s" % (query["Message"], query["MobileNos"]))
        if url.path == "/sender/WhatsAppData":
            endpoint = "http://%s:%d/whatsapp" % (args.host, self.server.server_address[1])
            return self.reply(200, {"WhatsAppData": {"Table": [{"UserName": args.wa_user, "Passwords": args.wa_password,
                                                                "EndsPoint": endpoint, "NameSpaces": args.wa_namespace}]}})
        return self.reply(404, {"error": "no such path"})

    def do_POST(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        body = self.body()
        if url.path == "/mailer/ObdaRio/MailRuleLog":
            return self.mail_rule_log(body)
        telegram = re.match(r"^/telegram/bot([^/]*)/sendMessage$", url.path)
        if telegram:
            return self.telegram(telegram.group(1), query)
        if url.path.startswith("/whatsapp/"):
            return self.whatsapp(url.path[len("/whatsapp"):].rstrip("/"), body)
        if url.path.startswith("/tatatele/"):
            return self.tatatele(url.path[len("/tatatele"):].rstrip("/"), body)
        return self.reply(404, {"error": "no such path"})

    def mail_rule_log(self, body):
        try:
            data = json.loads(body)
        except ValueError:
            return self.reply(400, {"error": "body is not JSON"})
        if not isinstance(data, dict) or not data.get("id") or not data.get("surveyresponsecompleteddatetime"):
            return self.reply(400, {"error": "id and surveyresponsecompleteddatetime are required"})
        self.standin.record("mailer", id=data["id"], surveyresponsecompleteddatetime=data["surveyresponsecompleteddatetime"])
        return self.reply(200, {"status": "ok"})

    def telegram(self, token, query):
        if not BOT_TOKEN.match(token):
            return self.reply(401, {"ok": False, "error_code": 401, "description": "Unauthorized"})
        if not query.get("chat_id") or not query.get("text"):
            return self.reply(400, {"ok": False, "error_code": 400, "description": "Bad Request: chat_id and text are required"})
        self.standin.record("telegram", token=token, chat_id=query["chat_id"], text=query["text"])
        return self.reply(200, {"ok": True, "result": {"message_id": uuid.uuid4().int % 100000,
                                                       "chat": {"id": query["chat_id"]}, "text": query["text"]}})

    def whatsapp(self, path, body):
        args = self.standin.args
        if path == "/v1/users/login":
            expected = base64.b64encode(("%s:%s" % (args.wa_user, args.wa_password)).encode()).decode()
            if self.headers.get("Authorization") != "Basic " + expected:
                return self.reply(401, {"errors": [{"code": 1005, "title": "Access denied"}]})
            token = uuid.uuid4().hex
            self.standin.tokens.add(token)
            return self.reply(200, {"users": [{"token": token, "expires_after": "2099-01-01 00:00:00+00:00"}]})
        if self.bearer() not in self.standin.tokens:
            return self.reply(401, {"errors": [{"code": 1005, "title": "Access denied"}]})
        if path == "/v1/contacts":
            try:
                numbers = json.loads(body)["contacts"]
            except (ValueError, KeyError, TypeError):
                return self.reply(400, {"errors": [{"title": "contacts are required"}]})
            return self.reply(200, {"contacts": [
                {"input": n, "status": "valid" if WHATSAPP_NUMBER.match(n) else "invalid", "wa_id": n.lstrip("+")}
                for n in numbers]})
        if path == "/v1/media":
            if not body:
                return self.reply(400, {"errors": [{"title": "media is empty"}]})
            return self.reply(201, {"media": [{"id": self.standin.new_media(body, self.headers.get("Content-Type"))}]})
        if path == "/v1/messages":
            error, message = self.standin.template_message(body)
            if error:
                return self.reply(400, {"errors": [{"title": error}]})
            self.standin.record("whatsapp", message=message)
            return self.reply(201, {"messages": [{"id": uuid.uuid4().hex}]})
        return self.reply(404, {"error": "no such path"})

    def tatatele(self, path, body):
        if self.bearer() != self.standin.args.tatatele_token:
            return self.reply(401, {"error": "invalid token"})
        if path == "/media":
            content_type = self.headers.get("Content-Type", "")
            if not content_type.startswith("multipart/form-data"):
                return self.reply(400, {"error": "multipart/form-data expected"})
            form = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
                b"Content-Type: " + content_type.encode() + b"\r\n\r\n" + body)
            files = [part for part in form.iter_parts() if part.get_param("name", header="content-disposition") == "file"]
            if not files or not files[0].get_payload(decode=True):
                return self.reply(400, {"error": "file is required"})
            media_id = self.standin.new_media(files[0].get_payload(decode=True), files[0].get_content_type())
            self.standin.record("tatatele-media", id=media_id, filename=files[0].get_filename())
            return self.reply(200, {"id": media_id})
        if path == "/messages":
            error, message = self.standin.template_message(body)
            if error:
                return self.reply(400, {"error": error})
            self.standin.record("tatatele", message=message)
            return self.reply(200, {"messages": [{"id": uuid.uuid4().hex}]})
        return self.reply(404, {"error": "no such path"})


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the outside HTTP services of ObdaRioService.")
    parser.add_argument("--host", default="localhost")
    parser.add_argument("--port", type=int, default=8090)
    parser.add_argument("--record", default="http_standin.jsonl", help="file that gets one JSON line per accepted request")
    parser.add_argument("--sms-key", default="obdario-sms-key")
    parser.add_argument("--wa-user", default="obdario")
    parser.add_argument("--wa-password", default="obdario")
    parser.add_argument("--wa-namespace", default="obdario_namespace")
    parser.add_argument("--tatatele-token", default="obdario-tatatele-token")
    args = parser.parse_args()
    Handler.standin = StandIn(args)
    server = ThreadingHTTPServer((args.host, args.port), Handler)
    print("http_standin listening on %s:%d" % (args.host, args.port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
