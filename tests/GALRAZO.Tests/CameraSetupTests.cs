using System.Reflection;
using System.Windows.Forms;

namespace GALRAZO.Tests
{
    public class CameraSetupTests
    {
        /// <summary>
        /// Hands a key to the form's ProcessCmdKey, as Windows Forms does before the focused control sees it.
        /// </summary>
        internal static bool Key(Form form, Keys key) =>
            (bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new Message(), key });

        [Fact]
        public void LettersAndSideArrowsReachTheTextBoxesWhileNoGroupIsActive()
        {
            using (var setup = new CameraSetup())
            {
                Assert.Equal(new[] { false, false, false, false }, new[] { Keys.W, Keys.N, Keys.Left, Keys.Right }.Select(key => Key(setup, key)));
            }
        }
    }
}
