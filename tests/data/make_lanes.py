#!/usr/bin/env python3
"""Writes lanes.mp4: a 20 s, 10 fps camera view of two lanes of five dark targets on light plates.
Lane 1 (right) has its targets turn white one at a time from 3 s, two seconds apart, and all dark
again at 14 s; lane 2 (left) has targets 1 and 3 turn white at 5 s and 8 s and dark at 16 s.
Target centres: lane 2 at x = 60 + 50k, lane 1 at x = 338 + 50k, all at y = 80."""
import subprocess, sys

W, H, FPS, SECONDS = 640, 160, 10, 20
LANES = {2: (60, {0: 5, 2: 8}, 16), 1: (338, {k: 3 + 2 * k for k in range(5)}, 14)}

def frame(t):
    img = bytearray([40]) * (W * H * 3)
    def fill(x, y, v):
        img[(y * W + x) * 3:(y * W + x) * 3 + 3] = bytes([v]) * 3
    for x0, white_at, dark_at in LANES.values():
        for y in range(52, 108):
            img[(y * W + x0 - 28) * 3:(y * W + x0 + 228) * 3] = bytes([210]) * (256 * 3)
        for k in range(5):
            v = 255 if white_at.get(k, 99) <= t < dark_at else 0
            for y in range(70, 91):
                for x in range(x0 + 50 * k - 10, x0 + 50 * k + 11):
                    if (x - x0 - 50 * k) ** 2 + (y - 80) ** 2 <= 100:
                        fill(x, y, v)
    return img

out = sys.argv[1] if len(sys.argv) > 1 else "lanes.mp4"
p = subprocess.Popen(["ffmpeg", "-y", "-loglevel", "error", "-f", "rawvideo", "-pix_fmt", "rgb24", "-s", f"{W}x{H}",
                      "-r", str(FPS), "-i", "-", "-pix_fmt", "yuv420p", out], stdin=subprocess.PIPE)
for n in range(FPS * SECONDS):
    p.stdin.write(frame(n / FPS))
p.stdin.close()
sys.exit(p.wait())
