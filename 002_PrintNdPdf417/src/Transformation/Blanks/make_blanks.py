#!/usr/bin/env python3
"""Writes the placeholder page blanks: white A4 portrait, 2480x3508 px, 1 bit, 300 dpi stored (pHYs).
They stand in for the printed form pages; one per page code that the 1151020_5.21 template uses."""
import struct, zlib, pathlib

CODES = ["03323014", "03323021", "03323038", "03323045", "03323052", "03323069", "03323076",
         "03323083", "03323090", "03323106", "03323113", "03323120", "03323137", "03323144"]
WIDTH, HEIGHT, DPM = 2480, 3508, 11811  # 300 dpi = 11811 pixels per metre


def chunk(kind, data):
    return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))


def blank():
    row = b"\x00" + b"\xff" * ((WIDTH + 7) // 8)  # filter 0, all bits set: white in grey 1-bit
    return (b"\x89PNG\r\n\x1a\n"
            + chunk(b"IHDR", struct.pack(">IIBBBBB", WIDTH, HEIGHT, 1, 0, 0, 0, 0))
            + chunk(b"pHYs", struct.pack(">IIB", DPM, DPM, 1))
            + chunk(b"IDAT", zlib.compress(row * HEIGHT, 9))
            + chunk(b"IEND", b""))


if __name__ == "__main__":
    here = pathlib.Path(__file__).parent
    for code in CODES:
        (here / f"{code}.png").write_bytes(blank())
