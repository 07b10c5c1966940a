/*
 * Tests replay from the NVR. NVRReader is run against an NvrServer to check its login, its export
 * by camera address and its download. The ReplayInterval dialog is driven against the same server
 * to check the hits it finds in the exported clip on each lane. Replayer is fed camera outages: a
 * short one must be dropped from the queue, and one the NVR fails must stay queued and be tried
 * again.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GALRAZO.Camera;

namespace GALRAZO.Tests
{
    public class ReplayTests
    {
        [Fact]
        public void NVRReaderLogsInExportsAndDownloadsTheRecording()
        {
            var recording = Path.GetFullPath("../../../../data/lanes.mp4");
            var address = $"127.0.0.1:{OutputTests.FreePort()}";
            var nvr = new NVR.NvrServer(address, "admin", "Secret", new Dictionary<int, (string, string)> { { 3, ("127.0.0.1", Path.GetFullPath("xunit.runner.json")) }, { 4, ("127.0.0.10", recording) } });
            nvr.Start();
            try
            {
                // NvrServer answers 401 when the login doesn't decrypt to the right user and
                // password, and it reaches the caller as a WebException.
                var wrong = Assert.Throws<WebException>(() => NVRReader.NVRReader.Login(address, "admin", "wrong"));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)wrong.Response).StatusCode);

                NVRReader.NVRReader.Login(address, "admin", "Secret");
                // 40 minutes from the camera at .10, not the one at .1.
                var job = NVRReader.NVRReader.StartExport("http://127.0.0.10:8091/cam.mjpg", DateTime.Now.AddMinutes(-40), 2400);
                // NvrServer reports done for any ticket it issued.
                Assert.True(NVRReader.NVRReader.CheckJob(job));
                Assert.Equal(File.ReadAllBytes(recording), NVRReader.NVRReader.DownloadJob(job));
            }
            finally
            {
                nvr.Stop();
            }
        }

        [Fact]
        public void TheReplayDialogPlaysTheExportThroughEachLanesOwnTarget()
        {
            var address = $"127.0.0.1:{OutputTests.FreePort()}";
            var nvr = new NVR.NvrServer(address, "admin", "Secret", new Dictionary<int, (string, string)> { { 1, ("127.0.0.1", Path.GetFullPath("../../../../data/lanes.mp4")) } });
            nvr.Start();
            // The stored NVR address and login are pointed at this server before the dialog opens.
            Properties.Settings.Default.NVRIP = address;
            Properties.Settings.Default.NVRUSER = "admin";
            Properties.Settings.Default.NVRPASS = "Secret";
            // lanes.mp4: lane 2 on the left, lane 1 on the right.
            var camera = new CameraSettings { Url = "http://127.0.0.1:8091/cam.mjpg", FirstLane = 1, LastLane = 2 };
            // Five targets per lane at y 80, 50 px apart: lane 2 at x 60 to 260, lane 1 at x 338
            // to 538.
            camera.TargetLocations[2] = Enumerable.Range(0, 5).Select(i => new Point(60 + 50 * i, 80)).ToList();
            camera.TargetLocations[1] = Enumerable.Range(0, 5).Select(i => new Point(338 + 50 * i, 80)).ToList();
            var events = new List<EventArgsHit>();
            try
            {
                using (var dialog = new ReplayInterval { Settings = new List<CameraSettings> { camera } })
                {
                    dialog.Hit += (s, e) => { lock (events) events.Add(e); };
                    // Resets go into the same list and show up as target 0.
                    dialog.Reset += (s, e) => { lock (events) events.Add(e); };
                    dialog.Show();
                    // The form is shown and its messages pumped before the click, so it is loaded
                    // when the click is made.
                    Application.DoEvents();
                    ((Button)typeof(ReplayInterval).GetField("btnReplay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
                    // Messages are pumped until two resets, one per lane, have come in, or until
                    // 60 s have passed.
                    for (var until = DateTime.Now.AddSeconds(60); DateTime.Now < until && events.Count(e => e.TargetNumber == 0) < 2; Thread.Sleep(20))
                        Application.DoEvents();
                }
            }
            finally
            {
                nvr.Stop();
            }

            // Lane 1 must hit targets 1 to 5 in order and then reset.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 0 }, events.Where(e => e.Lane == 1).Select(e => e.TargetNumber));
            // Lane 2 must hit only targets 1 and 3 and then reset.
            Assert.Equal(new[] { 1, 3, 0 }, events.Where(e => e.Lane == 2).Select(e => e.TargetNumber));
        }

        [Fact]
        public void AnOutageIsQueuedUntilReplayedAndAShortOneIsSkipped()
        {
            // Port 1 on loopback, where no NvrServer is started for this test.
            var replayer = new Replayer { NVRIp = "127.0.0.1:1" };
            var done = new ManualResetEvent(false);
            replayer.ReplayDone += (s, e) => { if (e.Data == "http://cam") done.Set(); };
            // The reader is built from empty settings, and its Settings are then replaced with a
            // URL the test can match.
            var reader = CameraFactory.getReader(new CameraSettings());
            reader.Settings = new CameraSettings { Url = "http://cam" };
            try
            {
                reader.LastFrame = DateTime.Now;
                // While Connected is false, Update queues the reader, as the next line checks.
                replayer.Update(reader);
                Assert.True(replayer.IsInQueue(reader));

                reader.Settings.Connected = true;
                // After reconnecting, the last frame is only 1.5 s after the one before: the short
                // outage that must be skipped.
                reader.LastFrame = reader.LastFrame.AddSeconds(1.5);
                replayer.Update(reader);

                Assert.True(done.WaitOne(10000));
                // Once ReplayDone has fired for this URL, the reader must have left the queue.
                Assert.False(replayer.IsInQueue(reader));
            }
            finally
            {
                replayer.Exiting = true;
            }
        }

        [Fact]
        public void AReplayTheNVRFailsStaysQueuedAndIsTriedAgainTwoSecondsLater()
        {
            // A bare listener: it accepts each connection and closes it, so every login fails, and
            // each connection counts as one try.
            var nvr = new TcpListener(IPAddress.Loopback, 0);
            nvr.Start();
            var replayer = new Replayer { NVRIp = $"127.0.0.1:{((IPEndPoint)nvr.LocalEndpoint).Port}" };
            var reader = CameraFactory.getReader(new CameraSettings());
            reader.Settings = new CameraSettings { Url = "http://cam" };
            var logins = 0;
            try
            {
                reader.LastFrame = DateTime.Now;
                replayer.Update(reader);
                reader.Settings.Connected = true;
                // A 10 s gap, long enough to be replayed rather than skipped.
                reader.LastFrame = reader.LastFrame.AddSeconds(10);
                replayer.Update(reader);

                // The first try comes within the loop's idle poll; the tries after it are counted.
                Assert.True(nvr.AcceptTcpClientAsync().ContinueWith(t => t.Result.Close()).Wait(20000));
                // Tries are counted over the 5 s after the first one; with a retry every 2 s, they
                // come near 2 s and 4 s. The range below allows 1 or 2 for timing.
                for (var until = DateTime.Now.AddSeconds(5); DateTime.Now < until; Thread.Sleep(10))
                    if (nvr.Pending())
                    {
                        nvr.AcceptTcpClient().Close();
                        logins++;
                    }
                Assert.InRange(logins, 1, 2);
                // After failed tries the reader must still be queued.
                Assert.True(replayer.IsInQueue(reader));
            }
            finally
            {
                replayer.Exiting = true;
                nvr.Stop();
            }
        }
    }
}
