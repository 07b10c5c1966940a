using System.ComponentModel;

namespace GALRAZO
{
    /// <summary>
    /// Shows a lane's latest cropped frame with buttons that nudge the lane's points one pixel and
    /// a box that sets the lane's angle in degrees.
    /// </summary>
    public class TargetFineTune : UserControl
    {
        public event EventHandler<EventArgsT<Point>> Tune;
        public event EventHandler<EventArgsT<int>> AngleChanged;

        private int lane;
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblLane;
        private PictureBox pbLive;
        private Button btnUp;
        private Button btnDown;
        private Button btnLeft;
        private Button btnRight;
        private NumericUpDown nudAngle;

        public TargetFineTune()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden keeps the designer from serializing Lane; setting it also updates the label.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Lane
        {
            get { return lane; }
            set
            {
                lane = value;
                lblLane.Text = lane.ToString();
            }
        }

        /// <summary>
        /// Takes ownership of the bitmap and shows it; the one it replaces is disposed.
        /// </summary>
        internal void addFrame(Bitmap bitmap, DateTime time)
        {
            // Checked first so a frame arriving after disposal is still released.
            if (IsDisposed)
            {
                bitmap.Dispose();
                return;
            }
            // Frames may arrive on another thread; BeginInvoke queues the call on the UI thread
            // without waiting.
            if (pbLive.InvokeRequired)
            {
                pbLive.BeginInvoke(new MethodInvoker(() => addFrame(bitmap, time)));
                return;
            }
            // The old image is disposed only once the box holds the new one, so a disposed bitmap
            // is never painted.
            var old = pbLive.Image;
            pbLive.Image = bitmap;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// Offsets are in screen coordinates, so up is negative Y.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            Tune?.Invoke(this, new EventArgsT<Point>(new Point(0, -1)));
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            Tune?.Invoke(this, new EventArgsT<Point>(new Point(0, 1)));
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            Tune?.Invoke(this, new EventArgsT<Point>(new Point(-1, 0)));
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            Tune?.Invoke(this, new EventArgsT<Point>(new Point(1, 0)));
        }

        /// <summary>
        /// The range is -45 to 45 whole degrees, so the cast loses nothing.
        /// </summary>
        private void nudAngle_ValueChanged(object sender, EventArgs e)
        {
            AngleChanged?.Invoke(this, new EventArgsT<int>((int)nudAngle.Value));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lblLane = new Label();
            this.pbLive = new PictureBox();
            this.btnUp = new Button();
            this.btnDown = new Button();
            this.btnLeft = new Button();
            this.btnRight = new Button();
            this.nudAngle = new NumericUpDown();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.pbLive)).BeginInit();
            ((ISupportInitialize)(this.nudAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblLane, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pbLive, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnUp, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnDown, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnLeft, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnRight, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.nudAngle, 6, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(500, 60);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblLane
            // 
            this.lblLane.AutoSize = true;
            this.lblLane.Font = new Font("Consolas", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLane.Location = new Point(3, 3);
            this.lblLane.MinimumSize = new Size(34, 24);
            this.lblLane.Name = "lblLane";
            this.lblLane.Size = new Size(34, 24);
            this.lblLane.TabIndex = 0;
            this.lblLane.Text = "00";
            // 
            // pbLive
            // 
            this.pbLive.Dock = DockStyle.Fill;
            this.pbLive.MinimumSize = new Size(10, 10);
            this.pbLive.Name = "pbLive";
            this.pbLive.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbLive.TabIndex = 1;
            this.pbLive.TabStop = false;
            // 
            // btnUp
            // 
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new Size(28, 25);
            this.btnUp.TabIndex = 2;
            this.btnUp.Text = "↑";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new Size(28, 25);
            this.btnDown.TabIndex = 3;
            this.btnDown.Text = "↓";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new EventHandler(this.btnDown_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new Size(28, 25);
            this.btnLeft.TabIndex = 4;
            this.btnLeft.Text = "←";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new EventHandler(this.btnLeft_Click);
            // 
            // btnRight
            // 
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new Size(28, 25);
            this.btnRight.TabIndex = 5;
            this.btnRight.Text = "→";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new EventHandler(this.btnRight_Click);
            // 
            // nudAngle
            // 
            this.nudAngle.Minimum = -45;
            this.nudAngle.Maximum = 45;
            this.nudAngle.Name = "nudAngle";
            this.nudAngle.Size = new Size(45, 23);
            this.nudAngle.TabIndex = 6;
            this.nudAngle.ValueChanged += new EventHandler(this.nudAngle_ValueChanged);
            // 
            // TargetFineTune
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new Size(10, 10);
            this.Name = "TargetFineTune";
            this.Size = new Size(500, 60);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.pbLive)).EndInit();
            ((ISupportInitialize)(this.nudAngle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
