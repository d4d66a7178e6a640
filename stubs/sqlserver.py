#!/usr/bin/python3
"""Stand-in for SQL Server: a small TDS 7.4 server that hands every statement to PostgreSQL.

It serves what Mono's System.Data.SqlClient uses for BancoDados and Evmeria: PRELOGIN (no
encryption, no MARS), LOGIN7 (the login's database, user and password open the PostgreSQL
connection, so PostgreSQL does the checking), SQL batches and RPC sp_executesql, whose @names
go to PostgreSQL as parameters. Results come back as COLMETADATA, ROW and DONE tokens.
Usage: sqlserver.py [port]  (listens on 127.0.0.1, port 1433 unless told another; PostgreSQL
is reached on PGHOST/PGPORT, 127.0.0.1:5432 by default).
"""
import datetime
import os
import re
import socketserver
import struct
import sys

import psycopg2

COLACAO = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS
INTEIROS = {21: 2, 23: 4, 20: 8}  # int2, int4, int8: OID -> bytes
DATAS = (1114, 1184)  # timestamp, timestamptz
NUMERICO = 1700
BASE_DATA = datetime.datetime(1900, 1, 1)


def texto(valor):
    return valor.encode("utf-16-le")


def b_varchar(valor):
    return bytes([len(valor)]) + texto(valor)


def us_varchar(valor):
    return struct.pack("<H", len(valor)) + texto(valor)


def done(status=0x10, linhas=0):
    return struct.pack("<BHHQ", 0xFD, status, 0xC1, linhas)


def erro(numero, classe, mensagem):
    corpo = (struct.pack("<iBB", numero, 1, classe) + us_varchar(mensagem)
             + b_varchar("EVMERIA") + b_varchar("") + struct.pack("<i", 1))
    return struct.pack("<BH", 0xAA, len(corpo)) + corpo


def envchange(tipo, novo, antigo):
    corpo = bytes([tipo]) + novo + antigo
    return struct.pack("<BH", 0xE3, len(corpo)) + corpo


def le_tipo(dados, pos):
    """Reads a parameter's TYPE_INFO and value; returns (value, next position)."""
    tipo = dados[pos]
    pos += 1
    if tipo in (0xE7, 0xEF, 0xA7, 0xAF):  # NVARCHAR, NCHAR, VARCHAR, CHAR
        maximo, = struct.unpack_from("<H", dados, pos)
        pos += 7
        codificacao = "utf-16-le" if tipo in (0xE7, 0xEF) else "cp1252"
        if maximo == 0xFFFF:  # PLP: total length, then chunks ending in a zero length
            total, = struct.unpack_from("<Q", dados, pos)
            pos += 8
            if total == 0xFFFFFFFFFFFFFFFF:
                return None, pos
            partes = []
            while True:
                tamanho, = struct.unpack_from("<I", dados, pos)
                pos += 4
                if tamanho == 0:
                    return b"".join(partes).decode(codificacao), pos
                partes.append(dados[pos:pos + tamanho])
                pos += tamanho
        tamanho, = struct.unpack_from("<H", dados, pos)
        pos += 2
        if tamanho == 0xFFFF:
            return None, pos
        return dados[pos:pos + tamanho].decode(codificacao), pos + tamanho
    raise ValueError("Tipo de parâmetro não suportado: 0x%02X" % tipo)


def le_rpc(dados):
    """sp_executesql: returns (statement, {name: value})."""
    pos, = struct.unpack_from("<I", dados, 0)  # ALL_HEADERS
    nome, = struct.unpack_from("<H", dados, pos)
    pos += 2
    if nome == 0xFFFF:
        procedimento = struct.unpack_from("<H", dados, pos)[0]
        pos += 2
    else:
        procedimento = dados[pos:pos + 2 * nome].decode("utf-16-le").lower()
        pos += 2 * nome
    if procedimento not in (10, "sp_executesql"):
        raise ValueError("Procedimento não suportado: %s" % procedimento)
    pos += 2  # OptionFlags
    valores = []
    while pos < len(dados):
        tamanho = dados[pos]
        nome = dados[pos + 1:pos + 1 + 2 * tamanho].decode("utf-16-le")
        pos += 2 + 2 * tamanho  # name and StatusFlags
        valor, pos = le_tipo(dados, pos)
        valores.append((nome.lstrip("@"), valor))
    return valores[0][1], dict(valores[2:])


def traduz(sql, parametros):
    """Turns each @name outside quotes into a psycopg2 parameter, doubling any other %."""
    def troca(m):
        if m.group(1) in parametros:
            return "%%(%s)s" % m.group(1)
        return m.group(0).replace("%", "%%")
    return re.sub(r"'(?:[^']|'')*'|%|@(\w+)", troca, sql)


def coluna(oid, valores):
    """COLMETADATA entry and value encoder for one result column."""
    cabecalho = struct.pack("<IH", 0, 0x0001)
    if oid in INTEIROS:
        n = INTEIROS[oid]
        return (cabecalho + bytes([0x26, n]),
                lambda v: bytes([n]) + int(v).to_bytes(n, "little", signed=True))
    if oid == NUMERICO:
        escala = max([0] + [-v.as_tuple().exponent for v in valores if v is not None and v.is_finite()])
        def numerico(v):
            inteiro = int(v.scaleb(escala).to_integral_value())
            return bytes([17, 0 if inteiro < 0 else 1]) + abs(inteiro).to_bytes(16, "little")
        return cabecalho + bytes([0x6C, 17, 38, escala]), numerico
    if oid in DATAS:
        def data(v):
            diferenca = v.replace(tzinfo=None) - BASE_DATA
            tiques = round((diferenca.seconds + diferenca.microseconds / 1e6) * 300)
            return struct.pack("<BiI", 8, diferenca.days, tiques)
        return cabecalho + bytes([0x6F, 8]), data
    def nvarchar(v):
        b = texto(v if isinstance(v, str) else str(v))
        return struct.pack("<H", len(b)) + b
    return cabecalho + bytes([0xE7]) + struct.pack("<H", 8000) + COLACAO, nvarchar


