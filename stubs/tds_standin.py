#!/usr/bin/env python3
"""Stand-in for the SQL Server that ObdaRioService reads its SMTP settings from (ConnectionString).

Not SQL Server: a small TDS 7.4 server (Python 3, standard library only) that speaks just enough of
the protocol for a SqlClient connection without encryption (Encrypt=false): PRELOGIN, LOGIN7 (any
login is accepted) and SQL batches of the form `select <columns|*> from <table>`, answered from the
tables of a JSON data file ({"table": {"columns": [...], "rows": [[...], ...]}}), every column
NVARCHAR. Any other statement, an unknown table or an unknown column gets a TDS ERROR token.
"""
import argparse
import json
import re
import socketserver
import struct
import sys

PRELOGIN, LOGIN7, SQL_BATCH, REPLY = 0x12, 0x10, 0x01, 0x04
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS
SELECT = re.compile(r"^\s*select\s+(.+?)\s+from\s+\[?(\w+)\]?\s*;?\s*$", re.IGNORECASE | re.DOTALL)


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def done(status=0x0000, command=0x00, rows=0):
    return b"\xFD" + struct.pack("<HHQ", status, command, rows)


def error(number, message, line=1):
    body = struct.pack("<iBB", number, 1, 16) + us_varchar(message) + b_varchar("tds_standin") + b_varchar("") + struct.pack("<i", line)
    return b"\xAA" + struct.pack("<H", len(body)) + body + done(status=0x0002)


def prelogin_reply():
    options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])),  # VERSION 15.0.2000.0
               (0x01, bytes([0x02])),                     # ENCRYPTION: not supported
               (0x02, bytes([0x00])),                     # INSTOPT
               (0x03, struct.pack(">I", 0)),               # THREADID
               (0x04, bytes([0x00]))]                     # MARS off
    offset = len(options) * 5 + 1
    head, data = b"", b""
    for token, value in options:
        head += struct.pack(">BHH", token, offset + len(data), len(value))
        data += value
    return head + b"\xFF" + data


def login_reply(database):
    env = b"\x01" + b_varchar(database) + b_varchar("master")
    ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("tds_standin") + bytes([15, 0, 0x07, 0xD0])
    return (b"\xE3" + struct.pack("<H", len(env)) + env
            + b"\xAD" + struct.pack("<H", len(ack)) + ack
            + done())


def login_database(message):
    """Reads the database name out of a LOGIN7 message (offset/length pairs after the fixed part)."""
    try:
        offset, length = struct.unpack_from("<HH", message, 36 + 4 * 8)
        return message[offset:offset + 2 * length].decode("utf-16-le") or "master"
    except struct.error:
        return "master"


def batch_text(message):
    """Skips the ALL_HEADERS block, which starts with its own length, and decodes the SQL text."""
    return message[struct.unpack_from("<I", message)[0]:].decode("utf-16-le", "replace")


def select_reply(tables, sql):
    match = SELECT.match(sql)
    if not match:
        return error(102, "tds_standin serves only 'select <columns> from <table>': " + sql.strip())
    wanted, name = match.group(1), match.group(2)
    table = next((t for key, t in tables.items() if key.lower() == name.lower()), None)
    if table is None:
        return error(208, "Invalid object name '%s'." % name)
    columns = [c.lower() for c in table["columns"]]
    names = table["columns"] if wanted.strip() == "*" else [c.strip().strip("[]") for c in wanted.split(",")]
    for column in names:
        if column.lower() not in columns:
            return error(207, "Invalid column name '%s'." % column)
    indexes = [columns.index(c.lower()) for c in names]
    reply = b"\x81" + struct.pack("<H", len(names))
    for column in names:
        reply += struct.pack("<IH", 0, 0x0009) + b"\xE7" + struct.pack("<H", 8000) + COLLATION + b_varchar(column)
    for row in table["rows"]:
        reply += b"\xD1"
        for index in indexes:
            value = row[index]
            if value is None:
                reply += b"\xFF\xFF"
            else:
                data = str(value).encode("utf-16-le")
                reply += struct.pack("<H", len(data)) + data
    return reply + done(status=0x0010, command=0xC1, rows=len(table["rows"]))


class Handler(socketserver.BaseRequestHandler):
    tables = {}

    def read_message(self):
        message, kind = b"", None
        while True:
            header = self.read(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            body = self.read(length - 8)
            if body is None:
                return None, None
            message += body
            if status & 0x01:
                return kind, message

    def read(self, count):
        data = b""
        while len(data) < count:
            chunk = self.request.recv(count - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        for number, chunk in enumerate(chunks, 1):
            status = 0x01 if number == len(chunks) else 0x00
            self.request.sendall(struct.pack(">BBHHBB", REPLY, status, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def handle(self):
        while True:
            kind, message = self.read_message()
            if kind is None:
                return
            if kind == PRELOGIN:
                self.send(prelogin_reply())
            elif kind == LOGIN7:
                self.send(login_reply(login_database(message)))
            elif kind == SQL_BATCH:
                sql = batch_text(message)
                sys.stderr.write("tds_standin: %s\n" % sql.strip())
                self.send(select_reply(self.tables, sql))
            else:
                self.send(error(40000, "tds_standin does not serve TDS message type 0x%02X" % kind))


def main():
    parser = argparse.ArgumentParser(description="Stand-in for SQL Server: serves select statements from a JSON data file over TDS.")
    parser.add_argument("--host", default="localhost")
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--data", default=__file__.rsplit("/", 1)[0] + "/tds_tables.json")
    args = parser.parse_args()
    with open(args.data, encoding="utf-8") as f:
        Handler.tables = json.load(f)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer((args.host, args.port), Handler)
    print("tds_standin listening on %s:%d" % (args.host, args.port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
