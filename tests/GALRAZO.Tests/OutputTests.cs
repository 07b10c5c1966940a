/*
 * Tests the TCP and serial hit outputs. Each test sends a hit, a reset (target 0) and sometimes a
 * second hit, then reads what the other end received. Hits become lines "HH:mm:ss lane target",
 * and resets send nothing. FreePort is shared with the replay tests.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GALRAZO.Output;

namespace GALRAZO.Tests
{
    public class OutputTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick a free port; the port is read and then released
        /// for the test to use.
        /// </summary>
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
            // The test takes any Log event after the client connects as the sign that the output
            // has accepted it.
            output.Log += (s, e) => connected.Set();
            output.Start();
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    Assert.True(connected.WaitOne(5000));
                    var time = new DateTime(2026, 1, 2, 14, 3, 7);
                    // A reset: target 0 with no hits must write nothing, so the first line read
                    // has to be the hit that follows.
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

        [Fact]
        public void SerialOutputWritesALinePerHitToAPseudoTerminal()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // socat joins two pseudo-terminals linked in the temp folder: the output writes to
            // port, and the test reads from other.
            var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/port pty,raw,echo=0,link={dir}/other");
            try
            {
                // Waits up to 50 × 100 ms = 5 s for socat to create the links.
                for (int i = 0; i < 50 && !File.Exists($"{dir}/other"); i++)
                    Thread.Sleep(100);
                var output = new SerialOutput($"{dir}/port", 9600, Parity.None, 8, StopBits.One);
                var log = new List<string>();
                output.Log += (s, e) => log.Add(e.Data);
                output.Start();
                var time = new DateTime(2026, 1, 2, 14, 3, 7);
                output.Send(new EventArgsHit { Lane = 3, TargetNumber = 2, Time = time, Hits = "01000" });
                output.Send(new EventArgsHit { Lane = 3, TargetNumber = 0, Time = time, Hits = "01000" });
                // Three seconds later, so this line reads 14:03:10.
                output.Send(new EventArgsHit { Lane = 4, TargetNumber = 5, Time = time.AddSeconds(3), Hits = "00001" });
                // Stopping before reading still works, because the pseudo-terminal holds the
                // written bytes until the other side reads them.
                output.Stop();

                using (var other = new StreamReader(new FileStream($"{dir}/other", FileMode.Open, FileAccess.Read)))
                {
                    // ReadLine blocks, so it runs on its own thread; the 10 s wait makes a missing
                    // line fail the test instead of hanging it.
                    var lines = Task.Factory.StartNew(() => new[] { other.ReadLine(), other.ReadLine() }, TaskCreationOptions.LongRunning);
                    Assert.True(lines.Wait(10000));
                    Assert.Equal(new[] { "14:03:07 3 2", "14:03:10 4 5" }, lines.Result);
                }
                // Only the connect and disconnect are logged, nothing for each line sent.
                Assert.Equal(new[] { "Serial connected", "Serial disconnected" }, log);
            }
            finally
            {
                socat.Kill();
            }
        }
    }
}
