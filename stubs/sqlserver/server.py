#!/usr/bin/env python3
"""Stand-in for SQL Server (see README): speaks the part of TDS 7.4 that Mono's SqlClient uses, on
127.0.0.1:14330, and runs each statement on one SQLite database file. Any login is accepted.
Usage: server.py DATABASE [SEED_SCRIPT]"""
import socketserver, sqlite3, struct, sys

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])


def b_varchar(s):
    return bytes([len(s)]) + s.encode("utf-16-le")


def token(kind, body):
    return struct.pack("<BH", kind, len(body)) + body


def done(status, rows=0):
    return struct.pack("<BHHQ", 0xFD, status, 0, rows)


def envchange(kind, new, old):
    return token(0xE3, bytes([kind, len(new)]) + new + bytes([len(old)]) + old)


def error(message):
    body = struct.pack("<IBB", 50000, 1, 16) + struct.pack("<H", len(message)) + message.encode("utf-16-le")
    return token(0xAA, body + b_varchar("sqlite") + b_varchar("") + struct.pack("<I", 1)) + done(0x02)


def statements(sql):
    """Splits a batch at the semicolons that end a statement."""
    statement = ""
    for part in sql.split(";"):
        statement += part
        if sqlite3.complete_statement(statement + ";"):
            if statement.strip():
                yield statement
            statement = ""
        else:
            statement += ";"
    if statement.strip(";").strip():
        yield statement


def results(cursor, more):
    out, count = b"", max(cursor.rowcount, 0)
    if cursor.description:
        rows = cursor.fetchall()
        count = len(rows)
        out = struct.pack("<BH", 0x81, len(cursor.description))
        for column in cursor.description:
            out += struct.pack("<IHBH", 0, 1, 0xE7, 8000) + COLLATION + b_varchar(column[0])
        for row in rows:
            out += b"\xD1"
            for value in row:
                data = None if value is None else str(value).encode("utf-16-le")[:8000]
                out += b"\xFF\xFF" if data is None else struct.pack("<H", len(data)) + data
    return out + done(0x10 | (0x01 if more else 0), count)


def run(db, sql, values):
    batch = list(statements(sql))
    try:
        return b"".join(results(db.execute(s, values), i < len(batch) - 1) for i, s in enumerate(batch)) or done(0)
    except sqlite3.Error as e:
        return error(str(e))


def rpc(db, data, pos):
    """sp_executesql: the statement, its declaration, then the values of its parameters."""
    pos += 6 if struct.unpack_from("<H", data, pos)[0] == 0xFFFF else 4 + 2 * struct.unpack_from("<H", data, pos)[0]
    params = []
    while pos < len(data):
        name = data[pos + 1:pos + 1 + 2 * data[pos]].decode("utf-16-le")
        pos += 2 + 2 * data[pos]
        kind = data[pos]
        if kind == 0xE7:
            length, pos = struct.unpack_from("<H", data, pos + 8)[0], pos + 10
            null = length == 0xFFFF
        elif kind == 0x63:
            length, pos = struct.unpack_from("<I", data, pos + 10)[0], pos + 14
            null = length == 0xFFFFFFFF
        else:
            return error("Parameter type 0x%02X is not supported." % kind)
        params.append((name, None if null else data[pos:pos + length].decode("utf-16-le")))
        pos += 0 if null else length
    return run(db, params[0][1], {name.lstrip("@"): value for name, value in params[2:]})


class Connection(socketserver.StreamRequestHandler):
    def handle(self):
        db = sqlite3.connect(self.server.database, isolation_level=None, timeout=10)
        descriptor = 0
        while True:
            kind, data = self.read_message()
            if kind is None:
                break
            pos = struct.unpack_from("<I", data)[0] if kind in (0x01, 0x03, 0x0E) else 0
            if kind == 0x12:
                reply = bytes([0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2])
            elif kind == 0x10:
                ack = token(0xAD, bytes([1, 0x74, 0, 0, 4]) + b_varchar("SQLite stand-in") + bytes([14, 0, 0, 0]))
                reply = ack + envchange(7, COLLATION, b"") + done(0)
            elif kind == 0x01:
                reply = run(db, data[pos:].decode("utf-16-le"), {})
            elif kind == 0x03:
                reply = rpc(db, data, pos)
            elif kind == 0x0E:
                request, current = struct.unpack_from("<H", data, pos)[0], struct.pack("<Q", descriptor)
                if request == 5:
                    db.execute("BEGIN")
                    descriptor += 1
                    reply = envchange(8, struct.pack("<Q", descriptor), b"")
                else:
                    if db.in_transaction:
                        db.execute("COMMIT" if request == 7 else "ROLLBACK")
                    reply = envchange(9 if request == 7 else 10, b"", current)
                reply += done(0)
            else:
                reply = error("Packet type 0x%02X is not supported." % kind)
            self.send(reply)
        db.close()

    def read_message(self):
        kind, data = None, b""
        while True:
            header = self.rfile.read(8)
            if len(header) < 8:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            data += self.rfile.read(length - 8)
            if status & 0x01:
                return kind, data

    def send(self, payload):
        for start in range(0, max(len(payload), 1), 4088):
            chunk = payload[start:start + 4088]
            last = start + 4088 >= len(payload)
            self.wfile.write(struct.pack(">BBHHBB", 0x04, 1 if last else 0, len(chunk) + 8, 0, 1, 0) + chunk)


if __name__ == "__main__":
    if len(sys.argv) > 2:
        with open(sys.argv[2]) as seed:
            sqlite3.connect(sys.argv[1]).executescript(seed.read())
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", 14330), Connection)
    server.database = sys.argv[1]
    server.serve_forever()
