using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GALRAZO.Output;

namespace GALRAZO.Tests
{
    public class OutputTests
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void TcpClientGetsALinePerHitAndNothingForAReset()
        {
            var port = FreePort();
            var output = new TcpOutput(port);
            var connected = new ManualResetEvent(false);
            output.Log += (s, e) => connected.Set();
            output.Start();
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    Assert.True(connected.WaitOne(5000));
                    var time = new DateTime(2026, 1, 2, 14, 3, 7);
                    output.Send(new EventArgsHit { Lane = 3, TargetNumber = 0, Time = time, Hits = "00000" });
                    output.Send(new EventArgsHit { Lane = 3, TargetNumber = 5, Time = time, Hits = "00001" });
                    var reader = new StreamReader(client.GetStream());
                    Assert.Equal("14:03:07 3 5", reader.ReadLine());
                }
            }
            finally
            {
                output.Stop();
            }
        }
    }
}
