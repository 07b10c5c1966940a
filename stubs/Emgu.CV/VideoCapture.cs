// Stand-in for Emgu CV, which is not served: VideoCapture reads files through OpenCvSharp, and an
// http:// address as an MJPEG stream over HTTP, since OpenCvSharp's FFmpeg has no network
// protocols. A stream reports no frame count, so readers treat it as live.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        private readonly Cv.VideoCapture file;
        private readonly TcpClient client;
        private readonly Stream stream;

        public VideoCapture(string source)
        {
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var uri = new Uri(source);
                    client = new TcpClient(uri.Host, uri.Port) { ReceiveTimeout = 5000 };
                    stream = new BufferedStream(client.GetStream());
                    var request = Encoding.ASCII.GetBytes($"GET {uri.PathAndQuery} HTTP/1.0\r\nHost: {uri.Authority}\r\n\r\n");
                    stream.Write(request, 0, request.Length);
                    stream.Flush();
                    if (readLine()?.Contains(" 200") != true)
                        throw new IOException("No stream at " + source);
                }
                catch (Exception)
                {
                    client?.Close();
                    stream = null;
                }
            }
            else
            {
                file = new Cv.VideoCapture(source);
            }
        }

        public bool IsOpened => file != null ? file.IsOpened() : stream != null;

        public double Get(CapProp property)
        {
            return file != null ? file.Get((Cv.VideoCaptureProperties)property) : 0;
        }

        /// <summary>
        /// Leaves the Mat empty at the end of a file or when the stream fails.
        /// </summary>
        public bool Read(Mat mat)
        {
            if (file != null)
                return file.Read(mat.CvMat);
            try
            {
                var jpeg = readPart();
                if (jpeg == null)
                    return false;
                // Decoded by GDI+: once Windows Forms has loaded it, OpenCV's own JPEG decoder
                // returns empty images.
                using (var bitmap = new Bitmap(new MemoryStream(jpeg)))
                {
                    mat.CvMat.Dispose();
                    mat.CvMat = bitmap.ToImage<Bgr, byte>().CvMat;
                }
                return !mat.IsEmpty;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the headers of the next multipart part, then its Content-Length bytes.
        /// </summary>
        private byte[] readPart()
        {
            int length = -1;
            string line;
            while ((line = readLine()) != null)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
                else if (line == "" && length >= 0)
                    break;
            }
            if (line == null)
                return null;
            var data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(data, read, length - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return data;
        }

        private string readLine()
        {
            var sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                    return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return null;
        }

        public void Dispose()
        {
            file?.Dispose();
            stream?.Dispose();
            client?.Close();
        }
    }
}
