using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
                var wrong = Assert.Throws<WebException>(() => NVRReader.NVRReader.Login(address, "admin", "wrong"));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)wrong.Response).StatusCode);

                NVRReader.NVRReader.Login(address, "admin", "Secret");
                // 40 minutes from the camera at .10, not the one at .1.
                var job = NVRReader.NVRReader.StartExport("http://127.0.0.10:8091/cam.mjpg", DateTime.Now.AddMinutes(-40), 2400);
                Assert.True(NVRReader.NVRReader.CheckJob(job));
                Assert.Equal(File.ReadAllBytes(recording), NVRReader.NVRReader.DownloadJob(job));
            }
            finally
            {
                nvr.Stop();
            }
        }

        [Fact]
        public void AnOutageIsQueuedUntilReplayedAndAShortOneIsSkipped()
        {
            var replayer = new Replayer { NVRIp = "127.0.0.1:1" };
            var done = new ManualResetEvent(false);
            replayer.ReplayDone += (s, e) => { if (e.Data == "http://cam") done.Set(); };
            var reader = CameraFactory.getReader(new CameraSettings());
            reader.Settings = new CameraSettings { Url = "http://cam" };
            try
            {
                reader.LastFrame = DateTime.Now;
                replayer.Update(reader);
                Assert.True(replayer.IsInQueue(reader));

                reader.Settings.Connected = true;
                reader.LastFrame = reader.LastFrame.AddSeconds(1.5);
                replayer.Update(reader);

                Assert.True(done.WaitOne(10000));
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
                reader.LastFrame = reader.LastFrame.AddSeconds(10);
                replayer.Update(reader);

                // The first try comes within the loop's idle poll; the tries after it are counted.
                Assert.True(nvr.AcceptTcpClientAsync().ContinueWith(t => t.Result.Close()).Wait(20000));
                for (var until = DateTime.Now.AddSeconds(5); DateTime.Now < until; Thread.Sleep(10))
                    if (nvr.Pending())
                    {
                        nvr.AcceptTcpClient().Close();
                        logins++;
                    }
                Assert.InRange(logins, 1, 2);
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
