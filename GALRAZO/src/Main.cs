/*
 * Runs the main window for camera-watched shooting lanes. Each camera's settings become Target
 * controls on a three-column grid. Once reading starts, each camera reader's frames are cropped
 * per lane and passed to that lane's Target. The Hit and Reset events from Targets, the replayer
 * and the replay dialog share one path: unless paused, they are stored, sent to each output and
 * added to the event table. The settings list, the reader dictionary, the closing flag and the
 * output list are shared with background tasks and reader callbacks. The replayer is created in
 * Main_Shown and is used by the camera-connected handler.
 */
using GALRAZO.Camera;
using GALRAZO.Datastore;
using GALRAZO.Output;
using GALRAZO.Properties;
using log4net;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GALRAZO
{
    public class Main : Form
    {
        /// <summary>
        /// log4net logger. AddLogLine writes every on-screen log line to it as well.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Main));

        /// <summary>
        /// Each non-paused hit or reset is sent to every entry. initOutput replaces the whole list
        /// rather than editing it, and the list stays empty until the background task in Main_Shown
        /// has run initOutput.
        /// </summary>
        List<IHitOutput> outputters = new List<IHitOutput>();

        /// <summary>
        /// One entry per camera, covering lanes FirstLane to LastLane. It is saved as JSON on close
        /// and by the save button.
        /// </summary>
        private List<CameraSettings> settings;
        /// <summary>
        /// Keys are the readers created in btnStart_Click. UpdateCameraStatus uses a key's position
        /// in Keys as the index of its status panel in tableLayoutPanel2, because both are added in
        /// the same loop.
        /// </summary>
        Dictionary<ICameraReader, CameraSettings> readers;
        /// <summary>
        /// Changed with Interlocked, since connect events are counted from the readers' callbacks.
        /// It is shown against settings.Count, so for example 2 of 3 cameras up reads "2 / 3
        /// connected".
        /// </summary>
        int numConnected = 0;
        /// <summary>
        /// Set first in Main_FormClosing. It ends the white-balance loop and makes
        /// cameraReader_Frame drop incoming frames.
        /// </summary>
        bool closing = false;

        /// <summary>
        /// Filled by setDeviceID on a background task and stays null if the lookup fails.
        /// initOutput runs after setDeviceID on the same task, so LANDAVELOutput receives the
        /// looked-up value or null.
        /// </summary>
        string DeviceID;

        /// <summary>
        /// Set only while the recalibration dialog from T_Recalibrate is open. Frames from the
        /// camera with the same FirstLane go to this dialog instead of the targets.
        /// </summary>
        private SingleCameraSetup calibrationWindow;
        private FilteredEventTable eventTable;
        private LiveShootingController liveShootingController = new LiveShootingController();
        /// <summary>
        /// Runs until closing is set. It wakes every 5 seconds and calls sendWhiteBalance once more
        /// than five minutes have passed since the last call, so the first call comes at the first
        /// check after the five-minute mark.
        /// </summary>
        Task wbTask;
        /// <summary>
        /// While true, hits and resets are only logged, tagged "(PAUSED)". They are not stored,
        /// sent or added to the table.
        /// </summary>
        bool pause;
        /// <summary>
        /// Created in Main_Shown. The connect handler, UpdateCameraStatus and the output settings
        /// button all dereference it.
        /// </summary>
        private Replayer replayer;

        public Main()
        {
            InitializeComponent();
            // The event table is built here in code rather than in InitializeComponent, and is
            // docked into panelTop.
            eventTable = new FilteredEventTable();
            eventTable.Dock = DockStyle.Fill;
            eventTable.Location = new Point(0, 0);
            eventTable.Name = "eventTable";
            eventTable.Size = new Size(304, 186);
            eventTable.TabIndex = 0;
            panelTop.Controls.Add(eventTable);

            settings = new List<CameraSettings>();
            readers = new Dictionary<ICameraReader, CameraSettings>();

            // Initialised before any handler can reach SQLiteDS.Add.
            SQLiteDS.Init();
            // sendWhiteBalance runs on this background task, not on the UI thread.
            wbTask = Task.Factory.StartNew(() =>
            {
                var lastbalanced = DateTime.Now;
                while (!closing)
                {
                    System.Threading.Thread.Sleep(5000);

                    if ((DateTime.Now - lastbalanced).TotalMinutes > 5)
                    {
                        lastbalanced = DateTime.Now;
                        sendWhiteBalance();
                    }
                }
            });
            // The same controller is shown by this control and is added as the last output in
            // initOutput.
            liveShooting1.SetController(liveShootingController);
        }

        private void Main_Load(object sender, EventArgs e)
        {
            this.Text += " " + Program.VersionParsed;
        }

        private void btnAddCamera_Click(object sender, EventArgs e)
        {
            OpenSettings();
        }

        /// <summary>
        /// Maps lanes 1 to LastLane onto grid cells at column (i - 1) % 3 and row (i - 1) / 3, so
        /// lane 5 lands in column 1, row 1. Lanes in this camera's range replace whatever control
        /// is already in the cell. A lower lane gets a "Missing" placeholder only while the panel
        /// has fewer than i controls. For example, adding a camera for lanes 4-6 first creates
        /// placeholders for lanes 1-3; a later camera for lanes 1-3 then replaces those
        /// placeholders.
        /// </summary>
        private void addCamera(CameraSettings settings)
        {
            pnlScroll.SuspendLayout();
            btnSaveCameras.Enabled = true;
            btnStart.Enabled = true;

            this.settings.Add(settings);

            for (int i = 1; i <= settings.LastLane; i++)
            {
                //if in range for this camera
                if (i >= settings.FirstLane)
                {
                    Target target = new Target();
                    target.Lane = i;
                    target.Dock = DockStyle.Fill;
                    target.MinimumSize = new Size();
                    target.VASTServer = settings.VASTServer;
                    target.VASTCameraID = settings.VASTCameraID;
                    // TargetLocations is indexed by lane number, so the settings need an entry for
                    // every lane from FirstLane to LastLane.
                    target.TargetLocations = settings.TargetLocations[i];
                    target.Hit += T_Hit;
                    target.Reset += T_Reset;
                    target.Recalibrate += T_Recalibrate;
                    // The cell may be empty, in which case old is null and the Dispose call is
                    // skipped.
                    var old = targetPanel.GetControlFromPosition((i - 1) % 3, (i - 1) / 3);
                    targetPanel.Controls.Remove(old);
                    old?.Dispose();
                    targetPanel.Controls.Add(target, (i - 1) % 3, (i - 1) / 3);
                }
                else if (targetPanel.Controls.Count < i) //add an "empty slot"
                {
                    Target target = new Target();
                    target.Missing = true;
                    target.Lane = i;
                    target.Dock = DockStyle.Fill;
                    target.MinimumSize = new Size();
                    targetPanel.Controls.Add(target, (i - 1) % 3, (i - 1) / 3);
                }
            }
            pnlScroll.ResumeLayout();
        }

        /// <summary>
        /// Also subscribed to the replayer and ReplayInterval events, so live and replayed resets
        /// share this path. The order is: store, send to every output, then add to the table.
        /// </summary>
        private void T_Reset(object sender, EventArgsHit e)
        {
            // The text is built before the pause check, so paused resets still show in the log.
            var logtxt = $"{e.Time.ToString("HH:mm:ss")} Lane {e.Lane} reset hits: {e.Hits}";
            if (pause)
            {
                logtxt += " (PAUSED)";
            }
            else
            {
                SQLiteDS.Add(e.Time, e.Lane, e.Hits, e.Picture, e.TargetNumber, e.VASTServer, e.VASTCameraID, e.StartTime);
                foreach (var o in outputters)
                    o.Send(e);

                eventTable.AddLine(e);
            }
            AddLogLine(logtxt);
        }

        /// <summary>
        /// Mirrors T_Reset for single hits and has the same sources: targets, the replayer and the
        /// replay dialog.
        /// </summary>
        private void T_Hit(object sender, EventArgsHit e)
        {
            var logtxt = $"{e.Time.ToString("HH:mm:ss")} Lane {e.Lane} hit on target {e.TargetNumber}";
            if (pause)
            {
                logtxt += " (PAUSED)";
            }
            else
            {
                SQLiteDS.Add(e.Time, e.Lane, e.Hits, e.Picture, e.TargetNumber, e.VASTServer, e.VASTCameraID, e.StartTime);
                foreach (var o in outputters)
                    o.Send(e);

                eventTable.AddLine(e);
            }
            AddLogLine(logtxt);
        }

        /// <summary>
        /// Invoke marshals the append to the UI thread and waits for it, so this can be called from
        /// background tasks such as setDeviceID. Each line also goes to the log4net log.
        /// </summary>
        private void AddLogLine(string txt)
        {
            txtLog.Invoke(new MethodInvoker(() =>
            {
                txtLog.AppendText(txt + "\r\n");
            }));
            log.InfoFormat("Log: {0}", txt);
        }

        /// <summary>
        /// Disables the setup buttons so that settings and readers cannot change while reading. It
        /// creates one reader per settings entry in FirstLane order and adds a matching status
        /// panel in the same order; each panel stays pink until its camera connects.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            btnAddCamera.Enabled = false;
            btnOpenCameras.Enabled = false;
            btnStart.Enabled = false;
            btnRecalibrate.Enabled = false;

            foreach (var setting in settings.OrderBy(x => x.FirstLane))
            {
                var reader = CameraFactory.getReader(setting);
                readers.Add(reader, setting);
                // Settings are assigned and handlers subscribed before Start, so the reader's
                // first events reach this form.
                reader.Settings = setting;
                reader.Log += cameraReader_Log;
                reader.Frame += cameraReader_Frame;
                reader.CameraConnected += cameraReader_CameraConnected;
                reader.Start();

                Panel statusPanel = new Panel();
                statusPanel.Dock = DockStyle.Fill;
                statusPanel.BackColor = System.Drawing.Color.LightPink;
                statusPanel.AutoSize = true;
                statusPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                Label lbl = new Label();
                lbl.AutoSize = true;
                lbl.Text = setting.FirstLane + "-" + setting.LastLane + " " + setting.Url;
                statusPanel.Controls.Add(lbl);
                tableLayoutPanel2.Controls.Add(statusPanel);
            }
        }

        /// <summary>
        /// Refreshes the replay queue before the status colour is computed, because
        /// UpdateCameraStatus asks the replayer whether this reader is queued.
        /// </summary>
        private void cameraReader_CameraConnected(object sender, EventArgsCameraConnected e)
        {
            updateReplayList(e);
            if (e.Connected)
                Interlocked.Increment(ref numConnected);
            else
                Interlocked.Decrement(ref numConnected);

            // Writes the label directly on the UI thread and through Invoke from any other thread.
            if (!lblStatus.InvokeRequired)
            {
                lblStatus.Text = $"{numConnected} / {settings.Count} connected";
            }
            else
            {
                lblStatus.Invoke(new MethodInvoker(() =>
                {
                    lblStatus.Text = $"{numConnected} / {settings.Count} connected";
                }));
            }

            UpdateCameraStatus(e.Reader);
        }

        private void updateReplayList(EventArgsCameraConnected e)
        {
            replayer.Update(e.Reader);     
        }

        /// <summary>
        /// Called from another thread, it re-enters itself on the UI thread and returns. The colour
        /// comes from cam.Settings.Connected: pink when disconnected, yellow when connected but
        /// queued in the replayer, green when connected and not queued.
        /// </summary>
        private void UpdateCameraStatus(ICameraReader cam)
        {
            if (tableLayoutPanel2.InvokeRequired)
            {
                tableLayoutPanel2.Invoke(new MethodInvoker(() =>
                {
                    UpdateCameraStatus(cam);
                }));
                return;
            }
            var indx = readers.Keys.ToList().IndexOf(cam);

            if (cam.Settings.Connected)
            {

                if (needsReplay(cam))
                {
                    tableLayoutPanel2.Controls[indx].BackColor = System.Drawing.Color.Yellow;
                }
                else
                {
                    tableLayoutPanel2.Controls[indx].BackColor = System.Drawing.Color.LightGreen;
                }
            }
            else
                tableLayoutPanel2.Controls[indx].BackColor = System.Drawing.Color.LightPink;
        }

        private bool needsReplay(ICameraReader cam)
        {
            return replayer.IsInQueue(cam);
        }

        /// <summary>
        /// Hands each camera frame to its lane Targets, skipping those marked Failed, or to the
        /// calibration dialog when it is open for this camera. Lanes are processed from LastLane
        /// down to FirstLane.
        /// </summary>
        private void cameraReader_Frame(object sender, EventArgsFrame e)
        {
            if (!closing)
            {
                // The sender has to be one of the reader keys added in btnStart_Click.
                var setting = readers[(ICameraReader)sender];
                if (calibrationWindow != null && calibrationWindow.Settings.FirstLane == setting.FirstLane) //draw for calib
                {
                    calibrationWindow.Frame(e);
                }
                else
                {
                    for (int lane = setting.LastLane; lane >= setting.FirstLane; lane--)
                    {
                        Target target = (Target)targetPanel.GetControlFromPosition((lane - 1) % 3, (lane - 1) / 3);
                        if (!target.Failed)
                        {
                            // The first and last calibration points give the horizontal span. The
                            // crop below also reads point index 2, so each lane needs at least
                            // three points.
                            var leftpoint = setting.TargetLocations[lane].First();
                            var rightpoint = setting.TargetLocations[lane].Last();

                            // The span between the outer points counts as 102 units of a
                            // 134-unit-wide image; the height is 34 units and 16 units are added
                            // on the left. For example, with left X 100 and right X 304 the span
                            // is 204, giving width 268, height 68 and a left margin of 32. The
                            // crop then starts at x 68 and at y equal to point 2's Y minus 34.
                            double imageWidth = (rightpoint.X - leftpoint.X) / (102.0) * 134.0;
                            double imageHeight = (imageWidth / 134.0) * 34.0;
                            double imageWidthAdd = (imageWidth / 134.0) * 16.0;
                            try
                            {
                                Rectangle rect = new Rectangle((int)(setting.TargetLocations[lane][0].X - imageWidthAdd), (int)(setting.TargetLocations[lane][2].Y - imageHeight / 2.0), (int)imageWidth, (int)imageHeight);
                                // Clone throws when the rectangle reaches outside the frame. The
                                // catch marks the lane Failed, so later frames skip it.
                                var crop = e.Bitmap.Clone(rect, e.Bitmap.PixelFormat);
                                // Copying into a new Bitmap lets the clone be disposed at once.
                                // addFrame receives a bitmap that is disposed as soon as it
                                // returns.
                                var bmp = new Bitmap(crop);
                                crop.Dispose();
                                target.addFrame(bmp, e.Time, new Point(rect.Left, rect.Top));
                                bmp.Dispose();
                            }
                            catch (Exception ex)
                            {
                                log.ErrorFormat("Error reading data for lane {0}, have viewing window changed? {1}", lane, ex);
                                AddLogLine($"Error reading data for lane {lane}, have viewing window changed? {ex}\r\nRECALIBRATE");
                                target.Failed = true;
                            }
                        }
                    }
                }
            }
        }

        private void cameraReader_Log(object sender, EventArgsLog e)
        {
            AddLogLine(DateTime.Now.ToLongTimeString() + " " + e.Text);
        }

        /// <summary>
        /// Sets closing first, then waits 400 ms so the frame handler and the white-balance loop
        /// can see the flag, before the controller exits and the readers stop. The settings are
        /// then written to a fixed file in Documents, which Main_Shown offers to reload on the next
        /// start.
        /// </summary>
        private void Main_FormClosing(object? sender, FormClosingEventArgs e)
        {
            closing = true;

            System.Threading.Thread.Sleep(400);

            liveShootingController.Exit();

            foreach (var r in readers)
                r.Key.Stop();

            var text = JsonConvert.SerializeObject(settings);
            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GALRAZO.GALRAZO"), text);
        }

        /// <summary>
        /// Also called with null arguments from Main_Shown and btnReplay_Click. Outputs and NVR
        /// values are refreshed only when the dialog reports Updated.
        /// </summary>
        private void btnOutputSettings_Click(object sender, EventArgs e)
        {
            OutputSettings os = new OutputSettings();
            os.ShowDialog();
            if (os.Updated)
            {
                initOutput();
                replayer.NVRIp = Settings.Default.NVRIP;
                replayer.NVRUser = Settings.Default.NVRUSER;
                replayer.NVRPass = Settings.Default.NVRPASS;
            }
        }

        /// <summary>
        /// Stops every current output before building new ones. The TCP and LANDAVEL outputs each
        /// sit in their own try, so when one fails it is logged and the rest are still added. The
        /// live-shooting controller is always added last, and the finished list replaces outputters
        /// in a single assignment.
        /// </summary>
        private void initOutput()
        {
            foreach (var o in outputters)
                o.Stop();

            // The new outputs are gathered in a list of their own, so hits sent meanwhile go
            // through the old one, which stays unchanged.
            var outputs = new List<IHitOutput>();

            try
            {
                var tcpo = new TcpOutput(Settings.Default.TCPPORT);
                tcpo.Log += tcpo_Log;
                tcpo.Start();
                outputs.Add(tcpo);
            }
            catch (Exception ex)
            {
                AddLogLine("TCP could not connect " + ex.Message);
            }

            try
            {
                // DeviceID is null here if setDeviceID failed.
                var weso = new LANDAVELOutput(DeviceID);
                weso.Log += weso_Log;
                outputs.Add(weso);
            }
            catch (Exception ex)
            {
                AddLogLine("WS could not connect " + ex.Message);
            }

            outputs.Add(liveShootingController);
            outputters = outputs;
        }

        private void weso_Log(object sender, EventArgsT<string> e)
        {
            AddLogLine(e.Data);
        }

        private void tcpo_Log(object sender, EventArgsT<string> e)
        {
            AddLogLine(e.Data);
        }

        /// <summary>
        /// The device lookup and initOutput run in order on a background task, so the outputs are
        /// built only after the lookup finishes or fails. The replayer is wired to the same Hit and
        /// Reset handlers as the targets.
        /// </summary>
        private void Main_Shown(object sender, EventArgs e)
        {
            //get deviceid asap
            Task.Factory.StartNew(() =>
            {
                setDeviceID();
                initOutput();
            });

            replayer = new Replayer();
            replayer.NVRIp = Settings.Default.NVRIP;
            replayer.NVRUser = Settings.Default.NVRUSER;
            replayer.NVRPass = Settings.Default.NVRPASS;
            replayer.Reset += T_Reset;
            replayer.Hit += T_Hit;
            // ReplayDone carries a camera Url. The reader whose settings have that Url has its
            // status colour refreshed; before reading starts no reader matches and nothing
            // happens.
            replayer.ReplayDone += (object s, EventArgsT<string> ea) =>
            {
                var reader = readers.Where(r => r.Value.Url == ea.Data).Select(r => r.Key).FirstOrDefault();
                if (reader == null)
                    return;
                UpdateCameraStatus(reader);
            };

            // This is the file written by Main_FormClosing. Accepted settings are added through
            // addCamera just like loaded files.
            if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GALRAZO.GALRAZO")))
            {
                if (MessageBox.Show("Load settings from last time?", "Load cameras", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    var text = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GALRAZO.GALRAZO"));
                    foreach (var cs in CameraSettings.buildFromJSON(text))
                        addCamera(cs);
                }
            }
            // Offers the settings dialog when no NVR address is stored.
            if (String.IsNullOrWhiteSpace(Settings.Default.NVRIP) && MessageBox.Show("No NVR ip set, do you want to set it now??", "NVR", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                btnOutputSettings_Click(null, null);
            }

        }

        /// <summary>
        /// Uses the physical address of the first interface that is up and has a non-blank address
        /// as the system id; if none qualifies, id is null. The reply is parsed as a JSON array and
        /// the first element's "deviceid" is used. Any exception, from the network or from parsing,
        /// is logged and leaves DeviceID unset.
        /// </summary>
        private void setDeviceID()
        {
            var id = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .Where(x => !String.IsNullOrWhiteSpace(x))
                .FirstOrDefault();

            try
            {
                using System.Net.WebClient wc = new System.Net.WebClient();
                dynamic d = JsonConvert.DeserializeObject(wc.DownloadString($"http://devices.example:5050/RegisterDevice?SystemId={id}"));
                DeviceID = d[0]["deviceid"].ToString();
                DeviceID = DeviceID.ToUpper(); //just easier to use and read on screen
                AddLogLine($"Set deviceID: {DeviceID}");

                // This runs on the task started in Main_Shown, so the label is updated through
                // Invoke.
                lblDeviceID.Invoke(new MethodInvoker(() =>
                {
                    lblDeviceID.Text = "DeviceID: " + DeviceID;
                }));
                liveShootingController.SetDeviceID(DeviceID);

            }
            catch (Exception ex)
            {
                AddLogLine($"Error getting devieID, upload not possible: {ex.Message}");
            }
        }

        /// <summary>
        /// Writes the same JSON as the file saved on close, to a path the user chooses.
        /// </summary>
        private void btnSaveCameras_Click(object sender, EventArgs e)
        {
            var text = JsonConvert.SerializeObject(settings);
            saveFileDialog1.DefaultExt = "galrazo";
            saveFileDialog1.Filter = "GALRAZO files (*.galrazo)|*.galrazo";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                File.WriteAllText(saveFileDialog1.FileName, text);

        }

        /// <summary>
        /// Loaded cameras are added to the current settings rather than replacing them. Lanes
        /// already on the grid are replaced cell by cell in addCamera.
        /// </summary>
        private void btnOpenCameras_Click(object sender, EventArgs e)
        {
            openFileDialog1.DefaultExt = "galrazo";
            openFileDialog1.Filter = "GALRAZO files (*.galrazo)|*.galrazo";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var text = File.ReadAllText(openFileDialog1.FileName);
                foreach (var cs in CameraSettings.buildFromJSON(text))
                    addCamera(cs);
            }
        }

        private void btnRecalibrate_Click(object sender, EventArgs e)
        {
            OpenSettings();
        }

        /// <summary>
        /// The dialog gets a new list holding the same settings objects. On SaveChanges all
        /// settings and Target controls are cleared and rebuilt from the dialog's list; on cancel
        /// nothing changes here.
        /// </summary>
        private void OpenSettings()
        {
            CamerasSetup setup = new CamerasSetup();
            setup.WindowState = FormWindowState.Maximized;
            setup.SetSettings(new List<CameraSettings>(settings));
            setup.ShowDialog();

            if (setup.SaveChanges)
            {
                settings.Clear();
                foreach (var t in targetPanel.Controls.OfType<Target>().ToList())
                {
                    targetPanel.Controls.Remove(t);
                    t.Dispose();
                }
                //easier, remove and re-add all the cameras

                foreach (var setting in setup.Settings)
                {
                    addCamera(setting);
                }

            }
        }

        /// <summary>
        /// Finds the first camera whose lane range holds the clicked lane. The dialog gets a JSON
        /// deep copy, so live settings stay untouched unless the changes are saved.
        /// calibrationWindow is set before ShowDialog so that this camera's frames go to the dialog
        /// while it is open.
        /// </summary>
        private void T_Recalibrate(object sender, EventArgs e)
        {
            var target = sender as Target;
            var currentsettings = settings.Where(s => s.FirstLane <= target.Lane && s.LastLane >= target.Lane).FirstOrDefault();
            if (currentsettings == null)
            {
                MessageBox.Show("Can't find settings for lane" + target.Lane);
                return;
            }
            var set = new SingleCameraSetup();
            set.WindowState = FormWindowState.Maximized;
            set.Settings = (JsonConvert.DeserializeObject<CameraSettings>(JsonConvert.SerializeObject(currentsettings)));
            set.SetRecalibrateMode();
            calibrationWindow = set;
            set.ShowDialog();

            if (set.SaveChanges)
            {
                // The saved copy takes the old entry's index, keeping the list order. The reader
                // with the same FirstLane then points at it, and each lane's Target receives its
                // new calibration points.
                var i = settings.IndexOf(currentsettings);
                settings.RemoveAt(i);
                settings.Insert(i, JsonConvert.DeserializeObject<CameraSettings>(JsonConvert.SerializeObject(set.Settings)));

                currentsettings = settings.Where(s => s.FirstLane <= target.Lane && s.LastLane >= target.Lane).FirstOrDefault();
                var currentreader = readers.Where(r => r.Value.FirstLane == currentsettings.FirstLane).Select(r => r.Key).First();
                readers[currentreader] = currentsettings;
                for (int l = currentsettings.FirstLane; l <= currentsettings.LastLane; l++)
                {
                    var t = ((Target)targetPanel.GetControlFromPosition((l - 1) % 3, (l - 1) / 3));
                    t.TargetLocations = currentsettings.TargetLocations[l];
                }
            }
            calibrationWindow = null;
        }

        /// <summary>
        /// Opens the local web page in the default browser through shell execute.
        /// </summary>
        private void btnOpenBrowser_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(@"http://localhost:9905/#") { UseShellExecute = true });
        }

        private void btnWb_Click(object sender, EventArgs e)
        {
            sendWhiteBalance();
        }

        /// <summary>
        /// Called by the background loop in the constructor and by the WB button. Every control in
        /// targetPanel is a Target, placeholders included, so the cast in the loop holds.
        /// </summary>
        private void sendWhiteBalance()
        {
            foreach (Target t in targetPanel.Controls)
            {
                t.BalanceIfUnhit();
            }
        }

        /// <summary>
        /// Only pause changes here. The effect is applied in T_Hit and T_Reset.
        /// </summary>
        private void btnPause_CheckedChanged(object sender, EventArgs e)
        {
            pause = btnPause.Checked;
            if (pause)
                AddLogLine("PAUSED - will not save reads or send data to EQ");
            else
                AddLogLine("UNPAUSED - saving reads an sending data to EQ resumed");
        }

        /// <summary>
        /// Offers to set a missing NVR address first. The replay dialog opens only if an address
        /// exists afterwards, and it gets the live settings list and the same Hit and Reset
        /// handlers.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(Settings.Default.NVRIP) && MessageBox.Show("No NVR ip set, do you want to set it now??", "NVR", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                btnOutputSettings_Click(null, null);
            }
            if (!String.IsNullOrWhiteSpace(Settings.Default.NVRIP))
            {
                var frm = new ReplayInterval();
                frm.Settings = settings;
                frm.Hit += T_Hit;
                frm.Reset += T_Reset;
                frm.ShowDialog();
            }
        }

        private System.ComponentModel.IContainer components = null;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private TableLayoutPanel tableLayoutPanel3;
        private TextBox txtLog;
        private Panel panelTop;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblDeviceID;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnAddCamera;
        private Button btnSaveCameras;
        private Button btnOpenCameras;
        private Panel panel1;
        private Button btnRecalibrate;
        private Panel panel3;
        private CheckBox btnStart;
        private Panel panel2;
        private Button btnOutputSettings;
        private Panel panel4;
        private Button btnWb;
        private CheckBox btnPause;
        private Button btnReplay;
        private Panel pnlScroll;
        private TableLayoutPanel targetPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblStatus;
        private LiveShootingControl liveShooting1;

        /// <summary>
        /// components is not assigned in the code here, so the base Dispose does the remaining
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a three-column target grid, whose columns match the (i - 1) % 3
        /// mapping in addCamera, plus a side column for the event table, log and live-shooting
        /// panel. Save and Start stay disabled until addCamera runs.
        /// </summary>
        private void InitializeComponent()
        {
            saveFileDialog1 = new SaveFileDialog();
            openFileDialog1 = new OpenFileDialog();
            tableLayoutPanel3 = new TableLayoutPanel();
            txtLog = new TextBox();
            panelTop = new Panel();
            tableLayoutPanel2 = new TableLayoutPanel();
            lblDeviceID = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btnAddCamera = new Button();
            btnSaveCameras = new Button();
            btnOpenCameras = new Button();
            panel1 = new Panel();
            btnRecalibrate = new Button();
            panel3 = new Panel();
            btnStart = new CheckBox();
            panel2 = new Panel();
            btnOutputSettings = new Button();
            panel4 = new Panel();
            btnWb = new Button();
            btnPause = new CheckBox();
            btnReplay = new Button();
            pnlScroll = new Panel();
            targetPanel = new TableLayoutPanel();
            tableLayoutPanel1 = new TableLayoutPanel();
            lblStatus = new Label();
            liveShooting1 = new LiveShootingControl();
            tableLayoutPanel3.SuspendLayout();
            panelTop.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            pnlScroll.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(txtLog, 0, 1);
            tableLayoutPanel3.Controls.Add(panelTop, 0, 0);
            tableLayoutPanel3.Controls.Add(liveShooting1, 0, 2);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(1151, 47);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 3;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            tableLayoutPanel3.Size = new Size(279, 439);
            tableLayoutPanel3.TabIndex = 8;
            // 
            // txtLog
            // 
            txtLog.BackColor = SystemColors.HighlightText;
            txtLog.Dock = DockStyle.Fill;
            txtLog.Location = new Point(0, 146);
            txtLog.Margin = new Padding(0);
            txtLog.Multiline = true;
            txtLog.Name = "txtLog";
            txtLog.ReadOnly = true;
            txtLog.Size = new Size(279, 146);
            txtLog.TabIndex = 5;
            // 
            // panelTop
            // 
            panelTop.Controls.Add(tableLayoutPanel2);
            panelTop.Dock = DockStyle.Fill;
            panelTop.Location = new Point(4, 3);
            panelTop.Margin = new Padding(4, 3, 4, 3);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(271, 140);
            panelTop.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Dock = DockStyle.Bottom;
            tableLayoutPanel2.Location = new Point(0, 140);
            tableLayoutPanel2.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Size = new Size(271, 0);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // lblDeviceID
            // 
            lblDeviceID.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDeviceID.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            lblDeviceID.Location = new Point(1152, 1);
            lblDeviceID.Margin = new Padding(4, 0, 4, 0);
            lblDeviceID.Name = "lblDeviceID";
            lblDeviceID.Size = new Size(277, 42);
            lblDeviceID.TabIndex = 6;
            lblDeviceID.Text = "Loading...";
            lblDeviceID.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(btnAddCamera);
            flowLayoutPanel1.Controls.Add(btnSaveCameras);
            flowLayoutPanel1.Controls.Add(btnOpenCameras);
            flowLayoutPanel1.Controls.Add(panel1);
            flowLayoutPanel1.Controls.Add(btnRecalibrate);
            flowLayoutPanel1.Controls.Add(panel3);
            flowLayoutPanel1.Controls.Add(btnStart);
            flowLayoutPanel1.Controls.Add(panel2);
            flowLayoutPanel1.Controls.Add(btnOutputSettings);
            flowLayoutPanel1.Controls.Add(panel4);
            flowLayoutPanel1.Controls.Add(btnWb);
            flowLayoutPanel1.Controls.Add(btnPause);
            flowLayoutPanel1.Controls.Add(btnReplay);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(5, 4);
            flowLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(1138, 36);
            flowLayoutPanel1.TabIndex = 5;
            // 
            // btnAddCamera
            // 
            btnAddCamera.AutoSize = true;
            btnAddCamera.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnAddCamera.Location = new Point(4, 3);
            btnAddCamera.Margin = new Padding(4, 3, 4, 3);
            btnAddCamera.Name = "btnAddCamera";
            btnAddCamera.Size = new Size(81, 25);
            btnAddCamera.TabIndex = 0;
            btnAddCamera.Text = "Add camera";
            btnAddCamera.UseVisualStyleBackColor = true;
            btnAddCamera.Click += btnAddCamera_Click;
            // 
            // btnSaveCameras
            // 
            btnSaveCameras.Enabled = false;
            btnSaveCameras.Location = new Point(93, 3);
            btnSaveCameras.Margin = new Padding(4, 3, 4, 3);
            btnSaveCameras.Name = "btnSaveCameras";
            btnSaveCameras.Size = new Size(121, 27);
            btnSaveCameras.TabIndex = 3;
            btnSaveCameras.Text = "Save cameras";
            btnSaveCameras.UseVisualStyleBackColor = true;
            btnSaveCameras.Click += btnSaveCameras_Click;
            // 
            // btnOpenCameras
            // 
            btnOpenCameras.Location = new Point(222, 3);
            btnOpenCameras.Margin = new Padding(4, 3, 4, 3);
            btnOpenCameras.Name = "btnOpenCameras";
            btnOpenCameras.Size = new Size(120, 27);
            btnOpenCameras.TabIndex = 4;
            btnOpenCameras.Text = "Load Cameras";
            btnOpenCameras.UseVisualStyleBackColor = true;
            btnOpenCameras.Click += btnOpenCameras_Click;
            // 
            // panel1
            // 
            panel1.Location = new Point(350, 3);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(26, 27);
            panel1.TabIndex = 5;
            // 
            // btnRecalibrate
            // 
            btnRecalibrate.Location = new Point(384, 3);
            btnRecalibrate.Margin = new Padding(4, 3, 4, 3);
            btnRecalibrate.Name = "btnRecalibrate";
            btnRecalibrate.Size = new Size(120, 27);
            btnRecalibrate.TabIndex = 9;
            btnRecalibrate.Text = "Recalibrate";
            btnRecalibrate.UseVisualStyleBackColor = true;
            btnRecalibrate.Click += btnRecalibrate_Click;
            // 
            // panel3
            // 
            panel3.Location = new Point(512, 3);
            panel3.Margin = new Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new Size(26, 27);
            panel3.TabIndex = 6;
            // 
            // btnStart
            // 
            btnStart.Appearance = Appearance.Button;
            btnStart.AutoSize = true;
            btnStart.Enabled = false;
            btnStart.Location = new Point(546, 3);
            btnStart.Margin = new Padding(4, 3, 4, 3);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(84, 25);
            btnStart.TabIndex = 1;
            btnStart.Text = "Start reading";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // panel2
            // 
            panel2.Location = new Point(638, 3);
            panel2.Margin = new Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(26, 27);
            panel2.TabIndex = 6;
            // 
            // btnOutputSettings
            // 
            btnOutputSettings.AutoSize = true;
            btnOutputSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOutputSettings.Location = new Point(672, 3);
            btnOutputSettings.Margin = new Padding(4, 3, 4, 3);
            btnOutputSettings.Name = "btnOutputSettings";
            btnOutputSettings.Size = new Size(59, 25);
            btnOutputSettings.TabIndex = 2;
            btnOutputSettings.Text = "Settings";
            btnOutputSettings.UseVisualStyleBackColor = true;
            btnOutputSettings.Click += btnOutputSettings_Click;
            // 
            // panel4
            // 
            panel4.Location = new Point(739, 3);
            panel4.Margin = new Padding(4, 3, 4, 3);
            panel4.Name = "panel4";
            panel4.Size = new Size(26, 27);
            panel4.TabIndex = 7;
            // 
            // btnWb
            // 
            btnWb.AutoSize = true;
            btnWb.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnWb.Location = new Point(773, 3);
            btnWb.Margin = new Padding(4, 3, 4, 3);
            btnWb.Name = "btnWb";
            btnWb.Size = new Size(35, 25);
            btnWb.TabIndex = 10;
            btnWb.Text = "WB";
            btnWb.UseVisualStyleBackColor = true;
            btnWb.Click += btnWb_Click;
            // 
            // btnPause
            // 
            btnPause.Appearance = Appearance.Button;
            btnPause.AutoSize = true;
            btnPause.Location = new Point(816, 3);
            btnPause.Margin = new Padding(4, 3, 4, 3);
            btnPause.Name = "btnPause";
            btnPause.Size = new Size(48, 25);
            btnPause.TabIndex = 11;
            btnPause.Text = "Pause";
            btnPause.UseVisualStyleBackColor = true;
            btnPause.CheckedChanged += btnPause_CheckedChanged;
            // 
            // btnReplay
            // 
            btnReplay.Location = new Point(872, 3);
            btnReplay.Margin = new Padding(4, 3, 4, 3);
            btnReplay.Name = "btnReplay";
            btnReplay.Size = new Size(88, 27);
            btnReplay.TabIndex = 12;
            btnReplay.Text = "Replay";
            btnReplay.UseVisualStyleBackColor = true;
            btnReplay.Click += btnReplay_Click;
            // 
            // pnlScroll
            // 
            pnlScroll.Controls.Add(targetPanel);
            pnlScroll.Dock = DockStyle.Fill;
            pnlScroll.Location = new Point(5, 47);
            pnlScroll.Margin = new Padding(4, 3, 4, 3);
            pnlScroll.Name = "pnlScroll";
            pnlScroll.Size = new Size(1138, 439);
            pnlScroll.TabIndex = 3;
            // 
            // targetPanel
            // 
            targetPanel.AutoSize = true;
            targetPanel.ColumnCount = 3;
            targetPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33332F));
            targetPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            targetPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            targetPanel.Dock = DockStyle.Fill;
            targetPanel.Location = new Point(0, 0);
            targetPanel.Margin = new Padding(4, 3, 4, 3);
            targetPanel.Name = "targetPanel";
            targetPanel.RowCount = 10;
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            targetPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            targetPanel.Size = new Size(1138, 439);
            targetPanel.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 285F));
            tableLayoutPanel1.Controls.Add(lblStatus, 0, 2);
            tableLayoutPanel1.Controls.Add(pnlScroll, 0, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(lblDeviceID, 1, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(1434, 508);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblStatus
            // 
            lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(lblStatus, 2);
            lblStatus.Location = new Point(5, 490);
            lblStatus.Margin = new Padding(4, 0, 4, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(1424, 17);
            lblStatus.TabIndex = 1;
            lblStatus.Text = "Status...";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // liveShooting1
            // 
            liveShooting1.Dock = DockStyle.Fill;
            liveShooting1.Location = new Point(3, 295);
            liveShooting1.Name = "liveShooting1";
            liveShooting1.Size = new Size(273, 141);
            liveShooting1.TabIndex = 6;
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1434, 508);
            Controls.Add(tableLayoutPanel1);
            Margin = new Padding(4, 3, 4, 3);
            Name = "Main";
            Text = "GALRAZO";
            WindowState = FormWindowState.Maximized;
            FormClosing += Main_FormClosing;
            Load += Main_Load;
            Shown += Main_Shown;
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            pnlScroll.ResumeLayout(false);
            pnlScroll.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