def resultado(cursor):
    if cursor.description is None:
        return done(0x10, max(cursor.rowcount, 0))
    linhas = cursor.fetchall()
    colunas = [coluna(d.type_code, [l[i] for l in linhas])
               for i, d in enumerate(cursor.description)]
    saida = [struct.pack("<BH", 0x81, len(colunas))]
    for (cabecalho, _), d in zip(colunas, cursor.description):
        saida.append(cabecalho + b_varchar(d.name))
    nulo = {0xE7: b"\xff\xff"}
    for linha in linhas:
        saida.append(b"\xd1")
        for (cabecalho, codifica), valor in zip(colunas, linha):
            saida.append(nulo.get(cabecalho[6], b"\x00") if valor is None else codifica(valor))
    saida.append(done(0x10, len(linhas)))
    return b"".join(saida)


class Conexao(socketserver.BaseRequestHandler):
    def le(self, n):
        dados = b""
        while len(dados) < n:
            parte = self.request.recv(n - len(dados))
            if not parte:
                raise EOFError
            dados += parte
        return dados

    def le_mensagem(self):
        mensagem = b""
        while True:
            tipo, status, tamanho = struct.unpack(">BBH", self.le(8)[:4])
            mensagem += self.le(tamanho - 8)
            if status & 0x01:
                return tipo, mensagem

    def envia(self, dados):
        partes = [dados[i:i + 4088] for i in range(0, len(dados), 4088)] or [b""]
        for n, parte in enumerate(partes):
            fim = 1 if n == len(partes) - 1 else 0
            self.request.sendall(struct.pack(">BBHHBB", 0x04, fim, len(parte) + 8, 0, n + 1 & 0xFF, 0) + parte)

    def prelogin(self):
        opcoes = [(0, bytes([16, 0, 0, 0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (4, b"\x00")]
        pos, cabecalho, corpo = 5 * len(opcoes) + 1, b"", b""
        for token, valor in opcoes:
            cabecalho += struct.pack(">BHH", token, pos + len(corpo), len(valor))
            corpo += valor
        self.envia(cabecalho + b"\xff" + corpo)

    def login(self, dados):
        def campo(n):
            pos, tamanho = struct.unpack_from("<HH", dados, 36 + 4 * n)
            return dados[pos:pos + 2 * tamanho]
        senha = bytes((((b ^ 0xA5) << 4) & 0xF0) | ((b ^ 0xA5) >> 4) for b in campo(2))
        usuario, banco = campo(1).decode("utf-16-le"), campo(8).decode("utf-16-le")
        try:
            self.pg = psycopg2.connect(host=os.environ.get("PGHOST", "127.0.0.1"),
                                       port=os.environ.get("PGPORT", "5432"), dbname=banco,
                                       user=usuario, password=senha.decode("utf-16-le"))
        except psycopg2.Error as e:
            self.envia(erro(18456, 14, "Login failed for user '%s'. %s" % (usuario, e)) + done(0x02))
            return False
        self.pg.autocommit = True
        programa = b_varchar("Microsoft SQL Server")
        ack = b"\x01" + bytes([0x74, 0, 0, 4]) + programa + bytes([16, 0, 0, 0])
        self.envia(envchange(1, b_varchar(banco), b_varchar("master"))
                   + envchange(7, bytes([5]) + COLACAO, b"\x00")
                   + struct.pack("<BH", 0xAD, len(ack)) + ack + done(0))
        return True

    def executa(self, sql, parametros):
        try:
            with self.pg.cursor() as cursor:
                if parametros:
                    cursor.execute(traduz(sql, parametros), parametros)
                else:
                    cursor.execute(sql)
                self.envia(resultado(cursor))
        except (psycopg2.Error, ValueError) as e:
            self.envia(erro(50000, 16, str(e).strip()) + done(0x02))

    def handle(self):
        try:
            tipo, dados = self.le_mensagem()
            if tipo == 0x12:
                self.prelogin()
                tipo, dados = self.le_mensagem()
            if tipo != 0x10 or not self.login(dados):
                return
            while True:
                tipo, dados = self.le_mensagem()
                if tipo == 0x01:
                    self.executa(dados[struct.unpack_from("<I", dados)[0]:].decode("utf-16-le"), {})
                elif tipo == 0x03:
                    try:
                        sql, parametros = le_rpc(dados)
                    except ValueError as e:
                        self.envia(erro(50000, 16, str(e)) + done(0x02))
                        continue
                    self.executa(sql, parametros)
                elif tipo == 0x06:
                    self.envia(done(0x20))
        except (EOFError, ConnectionError):
            pass
        finally:
            if getattr(self, "pg", None) is not None:
                self.pg.close()


class Servidor(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    porta = int(sys.argv[1]) if len(sys.argv) > 1 else 1433
    Servidor(("127.0.0.1", porta), Conexao).serve_forever()
