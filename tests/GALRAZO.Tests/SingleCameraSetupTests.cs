/*
 * Checks keyboard handling in the single camera setup form. With lanes 2 and 3 calibrated, Enter
 * moves the selection from lane 2 to 3, then to 0 and back to 2. The Right arrow moves only the
 * rightmost point of the selected lane by one pixel. CameraSetupTests.Key returns whether the form
 * handled the key.
 */
using System.Windows.Forms;
using GALRAZO.Camera;

namespace GALRAZO.Tests
{
    public class SingleCameraSetupTests
    {
        /// <summary>
        /// Five points 50 px apart at y 80, so lane(60) gives x = 60, 110, 160, 210, 260.
        /// </summary>
        static List<Point> lane(int x) => Enumerable.Range(0, 5).Select(i => new Point(x + 50 * i, 80)).ToList();

        [Fact]
        public void EnterStepsThroughTheCamerasLanesAndArrowsMoveTheRightEndOfACalibratedOne()
        {
            var settings = new CameraSettings { FirstLane = 2, LastLane = 3 };
            settings.TargetLocations[3] = lane(60);
            settings.TargetLocations[2] = lane(338);
            // As the target's C button opens it: recalibrate mode, then frames from the camera.
            using (var setup = new SingleCameraSetup { Settings = settings })
            using (var frame = new Bitmap(640, 160))
            {
                setup.SetRecalibrateMode();
                setup.Show();
                setup.Frame(new EventArgsFrame { Bitmap = frame, Time = DateTime.Now });
                Assert.Equal(2, setup.SelectedLane);

                Assert.True(CameraSetupTests.Key(setup, Keys.Enter));
                Assert.Equal(3, setup.SelectedLane);
                Assert.True(CameraSetupTests.Key(setup, Keys.Right));
                // Only the last point moves, from 260 to 261.
                Assert.Equal(new[] { 60, 110, 160, 210, 261 }, settings.TargetLocations[3].Select(p => p.X));

                CameraSetupTests.Key(setup, Keys.Enter);
                // After the last lane, Enter selects 0, and one more Enter returns to FirstLane.
                Assert.Equal(0, setup.SelectedLane);
                CameraSetupTests.Key(setup, Keys.Enter);
                Assert.Equal(2, setup.SelectedLane);
            }
        }
    }
}
