/*
 * Tests a camera reader on video files and the camera settings' JSON round trip. The first two
 * tests build a reader through CameraFactory from a file URL, count or stamp the frames it raises
 * and wait for the CameraConnected event with Connected false that ends the file. The first uses a
 * sample clip and a set FileStartTime, and checks the frame times against that start. The second
 * writes its own six-frame video and checks that every frame arrives. The third reads back
 * settings written both by Newtonsoft serialization and by getJSON.
 */
using System.IO;
using System.Threading;
using GALRAZO.Camera;

namespace GALRAZO.Tests
{
    public class CameraTests
    {
        [Fact]
        public void AVideoFileGivesFramesStampedFromFileStartTimeThenADisconnect()
        {
            // The path is resolved against the test run's working directory, four levels up into
            // the data folder.
            var settings = new CameraSettings { Url = Path.GetFullPath("../../../../data/lanes.mp4") };
            var reader = CameraFactory.getReader(settings);
            reader.Settings = settings;
            var start = new DateTime(2026, 3, 1, 10, 0, 0);
            reader.FileStartTime = start;
            var times = new List<DateTime>();
            var disconnected = new ManualResetEvent(false);
            // Frame runs off the test thread, so the list is locked on each add.
            reader.Frame += (s, e) => { lock (times) times.Add(e.Time); };
            reader.CameraConnected += (s, e) => { if (!e.Connected) disconnected.Set(); };
            reader.Start();

            // Up to 60 s is allowed for the whole clip before the test fails.
            Assert.True(disconnected.WaitOne(60000));
            // The first frame is expected 0.1 s after FileStartTime, not at it.
            Assert.Equal(start.AddSeconds(0.1), times.First());
            Assert.True(times.Count > 30);
            // Each gap between neighbouring stamps must be positive, so the times strictly
            // increase.
            Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), gap => Assert.True(gap > TimeSpan.Zero));
            // The last stamp must fall between 19 and 20 s after the start.
            Assert.InRange(times.Last(), start.AddSeconds(19), start.AddSeconds(20));
        }

        [Fact]
        public void AVideoFileOfTwoFramesASecondIsReadToItsEnd()
        {
            var file = Path.Combine(Path.GetTempPath(), "two_fps.avi");
            // Six 64×48 MJPG frames at 2 fps, each one uniform gray: 0, 40, 80, 120, 160, 200.
            using (var writer = new OpenCvSharp.VideoWriter(file, OpenCvSharp.FourCC.MJPG, 2, new OpenCvSharp.Size(64, 48)))
                for (int n = 0; n < 6; n++)
                    using (var image = new OpenCvSharp.Mat(48, 64, OpenCvSharp.MatType.CV_8UC3, OpenCvSharp.Scalar.All(40 * n)))
                        writer.Write(image);
            var settings = new CameraSettings { Url = file };
            var reader = CameraFactory.getReader(settings);
            reader.Settings = settings;
            var frames = 0;
            var disconnected = new ManualResetEvent(false);
            reader.Frame += (s, e) => Interlocked.Increment(ref frames);
            reader.CameraConnected += (s, e) => { if (!e.Connected) disconnected.Set(); };
            reader.Start();

            Assert.True(disconnected.WaitOne(20000));
            // Exactly six counts: no frame is dropped, and none is repeated or added at the end.
            Assert.Equal(6, frames);
        }

        [Fact]
        public void SettingsAreReadFromWhatMainSavesAndFromGetJSON()
        {
            // Each field gets its own value, so a field read into the wrong place shows up.
            var camera = new CameraSettings { Url = "http://cam", FirstLane = 3, LastLane = 4, Gap = 2, Width = 134, VASTServer = "vast", VASTCameraID = 7, Reader = "Emgu" };
            camera.TargetLocations[3] = new List<Point> { new Point(10, 20), new Point(30, 20) };
            camera.TargetLocations[4] = new List<Point> { new Point(50, 21) };

            // The settings are serialized as a list, which is the shape buildFromJSON reads.
            var read = CameraSettings.buildFromJSON(Newtonsoft.Json.JsonConvert.SerializeObject(new List<CameraSettings> { camera })).Single();

            Assert.Equal(new object[] { "http://cam", 3, 4, 2, 134, "vast", 7, "Emgu" }, new object[] { read.Url, read.FirstLane, read.LastLane, read.Gap, read.Width, read.VASTServer, read.VASTCameraID, read.Reader });
            Assert.Equal(camera.TargetLocations[3], read.TargetLocations[3]);
            Assert.Equal(camera.TargetLocations[4], read.TargetLocations[4]);

            // The backslashes and quotes in this path come back intact only if getJSON escapes
            // them.
            var file = new CameraSettings { Url = @"C:\videos\lane ""3"".mp4" };
            // getJSON gives a single object, so brackets wrap it as a one-item list.
            Assert.Equal(file.Url, CameraSettings.buildFromJSON("[" + file.getJSON() + "]").Single().Url);
        }
    }
}
