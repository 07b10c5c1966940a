/*
 * Tests Target's spot detection with generated lane images. LaneFrame draws a light plate with
 * five round spots, white for hits and black otherwise, at the points the target receives as
 * TargetLocations. Frames are queued with addFrame, and RunToEmptyQueue processes them before the
 * assertions read the collected events. The first test whitens one more spot every three frames
 * and expects one Hit per new spot, then a Reset when all spots go dark. The second test fixes the
 * threshold at 255 and expects no hits.
 */
using System.Drawing.Imaging;

namespace GALRAZO.Tests
{
    public class TargetTests
    {
        // A lane as Main crops it: five spots 51 px apart, in a 268 x 68 frame.
        static readonly List<Point> spots = Enumerable.Range(0, 5).Select(i => new Point(32 + 51 * i, 34)).ToList();

        /// <summary>
        /// A light plate on a dark background, with the given spots white and the others dark.
        /// </summary>
        internal static Bitmap LaneFrame(params int[] white)
        {
            // The 24-bit RGB format gives every pixel the same layout.
            var bmp = new Bitmap(268, 68, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(40, 40, 40));
                // The plate spans x 8–260 and y 8–60, so even the last spot (236 ± 11) lies fully
                // on it.
                g.FillRectangle(Brushes.LightGray, 8, 8, 252, 52);
                for (int i = 0; i < 5; i++)
                    g.FillEllipse(white.Contains(i) ? Brushes.White : Brushes.Black, spots[i].X - 11, spots[i].Y - 11, 22, 22);
            }
            return bmp;
        }

        [Fact]
        public void SpotsTurningWhiteGiveHitsThenAllDarkGivesReset()
        {
            var hits = new List<EventArgsHit>();
            var target = new Target { Lane = 4, TargetLocations = spots };
            target.Hit += (s, e) => hits.Add(e);
            target.Reset += (s, e) => hits.Add(e);
            var time = DateTime.Today.AddHours(10);
            // Two dark frames, three frames for each count of 1 to 5 white spots, then two dark
            // frames: 19 frames, one second apart.
            var frames = new List<int[]> { new int[0], new int[0] };
            for (int n = 1; n <= 5; n++)
                frames.AddRange(Enumerable.Repeat(Enumerable.Range(0, n).ToArray(), 3));
            frames.AddRange(new[] { new int[0], new int[0] });
            foreach (var white in frames)
            {
                using (var frame = LaneFrame(white))
                    target.addFrame(frame, time, Point.Empty);
                time = time.AddSeconds(1);
            }
            target.RunToEmptyQueue();

            // Five hits, then the reset with target number 0.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 0 }, hits.Select(h => h.TargetNumber));
            // The reset carries the last hit pattern, not an all-zero one.
            Assert.Equal(new[] { "10000", "11000", "11100", "11110", "11111", "11111" }, hits.Select(h => h.Hits));
            Assert.All(hits, h => Assert.Equal(4, h.Lane));
            // The reset's StartTime is the time of the series' first hit.
            Assert.Equal(hits[0].Time, hits[5].StartTime);
        }

        [Fact]
        public void AStoredThresholdIsTheCut()
        {
            var hits = new List<EventArgsHit>();
            // With the cut at maximum brightness, the test expects no hits even from white spots.
            var target = new Target { Lane = 4, TargetLocations = spots, threshold = 255 };
            target.Hit += (s, e) => hits.Add(e);
            for (int n = 0; n < 6; n++)
                using (var frame = LaneFrame(0, 1))
                    target.addFrame(frame, DateTime.Today.AddSeconds(n), Point.Empty);
            target.RunToEmptyQueue();

            Assert.Empty(hits);
            // The threshold is expected to stay at the stored value after the frames are
            // processed.
            Assert.Equal(255, target.threshold);
        }
    }
}
