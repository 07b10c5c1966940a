namespace GALRAZO
{
    partial class CameraSetup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpSetup = new System.Windows.Forms.TabPage();
            this.lblReaderHelp = new System.Windows.Forms.Label();
            this.txtSetUpLog = new System.Windows.Forms.TextBox();
            this.pbTest = new System.Windows.Forms.PictureBox();
            this.cbReader = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtVASTCamera = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtVASTServer = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtGap = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtLastLane = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFirstLane = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tpCalibrate = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbPreview = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nudZoom = new System.Windows.Forms.NumericUpDown();
            this.rbZoom = new System.Windows.Forms.RadioButton();
            this.rbFit = new System.Windows.Forms.RadioButton();
            this.rbFull = new System.Windows.Forms.RadioButton();
            this.cbDumpFrames = new System.Windows.Forms.CheckBox();
            this.btnSetLM = new System.Windows.Forms.Button();
            this.txtLM = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnSetRM = new System.Windows.Forms.Button();
            this.txtRM = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbVertical = new System.Windows.Forms.CheckBox();
            this.cbHorizontal = new System.Windows.Forms.CheckBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.pbZoom = new System.Windows.Forms.PictureBox();
            this.tpFineTune = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlScroll = new System.Windows.Forms.Panel();
            this.targetPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tpSetup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTest)).BeginInit();
            this.tpCalibrate.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoom)).BeginInit();
            this.tpFineTune.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlScroll.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpSetup);
            this.tabControl1.Controls.Add(this.tpCalibrate);
            this.tabControl1.Controls.Add(this.tpFineTune);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1111, 578);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tpSetup
            // 
            this.tpSetup.Controls.Add(this.lblReaderHelp);
            this.tpSetup.Controls.Add(this.txtSetUpLog);
            this.tpSetup.Controls.Add(this.pbTest);
            this.tpSetup.Controls.Add(this.cbReader);
            this.tpSetup.Controls.Add(this.label10);
            this.tpSetup.Controls.Add(this.txtVASTCamera);
            this.tpSetup.Controls.Add(this.label9);
            this.tpSetup.Controls.Add(this.txtVASTServer);
            this.tpSetup.Controls.Add(this.label8);
            this.tpSetup.Controls.Add(this.txtWidth);
            this.tpSetup.Controls.Add(this.label4);
            this.tpSetup.Controls.Add(this.txtGap);
            this.tpSetup.Controls.Add(this.label5);
            this.tpSetup.Controls.Add(this.txtLastLane);
            this.tpSetup.Controls.Add(this.label3);
            this.tpSetup.Controls.Add(this.txtFirstLane);
            this.tpSetup.Controls.Add(this.label2);
            this.tpSetup.Controls.Add(this.btnTest);
            this.tpSetup.Controls.Add(this.txtURL);
            this.tpSetup.Controls.Add(this.label1);
            this.tpSetup.Location = new System.Drawing.Point(4, 22);
            this.tpSetup.Name = "tpSetup";
            this.tpSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tpSetup.Size = new System.Drawing.Size(1103, 552);
            this.tpSetup.TabIndex = 0;
            this.tpSetup.Text = "Setup";
            this.tpSetup.UseVisualStyleBackColor = true;
            // 
            // lblReaderHelp
            // 
            this.lblReaderHelp.AutoSize = true;
            this.lblReaderHelp.Location = new System.Drawing.Point(226, 10);
            this.lblReaderHelp.Name = "lblReaderHelp";
            this.lblReaderHelp.Size = new System.Drawing.Size(396, 13);
            this.lblReaderHelp.TabIndex = 19;
            this.lblReaderHelp.Text = "Aforge is best for mpeg stream, Emgu for H.26X (ex. rtsp://192.168.0.113/live.sdp" +
                ")";
            // 
            // txtSetUpLog
            // 
            this.txtSetUpLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSetUpLog.Location = new System.Drawing.Point(759, 7);
            this.txtSetUpLog.Multiline = true;
            this.txtSetUpLog.Name = "txtSetUpLog";
            this.txtSetUpLog.ReadOnly = true;
            this.txtSetUpLog.Size = new System.Drawing.Size(336, 229);
            this.txtSetUpLog.TabIndex = 18;
            // 
            // pbTest
            // 
            this.pbTest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbTest.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbTest.Location = new System.Drawing.Point(11, 246);
            this.pbTest.Name = "pbTest";
            this.pbTest.Size = new System.Drawing.Size(1084, 298);
            this.pbTest.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbTest.TabIndex = 17;
            this.pbTest.TabStop = false;
            // 
            // cbReader
            // 
            this.cbReader.FormattingEnabled = true;
            this.cbReader.Items.AddRange(new object[] {
            "AForge",
            "Emgu"});
            this.cbReader.Location = new System.Drawing.Point(99, 7);
            this.cbReader.Name = "cbReader";
            this.cbReader.Size = new System.Drawing.Size(121, 21);
            this.cbReader.TabIndex = 16;
            this.cbReader.SelectedIndexChanged += new System.EventHandler(this.cbReader_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 10);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(42, 13);
            this.label10.TabIndex = 15;
            this.label10.Text = "Reader";
            // 
            // txtVASTCamera
            // 
            this.txtVASTCamera.Location = new System.Drawing.Point(99, 220);
            this.txtVASTCamera.Name = "txtVASTCamera";
            this.txtVASTCamera.Size = new System.Drawing.Size(53, 20);
            this.txtVASTCamera.TabIndex = 14;
            this.txtVASTCamera.Text = "0";
            this.txtVASTCamera.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 223);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(71, 13);
            this.label9.TabIndex = 13;
            this.label9.Text = "VASTCamera";
            // 
            // txtVASTServer
            // 
            this.txtVASTServer.Location = new System.Drawing.Point(99, 194);
            this.txtVASTServer.Name = "txtVASTServer";
            this.txtVASTServer.Size = new System.Drawing.Size(493, 20);
            this.txtVASTServer.TabIndex = 12;
            this.txtVASTServer.Text = "127.0.0.1";
            this.txtVASTServer.TextChanged += new System.EventHandler(this.txtVASTServer_TextChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 197);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(66, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "VASTServer";
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(99, 138);
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(53, 20);
            this.txtWidth.TabIndex = 10;
            this.txtWidth.Text = "134";
            this.txtWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 141);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Width (cm)";
            // 
            // txtGap
            // 
            this.txtGap.Location = new System.Drawing.Point(99, 112);
            this.txtGap.Name = "txtGap";
            this.txtGap.Size = new System.Drawing.Size(53, 20);
            this.txtGap.TabIndex = 8;
            this.txtGap.Text = "0";
            this.txtGap.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 115);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Gap (cm)";
            // 
            // txtLastLane
            // 
            this.txtLastLane.Location = new System.Drawing.Point(99, 86);
            this.txtLastLane.Name = "txtLastLane";
            this.txtLastLane.Size = new System.Drawing.Size(53, 20);
            this.txtLastLane.TabIndex = 6;
            this.txtLastLane.Text = "1";
            this.txtLastLane.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 89);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "LastLane";
            // 
            // txtFirstLane
            // 
            this.txtFirstLane.Location = new System.Drawing.Point(99, 60);
            this.txtFirstLane.Name = "txtFirstLane";
            this.txtFirstLane.Size = new System.Drawing.Size(53, 20);
            this.txtFirstLane.TabIndex = 4;
            this.txtFirstLane.Text = "1";
            this.txtFirstLane.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "First lane";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(598, 32);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(155, 23);
            this.btnTest.TabIndex = 2;
            this.btnTest.Text = "Test / show preview";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // txtURL
            // 
            this.txtURL.Location = new System.Drawing.Point(99, 34);
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = new System.Drawing.Size(493, 20);
            this.txtURL.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Camera URL";
            // 
            // tpCalibrate
            // 
            this.tpCalibrate.Controls.Add(this.panel1);
            this.tpCalibrate.Controls.Add(this.groupBox1);
            this.tpCalibrate.Controls.Add(this.cbDumpFrames);
            this.tpCalibrate.Controls.Add(this.btnSetLM);
            this.tpCalibrate.Controls.Add(this.txtLM);
            this.tpCalibrate.Controls.Add(this.label7);
            this.tpCalibrate.Controls.Add(this.btnSetRM);
            this.tpCalibrate.Controls.Add(this.txtRM);
            this.tpCalibrate.Controls.Add(this.label6);
            this.tpCalibrate.Controls.Add(this.cbVertical);
            this.tpCalibrate.Controls.Add(this.cbHorizontal);
            this.tpCalibrate.Controls.Add(this.txtLog);
            this.tpCalibrate.Controls.Add(this.pbZoom);
            this.tpCalibrate.Location = new System.Drawing.Point(4, 22);
            this.tpCalibrate.Name = "tpCalibrate";
            this.tpCalibrate.Padding = new System.Windows.Forms.Padding(3);
            this.tpCalibrate.Size = new System.Drawing.Size(1103, 552);
            this.tpCalibrate.TabIndex = 1;
            this.tpCalibrate.Text = "Calibrate";
            this.tpCalibrate.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pbPreview);
            this.panel1.Location = new System.Drawing.Point(12, 124);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1083, 422);
            this.panel1.TabIndex = 15;
            // 
            // pbPreview
            // 
            this.pbPreview.Cursor = System.Windows.Forms.Cursors.Cross;
            this.pbPreview.Location = new System.Drawing.Point(3, 3);
            this.pbPreview.Name = "pbPreview";
            this.pbPreview.Size = new System.Drawing.Size(581, 237);
            this.pbPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbPreview.TabIndex = 1;
            this.pbPreview.TabStop = false;
            this.pbPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pbPreview_Paint);
            this.pbPreview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseClick);
            this.pbPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseDown);
            this.pbPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseMove);
            this.pbPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbPreview_MouseUp);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.nudZoom);
            this.groupBox1.Controls.Add(this.rbZoom);
            this.groupBox1.Controls.Add(this.rbFit);
            this.groupBox1.Controls.Add(this.rbFull);
            this.groupBox1.Location = new System.Drawing.Point(699, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(244, 100);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Zoom";
            // 
            // nudZoom
            // 
            this.nudZoom.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudZoom.Location = new System.Drawing.Point(65, 66);
            this.nudZoom.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nudZoom.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudZoom.Name = "nudZoom";
            this.nudZoom.Size = new System.Drawing.Size(120, 20);
            this.nudZoom.TabIndex = 3;
            this.nudZoom.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudZoom.ValueChanged += new System.EventHandler(this.nudZoom_ValueChanged);
            // 
            // rbZoom
            // 
            this.rbZoom.AutoSize = true;
            this.rbZoom.Location = new System.Drawing.Point(7, 66);
            this.rbZoom.Name = "rbZoom";
            this.rbZoom.Size = new System.Drawing.Size(52, 17);
            this.rbZoom.TabIndex = 2;
            this.rbZoom.Text = "Zoom";
            this.rbZoom.UseVisualStyleBackColor = true;
            this.rbZoom.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // rbFit
            // 
            this.rbFit.AutoSize = true;
            this.rbFit.Location = new System.Drawing.Point(7, 43);
            this.rbFit.Name = "rbFit";
            this.rbFit.Size = new System.Drawing.Size(36, 17);
            this.rbFit.TabIndex = 1;
            this.rbFit.Text = "Fit";
            this.rbFit.UseVisualStyleBackColor = true;
            this.rbFit.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // rbFull
            // 
            this.rbFull.AutoSize = true;
            this.rbFull.Checked = true;
            this.rbFull.Location = new System.Drawing.Point(7, 20);
            this.rbFull.Name = "rbFull";
            this.rbFull.Size = new System.Drawing.Size(41, 17);
            this.rbFull.TabIndex = 0;
            this.rbFull.TabStop = true;
            this.rbFull.Text = "Full";
            this.rbFull.UseVisualStyleBackColor = true;
            this.rbFull.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // cbDumpFrames
            // 
            this.cbDumpFrames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDumpFrames.AutoSize = true;
            this.cbDumpFrames.Location = new System.Drawing.Point(605, 18);
            this.cbDumpFrames.Name = "cbDumpFrames";
            this.cbDumpFrames.Size = new System.Drawing.Size(88, 17);
            this.cbDumpFrames.TabIndex = 13;
            this.cbDumpFrames.Text = "DumpFrames";
            this.cbDumpFrames.UseVisualStyleBackColor = true;
            this.cbDumpFrames.CheckedChanged += new System.EventHandler(this.cbDumpFrames_CheckedChanged);
            // 
            // btnSetLM
            // 
            this.btnSetLM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetLM.Location = new System.Drawing.Point(599, 83);
            this.btnSetLM.Name = "btnSetLM";
            this.btnSetLM.Size = new System.Drawing.Size(75, 23);
            this.btnSetLM.TabIndex = 12;
            this.btnSetLM.Text = "Set";
            this.btnSetLM.UseVisualStyleBackColor = true;
            this.btnSetLM.Click += new System.EventHandler(this.btnSetLM_Click);
            // 
            // txtLM
            // 
            this.txtLM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLM.Location = new System.Drawing.Point(530, 85);
            this.txtLM.Name = "txtLM";
            this.txtLM.ReadOnly = true;
            this.txtLM.Size = new System.Drawing.Size(63, 20);
            this.txtLM.TabIndex = 11;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(440, 88);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "Leftmost target";
            // 
            // btnSetRM
            // 
            this.btnSetRM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetRM.Location = new System.Drawing.Point(599, 54);
            this.btnSetRM.Name = "btnSetRM";
            this.btnSetRM.Size = new System.Drawing.Size(75, 23);
            this.btnSetRM.TabIndex = 9;
            this.btnSetRM.Text = "Set";
            this.btnSetRM.UseVisualStyleBackColor = true;
            this.btnSetRM.Click += new System.EventHandler(this.btnSetRM_Click);
            // 
            // txtRM
            // 
            this.txtRM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRM.Location = new System.Drawing.Point(530, 56);
            this.txtRM.Name = "txtRM";
            this.txtRM.ReadOnly = true;
            this.txtRM.Size = new System.Drawing.Size(63, 20);
            this.txtRM.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(440, 59);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(84, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Rightmost target";
            // 
            // cbVertical
            // 
            this.cbVertical.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbVertical.AutoSize = true;
            this.cbVertical.Checked = true;
            this.cbVertical.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbVertical.Location = new System.Drawing.Point(439, 32);
            this.cbVertical.Name = "cbVertical";
            this.cbVertical.Size = new System.Drawing.Size(116, 17);
            this.cbVertical.TabIndex = 5;
            this.cbVertical.Text = "Show verticall lines";
            this.cbVertical.UseVisualStyleBackColor = true;
            // 
            // cbHorizontal
            // 
            this.cbHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbHorizontal.AutoSize = true;
            this.cbHorizontal.Checked = true;
            this.cbHorizontal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHorizontal.Location = new System.Drawing.Point(439, 9);
            this.cbHorizontal.Name = "cbHorizontal";
            this.cbHorizontal.Size = new System.Drawing.Size(120, 17);
            this.cbHorizontal.TabIndex = 4;
            this.cbHorizontal.Text = "Show horizontal line";
            this.cbHorizontal.UseVisualStyleBackColor = true;
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(12, 7);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new System.Drawing.Size(421, 110);
            this.txtLog.TabIndex = 3;
            // 
            // pbZoom
            // 
            this.pbZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbZoom.Location = new System.Drawing.Point(950, 7);
            this.pbZoom.Name = "pbZoom";
            this.pbZoom.Size = new System.Drawing.Size(145, 110);
            this.pbZoom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbZoom.TabIndex = 2;
            this.pbZoom.TabStop = false;
            this.pbZoom.Paint += new System.Windows.Forms.PaintEventHandler(this.pbZoom_Paint);
            // 
            // tpFineTune
            // 
            this.tpFineTune.BackColor = System.Drawing.SystemColors.Control;
            this.tpFineTune.Controls.Add(this.tableLayoutPanel1);
            this.tpFineTune.Location = new System.Drawing.Point(4, 22);
            this.tpFineTune.Name = "tpFineTune";
            this.tpFineTune.Padding = new System.Windows.Forms.Padding(3);
            this.tpFineTune.Size = new System.Drawing.Size(1103, 552);
            this.tpFineTune.TabIndex = 2;
            this.tpFineTune.Text = "Finetune";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.pnlScroll, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1097, 546);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pnlScroll
            // 
            this.pnlScroll.AutoScroll = true;
            this.pnlScroll.Controls.Add(this.targetPanel);
            this.pnlScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScroll.Location = new System.Drawing.Point(3, 9);
            this.pnlScroll.Name = "pnlScroll";
            this.pnlScroll.Size = new System.Drawing.Size(1091, 534);
            this.pnlScroll.TabIndex = 4;
            // 
            // targetPanel
            // 
            this.targetPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.targetPanel.AutoScroll = true;
            this.targetPanel.AutoSize = true;
            this.targetPanel.ColumnCount = 3;
            this.targetPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.targetPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.targetPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.targetPanel.Location = new System.Drawing.Point(3, 3);
            this.targetPanel.Name = "targetPanel";
            this.targetPanel.RowCount = 14;
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.targetPanel.Size = new System.Drawing.Size(1085, 102);
            this.targetPanel.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1091, 1);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.Location = new System.Drawing.Point(1028, 584);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(947, 584);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CameraSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1111, 615);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.tabControl1);
            this.Name = "CameraSetup";
            this.Text = "CameraSetup";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CameraSetup_FormClosing);
            this.Load += new System.EventHandler(this.CameraSetup_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpSetup.ResumeLayout(false);
            this.tpSetup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTest)).EndInit();
            this.tpCalibrate.ResumeLayout(false);
            this.tpCalibrate.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbZoom)).EndInit();
            this.tpFineTune.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.pnlScroll.ResumeLayout(false);
            this.pnlScroll.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpSetup;
        private System.Windows.Forms.TextBox txtLastLane;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFirstLane;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.TextBox txtURL;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tpCalibrate;
        private System.Windows.Forms.TextBox txtWidth;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtGap;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pbPreview;
        private System.Windows.Forms.PictureBox pbZoom;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.CheckBox cbHorizontal;
        private System.Windows.Forms.CheckBox cbVertical;
        private System.Windows.Forms.Button btnSetRM;
        private System.Windows.Forms.TextBox txtRM;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnSetLM;
        private System.Windows.Forms.TextBox txtLM;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TabPage tpFineTune;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlScroll;
        private System.Windows.Forms.TableLayoutPanel targetPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TextBox txtVASTCamera;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtVASTServer;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox cbDumpFrames;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown nudZoom;
        private System.Windows.Forms.RadioButton rbZoom;
        private System.Windows.Forms.RadioButton rbFit;
        private System.Windows.Forms.RadioButton rbFull;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbReader;
        private System.Windows.Forms.PictureBox pbTest;
        private System.Windows.Forms.TextBox txtSetUpLog;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblReaderHelp;
    }
}
