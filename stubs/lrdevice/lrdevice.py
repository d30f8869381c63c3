#!/usr/bin/python3
"""Stand-in for the LR device's network side (its QNX FTP server and telnet shell).

AlbeNex.LR.FileTransfer (FtpHelper over FluentFTP, TelnetConnection/TelnetHelper) and LRFirmwareInstall
talk to the LR over FTP (port 21) and telnet (port 23). This program serves a folder of this machine
as the LR's file system ("/" of the device) on both:

* FTP (python3-pyftpdlib): user root, password "<root-password>" (the login FtpHelper's callers send
  second; the first, ftp/anonymous, is what a Linux-based LR takes and is refused here like on QNX).
* telnet: login prompt, user root with TelnetHelper's password, "# " prompt; every command line is
  echoed, then run on the served folder: uname -a (answers the device's QNX version given by --qnx),
  ls -aL, rm -R, du -sk, cp -R, sync, mkdir -p, sed, chmod (run with the system tools, device paths
  mapped into the served folder and back in the output); shutdown ends the session.

Usage: lrdevice.py --root DIR [--host 127.0.0.1] [--ftp-port 21] [--telnet-port 23] [--qnx 7.0.0]
Prints "ready" once both servers listen.
"""
import argparse
import logging
import os
import shlex
import socketserver
import subprocess
import sys
import threading

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

FTP_USER, FTP_PASSWORD = "root", "<root-password>"
TELNET_USER, TELNET_PASSWORD = "root", "PASSWORD_PLACEHOLDER"
IAC, DONT, DO, WONT, WILL, SB, SE = 255, 254, 253, 252, 251, 250, 240
ECHO, SGA = 1, 3
COMMANDS = {"ls", "rm", "du", "cp", "sync", "mkdir", "sed", "chmod"}


class Shell(socketserver.StreamRequestHandler):
    """One telnet session: login, then command lines until shutdown or disconnect."""

    def setup(self):
        super().setup()
        self.pending = bytearray()

    def send(self, text):
        self.wfile.write(text.encode("latin-1"))
        self.wfile.flush()

    def read_line(self):
        """Next input line without telnet commands and line end; None when the client left."""
        while True:
            for end in (b"\r\n", b"\r\0", b"\n", b"\r"):
                i = self.pending.find(end)
                if i >= 0:
                    line = bytes(self.pending[:i])
                    del self.pending[:i + len(end)]
                    return line.decode("latin-1")
            data = self.request.recv(4096)
            if not data:
                return None
            self.pending += strip_telnet(data)

    def handle(self):
        cfg = self.server.cfg
        self.wfile.write(bytes([IAC, WILL, ECHO, IAC, WILL, SGA]))
        banner = "QNX 4.25 (localhost)" if cfg.qnx.startswith("4.25") else "QNX Neutrino (localhost) (ttyp0)"
        self.send("\r\n" + banner + "\r\n\r\n")
        while True:
            self.send("login: ")
            user = self.read_line()
            if user is None:
                return
            self.send(user + "\r\nPassword: ")
            password = self.read_line()
            if password is None:
                return
            if user == TELNET_USER and password == TELNET_PASSWORD:
                break
            self.send("\r\nLogin incorrect\r\n")
        self.send("\r\n# ")
        while True:
            line = self.read_line()
            if line is None:
                return
            # The echo goes out before the command runs, as a shell in echo mode does.
            self.send(line + "\r\n")
            if line.strip() == "shutdown":
                self.send("Shutting down\r\n")
                return
            out = run(line, cfg)
            if out:
                self.send(out.replace("\r\n", "\n").replace("\n", "\r\n"))
                if not out.endswith("\n"):
                    self.send("\r\n")
            self.send("# ")


def strip_telnet(data):
    """Removes IAC sequences (option answers, subnegotiation) from client bytes."""
    out = bytearray()
    i = 0
    while i < len(data):
        b = data[i]
        if b != IAC:
            out.append(b)
            i += 1
        elif i + 1 < len(data) and data[i + 1] == IAC:
            out.append(IAC)
            i += 2
        elif i + 1 < len(data) and data[i + 1] in (DO, DONT, WILL, WONT):
            i += 3
        elif i + 1 < len(data) and data[i + 1] == SB:
            j = data.find(bytes([IAC, SE]), i)
            i = len(data) if j < 0 else j + 2
        else:
            i += 2
    return bytes(out)


def run(line, cfg):
    """Runs one command line on the served folder and returns its output (device paths)."""
    try:
        args = shlex.split(line)
    except ValueError as e:
        return "sh: " + str(e)
    if not args:
        return ""
    name = args[0]
    if name == "uname":
        if cfg.qnx.startswith("4.25"):
            return "QNX 1 G 425 PCI 32"
        return "QNX localhost %s 2017/02/14-16:01:13EST x86pc x86_64" % cfg.qnx
    if name not in COMMANDS:
        return "sh: %s: cannot execute - No such file or directory" % name
    mapped = [name] + [cfg.root + a if a.startswith("/") else a for a in args[1:]]
    proc = subprocess.run(mapped, cwd=cfg.root, stdout=subprocess.PIPE, stderr=subprocess.STDOUT)
    return proc.stdout.decode("latin-1").replace(cfg.root + "/", "/").replace(cfg.root, "/")


def main():
    p = argparse.ArgumentParser(description="LR device stand-in (FTP + telnet over a local folder)")
    p.add_argument("--root", required=True, help="folder served as the device's file system")
    p.add_argument("--host", default="127.0.0.1")
    p.add_argument("--ftp-port", type=int, default=21)
    p.add_argument("--telnet-port", type=int, default=23)
    p.add_argument("--qnx", default="7.0.0", help="QNX release uname reports (4.25, 6.5.0, 6.6.0, 7.0.0)")
    cfg = p.parse_args()
    cfg.root = os.path.realpath(cfg.root)

    logging.basicConfig(level=logging.WARNING)
    authorizer = DummyAuthorizer()
    authorizer.add_user(FTP_USER, FTP_PASSWORD, cfg.root, perm="elradfmwMT")
    handler = type("LRFtpHandler", (FTPHandler,), {})
    handler.authorizer = authorizer
    handler.auth_failed_timeout = 0
    handler.banner = "LR FTP server ready."
    ftp = FTPServer((cfg.host, cfg.ftp_port), handler)

    socketserver.ThreadingTCPServer.allow_reuse_address = True
    telnet = socketserver.ThreadingTCPServer((cfg.host, cfg.telnet_port), Shell)
    telnet.daemon_threads = True
    telnet.cfg = cfg
    threading.Thread(target=telnet.serve_forever, daemon=True).start()

    print("ready", flush=True)
    try:
        ftp.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        telnet.shutdown()
        ftp.close_all()
    return 0


if __name__ == "__main__":
    sys.exit(main())
