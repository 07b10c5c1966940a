/*
 * A form that replays a chosen span of recorded video from one camera and runs it through per-lane
 * targets. On Replay, a background task logs in to the NVR, starts an export job, polls it until
 * done, writes the downloaded bytes to a temp file and plays that file through a camera reader.
 * Each frame is cut into one crop per lane and handed to that lane's Target, whose hits and resets
 * are logged and raised again as this form's events. The task and the frame handler share
 * currentSettings and targets, so addCamera must fill targets before the reader starts.
 */
using GALRAZO.Camera;
using GALRAZO.Properties;
using Newtonsoft.Json;
using NVRReader;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GALRAZO
{
    public class ReplayInterval : Form
    {
        /// <summary>
        /// One Target per lane, in order from FirstLane up, so index 0 is FirstLane; filled by
        /// addCamera and cleared after each replay.
        /// </summary>
        private List<Target> targets = new List<Target>();

        /// <summary>
        /// Raised again from each Target's Hit, with this form as sender.
        /// </summary>
        public event EventHandler<EventArgsHit> Hit;

        public event EventHandler<EventArgsHit> Reset;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button btnReplay;
        private Panel panel1;
        private ProgressBar progressBar;
        private Label lblProgress;
        private TextBox txtLog;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private ComboBox cbCamera;

        public ReplayInterval()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set before the form is shown; the combo box lists the entries in this order, so its
        /// SelectedIndex indexes straight into this list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<CameraSettings> Settings { get; set; }

        /// <summary>
        /// A JSON copy of the chosen entry, so pointing Url at the temp file leaves the entry in
        /// Settings unchanged.
        /// </summary>
        private CameraSettings currentSettings;

        private void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                // The pickers show times only; the span asked for is today at those times.
                var from = DateTime.Today.Add(dtpFrom.Value.TimeOfDay);
                var to = DateTime.Today.Add(this.dtpTo.Value.TimeOfDay);
                var cameraurl = Settings[cbCamera.SelectedIndex].Url;
                // Picks the first entry whose Url matches, which is the selected one unless an
                // earlier entry has the same Url.
                currentSettings = JsonConvert.DeserializeObject<CameraSettings>(
                    JsonConvert.SerializeObject(Settings.Where(s => s.Url == cameraurl).First()));
                // Stays disabled until the task's finally block, so a second replay cannot start
                // while targets and currentSettings are in use.
                btnReplay.Enabled = false;
                cbCamera.Enabled = false;
                dtpFrom.Enabled = false;
                dtpTo.Enabled = false;

                Task.Factory.StartNew(() =>
                {
                    string tempfile = null;
                    var file = this.currentSettings.Url;
                    try
                    {
                        setProgress(0, "Authenticating with NVR");
                        NVRReader.NVRReader.Login(Properties.Settings.Default.NVRIP, Properties.Settings.Default.NVRUSER, Properties.Settings.Default.NVRPASS);
                        setProgress(20, "Startig job");
                        // Length is whole seconds, truncated: 10:00:00 to 10:00:10 gives 10.
                        var jobid = NVRReader.NVRReader.StartExport(cameraurl, from, (int)(to - from).TotalSeconds);

                        setProgress(40, "Generating videofile");
                        // Polls every half second; the loop ends only when CheckJob returns true.
                        while (!NVRReader.NVRReader.CheckJob(jobid))
                        {
                            Thread.Sleep(500);
                        }
                        setProgress(60, "Saving videofile to disk");
                        var result = NVRReader.NVRReader.DownloadJob(jobid);

                        tempfile = Path.GetTempFileName();
                        File.WriteAllBytes(tempfile, result);

                        setProgress(80, "Playing");

                        // Targets are built before the reader starts so the first Frame event
                        // finds one per lane.
                        addCamera(currentSettings);
                        currentSettings.Url = tempfile;
                        var reader = CameraFactory.getReader(currentSettings);
                        reader.FileStartTime = from;
                        reader.Settings = currentSettings;
                        reader.Log += cameraReader_Log;
                        reader.Frame += cameraReader_Frame;

                        // Blocks the task until the reader raises CameraConnected with Connected
                        // false, which ends playback.
                        var wait = new ManualResetEvent(false);
                        reader.CameraConnected += (s, v) =>
                        {
                            if (!v.Connected)
                                wait.Set();
                        };
                        reader.Start();
                        wait.WaitOne();
                        // Each target finishes its queued frames before the list is cleared.
                        foreach(var t in targets)
                        {
                            t.RunToEmptyQueue();
                        }
                        targets.Clear();
                        setProgress(100, "Done");

                    }
                    catch (Exception ex)
                    {
                        AddLogLine(DateTime.Now.ToLongTimeString() + " Could not replay " + ex.Message);
                        MessageBox.Show("Could not replay " + ex.Message);
                    }
                    finally
                    {
                        // Deletes the temp file, puts the camera Url back in the copy and
                        // re-enables the controls on the UI thread, on success or failure.
                        if (tempfile != null && File.Exists(tempfile))
                        {
                            File.Delete(tempfile);
                        }
                        currentSettings.Url = file;
                        targets.Clear();

                        dtpFrom.Invoke(new MethodInvoker(() =>
                        {
                            btnReplay.Enabled = true;
                            cbCamera.Enabled = true;
                            dtpFrom.Enabled = true;
                            dtpTo.Enabled = true;
                        }));
                    }

                });
            }
            catch (Exception ex)
            {
                AddLogLine(DateTime.Now.ToLongTimeString() + " Can't replay " + ex.Message);
                MessageBox.Show("Can't replay " + ex.Message);
            }
        }

        /// <summary>
        /// Called from the worker; when off the UI thread it re-invokes itself there. percent must
        /// fit the bar's range, 0 to 100 by default.
        /// </summary>
        private void setProgress(int percent, String task)
        {
            if (lblProgress.InvokeRequired)
            {
                lblProgress.Invoke(new MethodInvoker(() => setProgress(percent, task)));
                return;
            }
            lblProgress.Text = task;
            progressBar.Value = percent;
            AddLogLine(DateTime.Now.ToLongTimeString() +" "+ task);
        }

        private void cameraReader_Frame(object sender, EventArgsFrame e)
        {
            var settings = currentSettings;
            // Lanes are walked from last to first; a lane whose target has Failed is skipped for
            // the rest of the replay.
            for (int lane = settings.LastLane; lane >= settings.FirstLane; lane--)
            {
                // Needs LastLane - FirstLane + 1 targets, as built by addCamera from FirstLane up.
                var target = targets[lane - settings.FirstLane];

                if (target.Failed)
                    continue;
                var leftPoint = settings.TargetLocations[lane].First();
                var rightPoint = settings.TargetLocations[lane].Last();
                // The crop size comes from the distance between a lane's first and last points.
                // With a span of 204 pixels, width is 204 / 102 * 134 = 268, height is 268 / 134 *
                // 34 = 68 and halffoot is 268 / 134 * 16 = 32.
                double width = (rightPoint.X - leftPoint.X) / 102d * 134;
                double height = width / 134 * 34;
                double halffoot = (width / 134) * 16;
                try
                {
                    // The left edge is halffoot left of point 0 and the crop is centred vertically
                    // on point 2, so each lane needs at least three points.
                    var rect = new Rectangle((int)(settings.TargetLocations[lane][0].X - halffoot),
                        (int)(settings.TargetLocations[lane][2].Y - (height / 2)), (int)width, (int)height);
                    // Both the crop and its copy are disposed as soon as addFrame returns.
                    using (var crop = e.Bitmap.Clone(rect, e.Bitmap.PixelFormat))
                    using (var bmp = new Bitmap(crop))
                    {
                        // The crop's top-left corner is passed in whole-frame coordinates.
                        target.addFrame(bmp, e.Time, new Point(rect.Left, rect.Top));
                    }
                }
                catch (Exception ex)
                {
                    AddLogLine($"Error reading data for lane {lane}, have viewing window changed? {ex}\r\nRECALIBRATE");
                    target.Failed = true;
                }
            }
        }

        void cameraReader_Log(object sender, EventArgsLog e)
        {
            AddLogLine($"{DateTime.Now.ToLongTimeString()} {e.Text}");
        }

        void AddLogLine(string txt)
        {
            // Always goes through Invoke, so it can be called from the worker, reader or UI
            // thread.
            txtLog.Invoke(new MethodInvoker(() =>
            {
                txtLog.AppendText($"{txt}\r\n");
            }));
        }

        private void addCamera(CameraSettings settings)
        {
            // Lanes run inclusive from FirstLane to LastLane; each target gets that lane's point
            // list from TargetLocations.
            for (int lane = settings.FirstLane; lane <= settings.LastLane; lane++)
            {
                Target t = new Target();
                t.Lane = lane;
                t.Dock = DockStyle.Fill;
                t.MinimumSize = new Size();
                t.VASTServer = settings.VASTServer;
                t.VASTCameraID = settings.VASTCameraID;

                t.TargetLocations = settings.TargetLocations[lane];
                t.Hit += t_Hit;
                t.Reset += t_Reset;
                targets.Add(t);
            }
        }

        void t_Hit(object sender, EventArgsHit e)
        {
            // Logs the hit and passes the same event args on to this form's subscribers.
            var txt = $"{e.Time.ToString("HH:mm:ss")} Lane {e.Lane} hit on target {e.TargetNumber}";
            AddLogLine(txt);
            Hit?.Invoke(this, e);
        }

        void t_Reset(object sender, EventArgsHit e)
        {
            var txt = $"{e.Time.ToString("HH:mm:ss")} Lane {e.Lane} reset hits: {e.Hits}";
            AddLogLine(txt);
            Reset?.Invoke(this, e);
        }

        private void ReplayInterval_Shown(object sender, EventArgs e)
        {
            foreach (var camera in Settings)
            {
                // Each item reads "FirstLane - LastLane Url", added in Settings order.
                cbCamera.Items.Add($"{camera.FirstLane} - {camera.LastLane} {camera.Url}");
            }
            // Selects the first camera, so a replay has a camera index from the start.
            cbCamera.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Three rows: the camera and time controls, then the progress label and bar, then the log,
        /// which takes the remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.btnReplay = new Button();
            this.panel1 = new Panel();
            this.progressBar = new ProgressBar();
            this.lblProgress = new Label();
            this.txtLog = new TextBox();
            this.dtpFrom = new DateTimePicker();
            this.dtpTo = new DateTimePicker();
            this.cbCamera = new ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtLog, 0, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(800, 450);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.cbCamera);
            this.flowLayoutPanel1.Controls.Add(this.label3);
            this.flowLayoutPanel1.Controls.Add(this.dtpFrom);
            this.flowLayoutPanel1.Controls.Add(this.label4);
            this.flowLayoutPanel1.Controls.Add(this.dtpTo);
            this.flowLayoutPanel1.Controls.Add(this.btnReplay);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(794, 32);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 5);
            this.label2.Margin = new Padding(3, 5, 3, 4);
            this.label2.MinimumSize = new Size(0, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Camera";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(283, 5);
            this.label3.Margin = new Padding(3, 5, 3, 4);
            this.label3.MinimumSize = new Size(0, 20);
            this.label3.Name = "label3";
            this.label3.Size = new Size(30, 20);
            this.label3.TabIndex = 4;
            this.label3.Text = "From";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(392, 5);
            this.label4.Margin = new Padding(3, 5, 3, 4);
            this.label4.MinimumSize = new Size(0, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(20, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "To";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnReplay
            // 
            this.btnReplay.Location = new Point(491, 3);
            this.btnReplay.Name = "btnReplay";
            this.btnReplay.Size = new Size(75, 23);
            this.btnReplay.TabIndex = 8;
            this.btnReplay.Text = "Replay";
            this.btnReplay.UseVisualStyleBackColor = true;
            this.btnReplay.Click += new EventHandler(this.btnReplay_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.lblProgress);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(794, 56);
            this.panel1.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(9, 30);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(776, 23);
            this.progressBar.Step = 1;
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 1;
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblProgress.Location = new Point(9, 4);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(776, 23);
            this.lblProgress.TabIndex = 0;
            this.lblProgress.Text = "Generating video";
            this.lblProgress.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtLog
            // 
            this.txtLog.Dock = DockStyle.Fill;
            this.txtLog.Location = new Point(3, 103);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new Size(794, 344);
            this.txtLog.TabIndex = 2;
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = DateTimePickerFormat.Time;
            this.dtpFrom.Location = new Point(319, 5);
            this.dtpFrom.Margin = new Padding(3, 5, 3, 4);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.ShowUpDown = true;
            this.dtpFrom.Size = new Size(67, 20);
            this.dtpFrom.TabIndex = 9;
            this.dtpFrom.Value = new DateTime(2019, 1, 3, 10, 0, 0, 0);
            // 
            // dtpTo
            // 
            this.dtpTo.Format = DateTimePickerFormat.Time;
            this.dtpTo.Location = new Point(418, 5);
            this.dtpTo.Margin = new Padding(3, 5, 3, 4);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.ShowUpDown = true;
            this.dtpTo.Size = new Size(67, 20);
            this.dtpTo.TabIndex = 10;
            this.dtpTo.Value = new DateTime(2019, 1, 3, 10, 0, 10, 0);
            // 
            // cbCamera
            // 
            this.cbCamera.FormattingEnabled = true;
            this.cbCamera.Location = new Point(52, 5);
            this.cbCamera.Margin = new Padding(3, 5, 3, 4);
            this.cbCamera.Name = "cbCamera";
            this.cbCamera.Size = new Size(225, 21);
            this.cbCamera.TabIndex = 11;
            // 
            // ReplayInterval
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ReplayInterval";
            this.Text = "Replay interval";
            this.Shown += new EventHandler(this.ReplayInterval_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
