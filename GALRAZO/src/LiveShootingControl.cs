/*
 * A Windows Forms control with a checkbox and a read-only log box is paired with a controller that
 * sends hit results to a public API in the background. SetController subscribes the control to the
 * controller's Log event, and toggling the checkbox calls SetActive. The controller receives hits
 * through Send, turns each into a LiveShooting record while active, and queues it. A worker task,
 * started in the constructor, takes records off the queue and posts them, putting failed ones
 * back. SetDeviceID must be called before records are sent, and Exit ends the worker loop.
 */
using Common;
using GALRAZO.Output;
using GALRAZO.Properties;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using Control = System.Windows.Forms.Control;

namespace GALRAZO
{
    public class LiveShootingControl : UserControl
    {
        private LiveShootingController liveShootingController;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox cbActive;
        private TextBox txtLog;

        public LiveShootingControl()
        {
            InitializeComponent();
        }

        internal void SetController(LiveShootingController liveShootingController)
        {
            this.liveShootingController = liveShootingController;

            // Log is raised both from the UI thread (SetActive) and from the worker task, so
            // InvokeRequired decides whether the append must be marshalled onto the control's
            // thread.
            liveShootingController.Log += (sender, e) =>
            {
                var appendLog = new Action(() =>
                {
                    // Each entry gets a local 24-hour timestamp, e.g. "14:05:09 Live shooting
                    // activated.".
                    txtLog.AppendText($"{DateTime.Now.ToString("HH:mm:ss")} {e.Data}{Environment.NewLine}");
                });
                if (InvokeRequired)
                {
                    Invoke(appendLog);
                }
                else
                {
                    appendLog();
                }
            };
        }

        private void cbActive_CheckedChanged(object sender, EventArgs e)
        {
            // SetController must have run before the user can toggle the box, or this field is
            // still null.
            liveShootingController.SetActive(cbActive.Checked);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            cbActive = new CheckBox();
            txtLog = new TextBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(cbActive, 0, 0);
            tableLayoutPanel1.Controls.Add(txtLog, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(348, 332);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // cbActive
            // 
            cbActive.AutoSize = true;
            cbActive.Location = new Point(3, 3);
            cbActive.Name = "cbActive";
            cbActive.Size = new Size(123, 19);
            cbActive.TabIndex = 0;
            cbActive.Text = "Send live shooting";
            cbActive.UseVisualStyleBackColor = true;
            cbActive.CheckedChanged += cbActive_CheckedChanged;
            // 
            // txtLog
            // 
            txtLog.Dock = DockStyle.Fill;
            txtLog.Location = new Point(3, 28);
            txtLog.Multiline = true;
            txtLog.Name = "txtLog";
            txtLog.ReadOnly = true;
            txtLog.Size = new Size(342, 301);
            txtLog.TabIndex = 1;
            // 
            // LiveShootingControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "LiveShootingControl";
            Size = new Size(348, 332);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }

    internal class LiveShootingController : IHitOutput
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LiveShootingController));
        private Task liveSendTransactionsTask;

        public event EventHandler<EventArgsT<string>> Log;

        public bool Active { get; private set; }

        public string DeviceID { get; private set; }

        public bool Exiting { get; private set; }

        internal void SetActive(bool active)
        {
            Active = active;
            Log?.Invoke(this, new EventArgsT<string>(active ? "Live shooting activated." : "Live shooting deactivated."));
        }

        private ConcurrentQueue<LiveShooting> liveTransactions = new ConcurrentQueue<LiveShooting>();
        private AutoResetEvent liveTransactionEvent = new AutoResetEvent(false);
        public LiveShootingController()
        {
            liveSendTransactionsTask = new Task(() => { liveSendTransactions(); });
            liveSendTransactionsTask.Start();
        }

        /// <summary>
        /// With an empty queue the loop waits up to 20 seconds for Send's signal; a timeout just
        /// loops round to recheck Exiting, so Exit can take up to that long to be noticed while
        /// idle.
        /// </summary>
        private void liveSendTransactions()
        {
            while (!Exiting)
            {
                if (liveTransactions.Count == 0)
                {
                    liveTransactionEvent.WaitOne(20000);
                }

                if (liveTransactions.TryDequeue(out LiveShooting liveShooting))
                {
                    try
                    {
                        Log?.Invoke(this, new EventArgsT<string>(string.Format("Sending (Live) {0}", $"Lane: {liveShooting.Lane} - {liveShooting.Flaps}{(liveShooting.Done ? " - Done" : "")}")));
                        // DeviceID comes from SetDeviceID; if it is still null, the upper-casing
                        // throws and the record goes through the retry path below.
                        using (var sr = new StreamReader(Common.DAO.PublicApi.Instance.AddLiveShootingTransaction(DeviceID.ToUpper(), liveShooting)))
                        {
                            var reply = sr.ReadToEnd();
                            // An empty reply body counts as success, and only replies other than
                            // "OK" reach the log.
                            if (reply == "") reply = "OK";
                            if (reply != "OK") Log?.Invoke(this, new EventArgsT<string>(string.Format("Reply {0}", reply)));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Could not add livetransaction {0}", ex);
                        // The failed record goes to the back of the queue, so records queued after
                        // it are sent first and their order can change; the one-second pause
                        // spaces out the retries.
                        liveTransactions.Enqueue(liveShooting);
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        /// <summary>
        /// Trims leading zero hours and minutes and then leading zeros, keeping tenths: 00:01:05.38
        /// gives "01:05.3" and then "1:05.3"; 00:00:00.4 gives "00.4", then ".4", and finally
        /// "0.4". A null input returns null.
        /// </summary>
        private static string formatUsedTime(TimeSpan? time)
        {
            var retVal = time?.ToString("hh\":\"mm\":\"ss\".\"f");
            if (retVal?.StartsWith("00:00:") == true)
            {
                retVal = retVal.Substring(6);
            }
            else if (retVal?.StartsWith("00:") == true)
            {
                retVal = retVal.Substring(3);
            }

            retVal = retVal?.TrimStart('0');

            if (retVal?.StartsWith(".") == true)
            {
                retVal = "0" + retVal;
            }

            return retVal;
        }

        public void Send(EventArgsHit hit)
        {
            if (!Active) return;

            // Flaps inverts the hit string through a temporary '#', so "10110" becomes "01001".
            // ActionTime is the gap since the previous hit, and UsedTime is the time since the
            // start.
            var liveShooting = new LiveShooting
            {
                Flaps = hit.Hits.Replace('1', '#').Replace('0', '1').Replace('#', '0'),
                Lane = hit.Lane,
                Number = 0,
                Done = hit.TargetNumber == 0,
                Time = hit.Time,
                ActionTime = formatUsedTime(hit.LastHitTime - hit.PrevHitTime),
                UsedTime = formatUsedTime(hit.LastHitTime - hit.StartTime),
                Shots = -1,
                ShotOrder = string.Empty
            };

            // Records for target number 0 are built but never queued.
            if (liveShooting.Done) return;

            liveTransactions.Enqueue(liveShooting);
            // Wakes the worker if it is waiting on an empty queue.
            liveTransactionEvent.Set();
        }

        public void Stop()
        {
        }

        internal void SetDeviceID(string deviceID)
        {
            DeviceID = deviceID.ToUpperInvariant();
        }

        internal void Exit()
        {
            // Only sets the flag; the worker finishes its current wait or send before the loop
            // ends.
            Exiting = true;
        }
    }
}
