using System.Windows.Forms;

namespace GALRAZO.Tests
{
    public class CameraSetupTests
    {
        class KeyedCameraSetup : CameraSetup
        {
            public bool Key(Keys key)
            {
                var message = new Message();
                return ProcessCmdKey(ref message, key);
            }
        }

        [Fact]
        public void LettersAndSideArrowsReachTheTextBoxesWhileNoGroupIsActive()
        {
            using (var setup = new KeyedCameraSetup())
            {
                Assert.Equal(new[] { false, false, false, false }, new[] { Keys.W, Keys.N, Keys.Left, Keys.Right }.Select(setup.Key));
            }
        }
    }
}
