/*
 * Starts an external results process once for the test class through the xUnit class fixture and
 * copies its standard output, line by line, into a blocking queue that tests read with a timeout.
 * The constructor launches the process and then polls its TCP port until a connection opens, and
 * Dispose kills the process. The tests drive a live shooting controller and a web service output,
 * then search the captured lines for what each one sent. Next removes lines from the queue in
 * order, so lines it skips on the way to a match are lost to later calls.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GALRAZO.Output;

namespace GALRAZO.Tests
{
    /// <summary>
    /// Runs the results service stand-in on devices.example:5050 (see README) and collects what it
    /// prints.
    /// </summary>
    public class ResultsService : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Filled on the process's output event thread and drained only by Next, so it can hold
        /// lines that no test has read yet.
        /// </summary>
        public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

        public ResultsService()
        {
            // The DLL path is resolved against the working directory of the test run, five levels
            // up, and shell execution has to be off for output redirection to work.
            process = Process.Start(new ProcessStartInfo("dotnet", Path.GetFullPath("../../../../../stubs/Results/bin/Debug/net10.0/Results.dll")) { UseShellExecute = false, RedirectStandardOutput = true });
            // A null Data marks the end of the output stream, so it is skipped rather than queued.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) Lines.Add(e.Data); };
            process.BeginOutputReadLine();
            // Up to 100 tries, 100 ms apart, give about ten seconds. If the port never opens, the
            // constructor still returns and later Next calls simply time out.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // The connection is disposed at once because it only proves that the listener
                    // is up.
                    using (new System.Net.Sockets.TcpClient("devices.example", 5050))
                        return;
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// The next printed line that contains text, or null after the timeout.
        /// </summary>
        public string Next(string text, int milliseconds)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            // The wait left is recomputed on each pass, so the whole call stays within the
            // deadline. After the deadline, Math.Max clamps it to 0, and TryTake then returns only
            // a line that is already queued.
            while (Lines.TryTake(out var line, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
                if (line.Contains(text))
                    return line;
            return null;
        }

        public void Dispose()
        {
            // Kills the process without waiting for it to exit.
            process.Kill();
        }
    }

    public class ResultsServiceTests : IClassFixture<ResultsService>
    {
        readonly ResultsService service;

        public ResultsServiceTests(ResultsService service)
        {
            this.service = service;
        }

        [Fact]
        public void ALiveShootingHitIsSentOnlyWhileActiveAndResetsAreNot()
        {
            var controller = new LiveShootingController();
            controller.SetDeviceID("live1");
            var start = DateTime.Today.AddHours(9);
            try
            {
                // Sent before SetActive(true). If it reached the service, it would be the first
                // match at the next Next call, and the Lane 7 check would fail.
                controller.Send(new EventArgsHit { Lane = 6, TargetNumber = 1, Hits = "10000", Time = start, StartTime = start, PrevHitTime = start, LastHitTime = start });
                controller.SetActive(true);
                // Target number 0 is a reset, which the test expects not to be sent.
                controller.Send(new EventArgsHit { Lane = 6, TargetNumber = 0, Hits = "10100", Time = start, StartTime = start, PrevHitTime = start, LastHitTime = start });
                // Expected Flaps "01011" is Hits "10100" with each digit flipped. ActionTime is
                // 65.37 − 2 = 63.37 s, shown as 1:03.3, and UsedTime is 65.37 s from start, shown
                // as 1:05.3. The device ID "live1" is expected to appear upper-cased.
                controller.Send(new EventArgsHit { Lane = 7, TargetNumber = 3, Hits = "10100", Time = start.AddSeconds(65.37), StartTime = start, PrevHitTime = start.AddSeconds(2), LastHitTime = start.AddSeconds(65.37) });

                var sent = service.Next("LiveShooting LIVE1", 10000);
                Assert.NotNull(sent);
                Assert.Contains("\"Flaps\":\"01011\",\"Lane\":7", sent);
                Assert.Contains("\"ActionTime\":\"1:03.3\",\"UsedTime\":\"1:05.3\"", sent);
                // Two more seconds with no further match show that no second message was sent.
                Assert.Null(service.Next("LiveShooting LIVE1", 2000));
            }
            finally
            {
                // Runs in finally so the controller is shut down even when an assertion fails.
                controller.Exit();
            }
        }

        [Fact]
        public void TheWebServiceOutputSendsAHitAsOneMessage()
        {
            var output = new LANDAVELOutput("WS1");
            // Waits until the service logs the connection before a hit is sent.
            Assert.NotNull(service.Next("WS WS1 connected", 5000));
            output.Send(new EventArgsHit { Lane = 2, TargetNumber = 4, Hits = "00010", Time = DateTime.Today.AddHours(9), StartTime = DateTime.Today.AddHours(9), VASTServer = "vast", VASTCameraID = 3 });
            var message = service.Next("WS WS1 {", 5000);
            output.Stop();

            Assert.NotNull(message);
            Assert.Contains("\"DeviceID\":\"WS1\",\"Lane\":2,\"TargetNumber\":4,\"Hits\":\"00010\"", message);
            Assert.Contains("\"VASTServer\":\"vast\",\"VASTCameraID\":3", message);
        }
    }
}
