// Stand-in for Emgu CV, which is not served: VideoCapture reads files through OpenCvSharp, and an
// http:// address as an MJPEG stream over HTTP, since OpenCvSharp's FFmpeg has no network
// protocols. A stream reports no frame count, so readers treat it as live.
using System;
using System.IO;
using System.Net;
using System.Text;
using Emgu.CV.CvEnum;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        private readonly Cv.VideoCapture file;
        private readonly WebResponse response;
        private readonly Stream stream;

        public VideoCapture(string source)
        {
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var request = WebRequest.Create(source);
                    request.Timeout = 5000;
                    response = request.GetResponse();
                    stream = response.GetResponseStream();
                    stream.ReadTimeout = 5000;
                }
                catch (WebException)
                {
                    response = null;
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
                var decoded = Cv.Cv2.ImDecode(jpeg, Cv.ImreadModes.Color);
                mat.CvMat.Dispose();
                mat.CvMat = decoded;
                return !decoded.Empty();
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
            response?.Close();
        }
    }
}
