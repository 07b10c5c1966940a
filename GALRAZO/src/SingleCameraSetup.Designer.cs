namespace GALRAZO
{
    partial class SingleCameraSetup
    {
        private System.ComponentModel.IContainer components = null;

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
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            pbPreview = new PictureBox();
            panel2 = new Panel();
            btnSetArea = new Button();
            btnClear = new Button();
            label3 = new Label();
            nudThreshold = new NumericUpDown();
            lblTargetSize = new Label();
            nudTargetSize = new NumericUpDown();
            btnFindTargets = new Button();
            btnCancel = new Button();
            pbTarget = new PictureBox();
            btnNewSnapshot = new Button();
            btnSave = new Button();
            lblInstruction = new Label();
            pbZoom = new PictureBox();
            txtLastLane = new TextBox();
            label2 = new Label();
            txtFirstLane = new TextBox();
            label1 = new Label();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbPreview).BeginInit();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudThreshold).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudTargetSize).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbTarget).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbZoom).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 1);
            tableLayoutPanel1.Controls.Add(panel2, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 75F));
            tableLayoutPanel1.Size = new Size(1833, 743);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            panel1.AutoScroll = true;
            panel1.Controls.Add(pbPreview);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(4, 122);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(1825, 618);
            panel1.TabIndex = 0;
            panel1.Scroll += panel1_Scroll;
            panel1.Resize += panel1_Resize;
            // 
            // pbPreview
            // 
            pbPreview.Cursor = Cursors.Cross;
            pbPreview.Location = new Point(0, 0);
            pbPreview.Margin = new Padding(4, 3, 4, 3);
            pbPreview.Name = "pbPreview";
            pbPreview.Size = new Size(100, 50);
            pbPreview.SizeMode = PictureBoxSizeMode.AutoSize;
            pbPreview.TabIndex = 0;
            pbPreview.TabStop = false;
            pbPreview.Click += pbPreview_Click;
            pbPreview.Paint += pbPreview_Paint;
            pbPreview.MouseDown += pbPreview_MouseDown;
            pbPreview.MouseMove += pbPreview_MouseMove;
            pbPreview.MouseUp += pbPreview_MouseUp;
            // 
            // panel2
            // 
            panel2.AutoSize = true;
            panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel2.Controls.Add(btnSetArea);
            panel2.Controls.Add(btnClear);
            panel2.Controls.Add(label3);
            panel2.Controls.Add(nudThreshold);
            panel2.Controls.Add(lblTargetSize);
            panel2.Controls.Add(nudTargetSize);
            panel2.Controls.Add(btnFindTargets);
            panel2.Controls.Add(btnCancel);
            panel2.Controls.Add(pbTarget);
            panel2.Controls.Add(btnNewSnapshot);
            panel2.Controls.Add(btnSave);
            panel2.Controls.Add(lblInstruction);
            panel2.Controls.Add(pbZoom);
            panel2.Controls.Add(txtLastLane);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(txtFirstLane);
            panel2.Controls.Add(label1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(4, 3);
            panel2.Margin = new Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(1825, 113);
            panel2.TabIndex = 1;
            // 
            // btnSetArea
            // 
            btnSetArea.Location = new Point(9, 71);
            btnSetArea.Name = "btnSetArea";
            btnSetArea.Size = new Size(75, 23);
            btnSetArea.TabIndex = 17;
            btnSetArea.Text = "Set area (a)";
            btnSetArea.UseVisualStyleBackColor = true;
            btnSetArea.Click += btnSetArea_Click;
            // 
            // btnClear
            // 
            btnClear.Location = new Point(385, 39);
            btnClear.Margin = new Padding(4, 3, 4, 3);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(122, 27);
            btnClear.TabIndex = 16;
            btnClear.Text = "Clear detections (c)";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(9, 45);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(59, 15);
            label3.TabIndex = 14;
            label3.Text = "Threshold";
            // 
            // nudThreshold
            // 
            nudThreshold.Location = new Point(71, 42);
            nudThreshold.Margin = new Padding(4, 3, 4, 3);
            nudThreshold.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            nudThreshold.Name = "nudThreshold";
            nudThreshold.Size = new Size(68, 23);
            nudThreshold.TabIndex = 13;
            nudThreshold.Value = new decimal(new int[] { 140, 0, 0, 0 });
            nudThreshold.ValueChanged += nudThreshold_ValueChanged;
            // 
            // lblTargetSize
            // 
            lblTargetSize.AutoSize = true;
            lblTargetSize.Location = new Point(144, 45);
            lblTargetSize.Margin = new Padding(4, 0, 4, 0);
            lblTargetSize.Name = "lblTargetSize";
            lblTargetSize.Size = new Size(27, 15);
            lblTargetSize.TabIndex = 12;
            lblTargetSize.Text = "Size";
            // 
            // nudTargetSize
            // 
            nudTargetSize.Location = new Point(179, 42);
            nudTargetSize.Margin = new Padding(4, 3, 4, 3);
            nudTargetSize.Name = "nudTargetSize";
            nudTargetSize.Size = new Size(68, 23);
            nudTargetSize.TabIndex = 11;
            nudTargetSize.Value = new decimal(new int[] { 4, 0, 0, 0 });
            nudTargetSize.ValueChanged += nudTargetSize_ValueChanged;
            // 
            // btnFindTargets
            // 
            btnFindTargets.Location = new Point(255, 39);
            btnFindTargets.Margin = new Padding(4, 3, 4, 3);
            btnFindTargets.Name = "btnFindTargets";
            btnFindTargets.Size = new Size(122, 27);
            btnFindTargets.TabIndex = 10;
            btnFindTargets.Text = "Detect targets (d)";
            btnFindTargets.UseVisualStyleBackColor = true;
            btnFindTargets.Click += btnFindTargets_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(475, 6);
            btnCancel.Margin = new Padding(4, 3, 4, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(88, 27);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // pbTarget
            // 
            pbTarget.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pbTarget.BorderStyle = BorderStyle.FixedSingle;
            pbTarget.Location = new Point(1157, 6);
            pbTarget.Margin = new Padding(4, 3, 4, 3);
            pbTarget.Name = "pbTarget";
            pbTarget.Size = new Size(407, 104);
            pbTarget.SizeMode = PictureBoxSizeMode.Zoom;
            pbTarget.TabIndex = 8;
            pbTarget.TabStop = false;
            pbTarget.Paint += pbTarget_Paint;
            // 
            // btnNewSnapshot
            // 
            btnNewSnapshot.Location = new Point(251, 6);
            btnNewSnapshot.Margin = new Padding(4, 3, 4, 3);
            btnNewSnapshot.Name = "btnNewSnapshot";
            btnNewSnapshot.Size = new Size(122, 27);
            btnNewSnapshot.TabIndex = 7;
            btnNewSnapshot.Text = "Refresh image";
            btnNewSnapshot.UseVisualStyleBackColor = true;
            btnNewSnapshot.Click += btnNewSnapshot_Click;
            // 
            // btnSave
            // 
            btnSave.Location = new Point(380, 6);
            btnSave.Margin = new Padding(4, 3, 4, 3);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(88, 27);
            btnSave.TabIndex = 6;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // lblInstruction
            // 
            lblInstruction.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblInstruction.BorderStyle = BorderStyle.FixedSingle;
            lblInstruction.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblInstruction.Location = new Point(571, 5);
            lblInstruction.Margin = new Padding(4, 0, 4, 0);
            lblInstruction.Name = "lblInstruction";
            lblInstruction.Size = new Size(578, 104);
            lblInstruction.TabIndex = 5;
            lblInstruction.Text = "Set first and last lane";
            // 
            // pbZoom
            // 
            pbZoom.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pbZoom.BorderStyle = BorderStyle.FixedSingle;
            pbZoom.Location = new Point(1572, 5);
            pbZoom.Margin = new Padding(4, 3, 4, 3);
            pbZoom.Name = "pbZoom";
            pbZoom.Size = new Size(249, 104);
            pbZoom.SizeMode = PictureBoxSizeMode.StretchImage;
            pbZoom.TabIndex = 4;
            pbZoom.TabStop = false;
            pbZoom.Paint += pbZoom_Paint;
            // 
            // txtLastLane
            // 
            txtLastLane.Location = new Point(179, 8);
            txtLastLane.Margin = new Padding(4, 3, 4, 3);
            txtLastLane.Name = "txtLastLane";
            txtLastLane.Size = new Size(39, 23);
            txtLastLane.TabIndex = 3;
            txtLastLane.TextChanged += txtLastLane_TextChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(118, 12);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(53, 15);
            label2.TabIndex = 2;
            label2.Text = "Last lane";
            // 
            // txtFirstLane
            // 
            txtFirstLane.Location = new Point(71, 8);
            txtFirstLane.Margin = new Padding(4, 3, 4, 3);
            txtFirstLane.Name = "txtFirstLane";
            txtFirstLane.Size = new Size(39, 23);
            txtFirstLane.TabIndex = 1;
            txtFirstLane.TextChanged += txtFirstLane_TextChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(9, 12);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(54, 15);
            label1.TabIndex = 0;
            label1.Text = "First lane";
            // 
            // SingleCameraSetup
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1833, 743);
            Controls.Add(tableLayoutPanel1);
            KeyPreview = true;
            Margin = new Padding(4, 3, 4, 3);
            Name = "SingleCameraSetup";
            Text = "Configure camera";
            FormClosing += SingleCameraSetup_FormClosing;
            Shown += SingleCameraSetup_Shown;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbPreview).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudThreshold).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudTargetSize).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbTarget).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbZoom).EndInit();
            ResumeLayout(false);
        }

        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private PictureBox pbPreview;
        private Panel panel2;
        private TextBox txtLastLane;
        private Label label2;
        private TextBox txtFirstLane;
        private Label label1;
        private PictureBox pbZoom;
        private Label lblInstruction;
        private Button btnSave;
        private Button btnNewSnapshot;
        private PictureBox pbTarget;
        private Button btnCancel;
        private Button btnFindTargets;
        private NumericUpDown nudTargetSize;
        private Label lblTargetSize;
        private Label label3;
        private NumericUpDown nudThreshold;
        private Button btnClear;
        private Button btnSetArea;
    }
}
