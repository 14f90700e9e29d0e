#!/usr/bin/env python3
"""Stand-in for SQL Server, for the tests and the example only: SQL Server can't be had on these machines.

A small TDS 7.4 server on 127.0.0.1 that hands each statement on to SQLite, with the few T-SQL translations
that the project's own SQL and NHibernate's need. It serves login, SQL batches, sp_executesql RPCs,
transactions, errors and attention; every answer comes from SQLite.

    python3 stubs/sqlserver.py PORT DBFILE [SCHEMA.sql]

With SCHEMA.sql, DBFILE is made anew and the schema is run through the same translation first.
"""
import datetime
import os
import re
import socketserver
import sqlite3
import struct
import sys

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
EPOCH = datetime.datetime(1900, 1, 1)


class SqlInt(int):
    """A value read from an int-declared column: it goes back to the client as int."""


def to_int(raw):
    try:
        return SqlInt(raw)
    except ValueError:
        return raw.decode("utf-8")


def to_datetime(raw):
    try:
        return datetime.datetime.fromisoformat(raw.decode("utf-8"))
    except ValueError:
        return raw.decode("utf-8")


for name in ("INT", "INTEGER"):
    sqlite3.register_converter(name, to_int)
sqlite3.register_converter("DATETIME", to_datetime)
sqlite3.register_adapter(datetime.datetime, lambda d: d.isoformat(" "))

LITERAL = r"('(?:[^']|'')*')"
RULES = [
    (re.compile(r"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", re.I), "integer"),
    (re.compile(r"\bgetdate\s*\(\s*\)", re.I), "datetime('now','localtime')"),
    (re.compile(r"@@identity|\bscope_identity\s*\(\s*\)", re.I), "last_insert_rowid()"),
    (re.compile(LITERAL + r"\s*\+"), r"\1 ||"),
    (re.compile(r"\+\s*" + LITERAL), r"|| \1"),
    (re.compile(r"^(\s*)delete\s+(?!from\b)", re.I), r"\1delete from "),
    (re.compile(r"\bN'", re.I), "'"),
]


def translate(statement):
    for pattern, replacement in RULES:
        statement = pattern.sub(replacement, statement)
    return statement


def split(sql):
    """The statements of a batch, each ending at its own ';'."""
    statements, current = [], ""
    for part in sql.split(";"):
        current += part + ";"
        if sqlite3.complete_statement(current):
            if current.strip(" ;\t\r\n"):
                statements.append(current)
            current = ""
    if current.strip(" ;\t\r\n"):
        statements.append(current)
    return statements


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xe3" + struct.pack("<H", len(body)) + body


def done(token, status, curcmd=0, count=0):
    return bytes([token]) + struct.pack("<HHQ", status, curcmd, count)


def error(message, number=50000):
    body = struct.pack("<iBB", number, 1, 16) + us_varchar(message) + b_varchar("STANDIN") + b_varchar("")
    body += struct.pack("<i", 1)
    return b"\xaa" + struct.pack("<H", len(body)) + body


def column_kind(values):
    values = [v for v in values if v is not None]
    if values and all(isinstance(v, SqlInt) for v in values):
        return "int"
    if values and all(isinstance(v, int) for v in values):
        return "bigint"
    if values and all(isinstance(v, datetime.datetime) for v in values):
        return "datetime"
    return "max" if any(len(str(v).encode("utf-16-le")) > 8000 for v in values) else "nvarchar"


TYPE_INFO = {"int": b"\x26\x04", "bigint": b"\x26\x08", "datetime": b"\x6f\x08",
             "nvarchar": b"\xe7\x40\x1f" + COLLATION, "max": b"\xe7\xff\xff" + COLLATION}


