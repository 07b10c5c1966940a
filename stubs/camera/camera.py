#!/usr/bin/env python3
"""Camera stand-in: serves a video file, looped in real time, as an MJPEG stream over HTTP, the way
an IP camera does, to any number of clients at once.

    python3 stubs/camera/camera.py VIDEO [PORT]     (http://127.0.0.1:PORT/cam.mjpg, PORT 8091)

Debian's ffmpeg does the decoding and JPEG encoding; this only hands each frame on to every client."""
import socketserver, subprocess, sys, threading

video = sys.argv[1]
port = int(sys.argv[2]) if len(sys.argv) > 2 else 8091
clients, lock = [], threading.Lock()


def pump():
    ffmpeg = subprocess.Popen(["ffmpeg", "-loglevel", "error", "-re", "-stream_loop", "-1", "-i", video,
                               "-f", "mpjpeg", "-boundary_tag", "frame", "-"], stdout=subprocess.PIPE)
    while True:
        chunk = ffmpeg.stdout.read1(65536)
        if not chunk:
            break
        with lock:
            for c in clients[:]:
                try:
                    c.sendall(chunk)
                except OSError:
                    clients.remove(c)


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        self.request.recv(4096)
        self.request.sendall(b"HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace;boundary=frame\r\n\r\n")
        with lock:
            clients.append(self.request)
        threading.Event().wait()


class Server(socketserver.ThreadingMixIn, socketserver.TCPServer):
    daemon_threads = True
    allow_reuse_address = True


threading.Thread(target=pump, daemon=True).start()
Server(("127.0.0.1", port), Handler).serve_forever()
