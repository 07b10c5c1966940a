namespace GALRAZO {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class OutputSettings {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown nudTcpPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtNVRIP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.TextBox txtNVRPass;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtNVRUser;
        private System.Windows.Forms.Label label5;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            btnSave = new Button();
            btnCancel = new Button();
            groupBox2 = new GroupBox();
            nudTcpPort = new NumericUpDown();
            label1 = new Label();
            groupBox3 = new GroupBox();
            btnTest = new Button();
            txtNVRPass = new TextBox();
            label6 = new Label();
            txtNVRUser = new TextBox();
            label5 = new Label();
            txtNVRIP = new TextBox();
            label2 = new Label();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudTcpPort).BeginInit();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(398, 197);
            btnSave.Margin = new Padding(4, 3, 4, 3);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(88, 27);
            btnSave.TabIndex = 27;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new System.Drawing.Point(304, 196);
            btnCancel.Margin = new Padding(4, 3, 4, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(88, 27);
            btnCancel.TabIndex = 28;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(nudTcpPort);
            groupBox2.Controls.Add(label1);
            groupBox2.Location = new System.Drawing.Point(15, 15);
            groupBox2.Margin = new Padding(4, 3, 4, 3);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(4, 3, 4, 3);
            groupBox2.Size = new System.Drawing.Size(471, 52);
            groupBox2.TabIndex = 30;
            groupBox2.TabStop = false;
            groupBox2.Text = "Network";
            // 
            // nudTcpPort
            // 
            nudTcpPort.Location = new System.Drawing.Point(77, 16);
            nudTcpPort.Margin = new Padding(4, 3, 4, 3);
            nudTcpPort.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            nudTcpPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudTcpPort.Name = "nudTcpPort";
            nudTcpPort.Size = new System.Drawing.Size(140, 23);
            nudTcpPort.TabIndex = 25;
            nudTcpPort.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.SystemColors.ControlText;
            label1.Location = new System.Drawing.Point(7, 18);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(29, 15);
            label1.TabIndex = 24;
            label1.Text = "Port";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(btnTest);
            groupBox3.Controls.Add(txtNVRPass);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(txtNVRUser);
            groupBox3.Controls.Add(label5);
            groupBox3.Controls.Add(txtNVRIP);
            groupBox3.Controls.Add(label2);
            groupBox3.Location = new System.Drawing.Point(15, 73);
            groupBox3.Margin = new Padding(4, 3, 4, 3);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4, 3, 4, 3);
            groupBox3.Size = new System.Drawing.Size(471, 114);
            groupBox3.TabIndex = 31;
            groupBox3.TabStop = false;
            groupBox3.Text = "NVR";
            // 
            // btnTest
            // 
            btnTest.Location = new System.Drawing.Point(377, 13);
            btnTest.Margin = new Padding(4, 3, 4, 3);
            btnTest.Name = "btnTest";
            btnTest.Size = new System.Drawing.Size(88, 27);
            btnTest.TabIndex = 30;
            btnTest.Text = "Test";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += btnTest_Click;
            // 
            // txtNVRPass
            // 
            txtNVRPass.Location = new System.Drawing.Point(75, 75);
            txtNVRPass.Margin = new Padding(4, 3, 4, 3);
            txtNVRPass.Name = "txtNVRPass";
            txtNVRPass.Size = new System.Drawing.Size(140, 23);
            txtNVRPass.TabIndex = 29;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.ForeColor = System.Drawing.SystemColors.ControlText;
            label6.Location = new System.Drawing.Point(7, 78);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(57, 15);
            label6.TabIndex = 28;
            label6.Text = "Password";
            // 
            // txtNVRUser
            // 
            txtNVRUser.Location = new System.Drawing.Point(75, 45);
            txtNVRUser.Margin = new Padding(4, 3, 4, 3);
            txtNVRUser.Name = "txtNVRUser";
            txtNVRUser.Size = new System.Drawing.Size(140, 23);
            txtNVRUser.TabIndex = 27;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.SystemColors.ControlText;
            label5.Location = new System.Drawing.Point(7, 48);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(60, 15);
            label5.TabIndex = 26;
            label5.Text = "Username";
            // 
            // txtNVRIP
            // 
            txtNVRIP.Location = new System.Drawing.Point(75, 15);
            txtNVRIP.Margin = new Padding(4, 3, 4, 3);
            txtNVRIP.Name = "txtNVRIP";
            txtNVRIP.Size = new System.Drawing.Size(140, 23);
            txtNVRIP.TabIndex = 25;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.SystemColors.ControlText;
            label2.Location = new System.Drawing.Point(7, 18);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(49, 15);
            label2.TabIndex = 24;
            label2.Text = "Address";
            // 
            // OutputSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(502, 236);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OutputSettings";
            Text = "Settings";
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudTcpPort).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

    }
}