def encode_value(kind, value):
    if kind in ("int", "bigint", "datetime") and value is None:
        return b"\x00"
    if kind == "int":
        return b"\x04" + struct.pack("<i", value)
    if kind == "bigint":
        return b"\x08" + struct.pack("<q", value)
    if kind == "datetime":
        delta = value - EPOCH
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return b"\x08" + struct.pack("<iI", delta.days, ticks)
    if value is None:
        return b"\xff\xff" if kind == "nvarchar" else b"\xff" * 8
    data = str(value).encode("utf-16-le")
    if kind == "nvarchar":
        return struct.pack("<H", len(data)) + data
    chunk = struct.pack("<I", len(data)) + data if data else b""
    return struct.pack("<Q", len(data)) + chunk + struct.pack("<I", 0)


def result_set(description, rows):
    kinds = [column_kind([row[i] for row in rows]) for i in range(len(description))]
    out = b"\x81" + struct.pack("<H", len(description))
    for column, kind in zip(description, kinds):
        out += struct.pack("<IH", 0, 0x0001) + TYPE_INFO[kind] + b_varchar(column[0])
    for row in rows:
        out += b"\xd1" + b"".join(encode_value(kind, value) for kind, value in zip(kinds, row))
    return out


def read_value(data, pos):
    """One typed parameter value of an RPC: (value, next position)."""
    kind = data[pos]
    pos += 1
    if kind in (0x26, 0x6F):  # INTN, DATETIMN
        size = data[pos + 1]
        raw = data[pos + 2:pos + 2 + size]
        pos += 2 + size
        if size == 0:
            return None, pos
        if kind == 0x26:
            return int.from_bytes(raw, "little", signed=True), pos
        days, ticks = struct.unpack("<iI", raw)
        return EPOCH + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3)), pos
    if kind == 0xE7:  # NVARCHAR
        maxlen = struct.unpack_from("<H", data, pos)[0]
        pos += 7
        if maxlen == 0xFFFF:
            total = struct.unpack_from("<Q", data, pos)[0]
            pos += 8
            if total == 0xFFFFFFFFFFFFFFFF:
                return None, pos
            raw = b""
            while True:
                size = struct.unpack_from("<I", data, pos)[0]
                pos += 4
                if size == 0:
                    break
                raw += data[pos:pos + size]
                pos += size
        else:
            size = struct.unpack_from("<H", data, pos)[0]
            pos += 2
            if size == 0xFFFF:
                return None, pos
            raw = data[pos:pos + size]
            pos += size
        return raw.decode("utf-16-le"), pos
    raise ValueError("parameter type 0x%02X is not served" % kind)


