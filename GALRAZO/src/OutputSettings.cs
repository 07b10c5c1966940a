/*
 * Lets the user edit the stored TCP port and the NVR address, username and password. The
 * constructor fills the controls from Properties.Settings.Default once InitializeComponent has
 * created them. Save writes the values back, persists them, sets Updated to true and closes;
 * Cancel sets Updated to false and closes without writing anything. Test tries an NVR login with
 * the values as typed, without saving them.
 */
namespace GALRAZO {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class OutputSettings : Form {

        public OutputSettings() {
            InitializeComponent();

            // The control only accepts 1 to 65534, so a stored port outside that range throws here
            // and the form is not created.
            nudTcpPort.Value = Properties.Settings.Default.TCPPORT;
            txtNVRIP.Text = Properties.Settings.Default.NVRIP;
            txtNVRUser.Text = Properties.Settings.Default.NVRUSER;
            txtNVRPass.Text = Properties.Settings.Default.NVRPASS;
        }

        /// <summary>
        /// Hidden from designer serialization; the caller reads it after the form closes to learn
        /// whether the settings were saved.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Updated { get; set; }

        private void btnCancel_Click(object sender, EventArgs e) {
            Updated = false;
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e) {
            // The control shows no decimal places, so the decimal value is a whole number and the
            // cast drops nothing.
            Properties.Settings.Default.TCPPORT = (int)nudTcpPort.Value;
            Properties.Settings.Default.NVRIP = txtNVRIP.Text;
            Properties.Settings.Default.NVRUSER = txtNVRUser.Text;
            Properties.Settings.Default.NVRPASS = txtNVRPass.Text;

            Properties.Settings.Default.Save();
            Updated = true;
            Close();
        }

        private void btnTest_Click(object sender, EventArgs e) {
            // test login
            try {
                NVRReader.NVRReader.Login(txtNVRIP.Text, txtNVRUser.Text, txtNVRPass.Text);
                MessageBox.Show("Connection to NVR successful", "Connected", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } catch (System.Net.WebException ex) {
                // Response is null when no HTTP reply arrived, for example when the host could not
                // be reached. The null-conditional then gives null, and the error is reported as
                // an address problem; only a 401 reply is blamed on the credentials.
                var resp = ex.Response as System.Net.HttpWebResponse;
                if (resp?.StatusCode == System.Net.HttpStatusCode.Unauthorized) {
                    MessageBox.Show($"Can't connect to NVR, probably wrong username or password. ({ex.Message})", "No connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    MessageBox.Show($"Can't connect to NVR, probably wrong address. ({ex.Message})", "No connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } catch (Exception ex) {
                MessageBox.Show($"Can't connect to NVR. ({ex.Message})", "No connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