class Connection(socketserver.BaseRequestHandler):
    def setup(self):
        self.db = sqlite3.connect(self.server.db_file, timeout=30, isolation_level=None,
                                  detect_types=sqlite3.PARSE_DECLTYPES, check_same_thread=False)
        self.packet_size = 4096
        self.transaction = 0

    def finish(self):
        self.db.close()

    def receive(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read_message(self):
        data, first_status = b"", None
        while True:
            kind, status, length = struct.unpack(">BBH", self.receive(4))
            self.receive(4)
            data += self.receive(length - 8)
            first_status = status if first_status is None else first_status
            if status & 0x01:
                return kind, first_status, data

    def send(self, payload):
        step = self.packet_size - 8
        chunks = [payload[i:i + step] for i in range(0, len(payload), step)] or [b""]
        for number, chunk in enumerate(chunks):
            last = number == len(chunks) - 1
            header = struct.pack(">BBHHBB", 0x04, 0x01 if last else 0x00, len(chunk) + 8, 0, (number + 1) % 256, 0)
            self.request.sendall(header + chunk)

    def handle(self):
        try:
            while True:
                kind, status, data = self.read_message()
                if status & 0x08 and self.db.in_transaction:
                    self.db.execute("ROLLBACK")
                handler = {0x12: self.prelogin, 0x10: self.login, 0x01: self.batch, 0x03: self.rpc,
                           0x0E: self.transaction_request, 0x06: self.attention}.get(kind)
                self.send(handler(data) if handler else error("request type %d is not served" % kind)
                          + done(0xFD, 0x02))
        except (EOFError, ConnectionError):
            pass

    def prelogin(self, data):
        options = [(0x00, bytes([14, 0, 0, 0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x04, b"\x00")]
        head, body, offset = b"", b"", len(options) * 5 + 1
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        return head + b"\xff" + body

    def login(self, data):
        self.packet_size = struct.unpack_from("<I", data, 8)[0] or 4096
        out = envchange(1, b_varchar("BRATALOR"), b_varchar("master"))
        out += envchange(7, bytes([5]) + COLLATION, b"\x00")
        body = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Stand-in SQL Server") + bytes([14, 0, 0, 0])
        out += b"\xad" + struct.pack("<H", len(body)) + body
        out += envchange(4, b_varchar(str(self.packet_size)), b_varchar("4096"))
        return out + done(0xFD, 0x00)

    def execute(self, sql, params, token):
        """Runs each statement of sql; returns (tokens, failed). Each statement ends with its own done token."""
        out = b""
        for statement in split(sql):
            try:
                cursor = self.db.execute(translate(statement), params)
                if cursor.description:
                    rows = cursor.fetchall()
                    out += result_set(cursor.description, rows) + done(token, 0x11, 0xC1, len(rows))
                elif cursor.rowcount >= 0:
                    out += done(token, 0x11, 0xC3, cursor.rowcount)
                else:
                    out += done(token, 0x01)
            except (sqlite3.Error, ValueError) as e:
                number = 208 if "no such table" in str(e) else 50000
                return out + error(str(e), number), True
        return out, False

    def batch(self, data):
        sql = data[struct.unpack_from("<I", data, 0)[0]:].decode("utf-16-le")
        out, failed = self.execute(sql, {}, 0xFD)
        return out + done(0xFD, 0x02 if failed else 0x00)

    def rpc(self, data):
        pos, out = struct.unpack_from("<I", data, 0)[0], b""
        while pos < len(data):
            name_length = struct.unpack_from("<H", data, pos)[0]
            pos += 2 + (2 if name_length == 0xFFFF else 2 * name_length) + 2
            params = []
            while pos < len(data) and data[pos] not in (0xFF, 0xFE, 0x80):
                name = data[pos + 1:pos + 1 + 2 * data[pos]].decode("utf-16-le")
                value, pos = read_value(data, pos + 2 + 2 * data[pos])
                params.append((name, value))
            pos += 1
            values = {name.lstrip("@"): value for name, value in params[2:]}
            result, failed = self.execute(params[0][1] if params else "", values, 0xFF)
            out += result + b"\x79" + struct.pack("<i", 0)
            out += done(0xFE, (0x02 if failed else 0x00) | (0x01 if pos < len(data) else 0x00))
        return out

    def transaction_request(self, data):
        request = struct.unpack_from("<H", data, struct.unpack_from("<I", data, 0)[0])[0]
        if request == 5:
            self.db.execute("BEGIN")
            self.transaction += 1
        descriptor = bytes([8]) + struct.pack("<Q", self.transaction)
        if request == 5:
            out = envchange(8, descriptor, b"\x00")
        elif request in (7, 8):
            if self.db.in_transaction:
                self.db.execute("COMMIT" if request == 7 else "ROLLBACK")
            out = envchange(9 if request == 7 else 10, b"\x00", descriptor)
        else:
            out = error("transaction request %d is not served" % request)
        return out + done(0xFD, 0x00)

    def attention(self, data):
        return done(0xFD, 0x20)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main(port, db_file, schema=None):
    if schema:
        if os.path.exists(db_file):
            os.remove(db_file)
        db = sqlite3.connect(db_file)
        for statement in split(open(schema, encoding="utf-8-sig").read()):
            db.execute(translate(statement))
        db.commit()
        db.close()
    server = Server(("127.0.0.1", int(port)), Connection)
    server.db_file = db_file
    print("stand-in SQL Server on 127.0.0.1:%s, data in %s" % (port, db_file), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main(*sys.argv[1:])
