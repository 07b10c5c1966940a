namespace GALRAZO
{
    partial class FilteredEventTable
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            nudBib = new NumericUpDown();
            nudLane = new NumericUpDown();
            dateTimePicker1 = new DateTimePicker();
            dataGridView1 = new DataGridView();
            btnClear = new Button();
            Start = new DataGridViewTextBoxColumn();
            Lane = new DataGridViewTextBoxColumn();
            Bib = new DataGridViewTextBoxColumn();
            hitStatusDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            timeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            targetNumberDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            uIDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            shootingGroupDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            vASTServerDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            vASTCameraIDDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            hitDataBindingSource = new BindingSource(components);
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudBib).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudLane).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)hitDataBindingSource).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(panel1, 0, 0);
            tableLayoutPanel1.Controls.Add(dataGridView1, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(310, 600);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.AutoSize = true;
            panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel1.Controls.Add(btnClear);
            panel1.Controls.Add(nudBib);
            panel1.Controls.Add(nudLane);
            panel1.Controls.Add(dateTimePicker1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(3, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(304, 27);
            panel1.TabIndex = 1;
            // 
            // nudBib
            // 
            nudBib.Location = new Point(129, 3);
            nudBib.Name = "nudBib";
            nudBib.Size = new Size(48, 20);
            nudBib.TabIndex = 2;
            nudBib.ValueChanged += numericUpDown_ValueChanged;
            nudBib.Validating += nudBib_Validating;
            // 
            // nudLane
            // 
            nudLane.Location = new Point(75, 4);
            nudLane.Name = "nudLane";
            nudLane.Size = new Size(48, 20);
            nudLane.TabIndex = 1;
            nudLane.ValueChanged += numericUpDown_ValueChanged;
            nudLane.Validating += nudLane_Validating;
            // 
            // dateTimePicker1
            // 
            dateTimePicker1.Format = DateTimePickerFormat.Time;
            dateTimePicker1.Location = new Point(4, 4);
            dateTimePicker1.Name = "dateTimePicker1";
            dateTimePicker1.ShowUpDown = true;
            dateTimePicker1.Size = new Size(65, 20);
            dateTimePicker1.TabIndex = 0;
            dateTimePicker1.Value = new DateTime(2018, 12, 5, 0, 0, 0, 0);
            dateTimePicker1.ValueChanged += dateTimePicker1_ValueChanged;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Start, Lane, Bib, hitStatusDataGridViewTextBoxColumn, timeDataGridViewTextBoxColumn, targetNumberDataGridViewTextBoxColumn, uIDDataGridViewTextBoxColumn, shootingGroupDataGridViewTextBoxColumn, vASTServerDataGridViewTextBoxColumn, vASTCameraIDDataGridViewTextBoxColumn });
            dataGridView1.DataSource = hitDataBindingSource;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.Location = new Point(3, 36);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(304, 561);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellFormatting += dataGridView1_CellFormatting;
            dataGridView1.CellMouseDoubleClick += dataGridView1_CellMouseDoubleClick;
            // 
            // btnClear
            // 
            btnClear.Location = new Point(183, 0);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(23, 23);
            btnClear.TabIndex = 3;
            btnClear.Text = "X";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // Start
            // 
            Start.DataPropertyName = "Start";
            Start.HeaderText = "Start";
            Start.Name = "Start";
            Start.ReadOnly = true;
            Start.Width = 71;
            // 
            // Lane
            // 
            Lane.DataPropertyName = "Lane";
            Lane.HeaderText = "Lane";
            Lane.Name = "Lane";
            Lane.ReadOnly = true;
            Lane.Width = 53;
            // 
            // Bib
            // 
            Bib.DataPropertyName = "Bib";
            Bib.HeaderText = "Bib";
            Bib.Name = "Bib";
            Bib.ReadOnly = true;
            Bib.Width = 53;
            // 
            // hitStatusDataGridViewTextBoxColumn
            // 
            hitStatusDataGridViewTextBoxColumn.DataPropertyName = "HitStatus";
            hitStatusDataGridViewTextBoxColumn.HeaderText = "Hits";
            hitStatusDataGridViewTextBoxColumn.Name = "hitStatusDataGridViewTextBoxColumn";
            hitStatusDataGridViewTextBoxColumn.ReadOnly = true;
            hitStatusDataGridViewTextBoxColumn.Width = 45;
            // 
            // timeDataGridViewTextBoxColumn
            // 
            timeDataGridViewTextBoxColumn.DataPropertyName = "Time";
            timeDataGridViewTextBoxColumn.HeaderText = "Time";
            timeDataGridViewTextBoxColumn.Name = "timeDataGridViewTextBoxColumn";
            timeDataGridViewTextBoxColumn.ReadOnly = true;
            timeDataGridViewTextBoxColumn.Width = 71;
            // 
            // targetNumberDataGridViewTextBoxColumn
            // 
            targetNumberDataGridViewTextBoxColumn.DataPropertyName = "TargetNumber";
            targetNumberDataGridViewTextBoxColumn.HeaderText = "TargetNumber";
            targetNumberDataGridViewTextBoxColumn.Name = "targetNumberDataGridViewTextBoxColumn";
            targetNumberDataGridViewTextBoxColumn.ReadOnly = true;
            targetNumberDataGridViewTextBoxColumn.Visible = false;
            // 
            // uIDDataGridViewTextBoxColumn
            // 
            uIDDataGridViewTextBoxColumn.DataPropertyName = "UID";
            uIDDataGridViewTextBoxColumn.HeaderText = "UID";
            uIDDataGridViewTextBoxColumn.Name = "uIDDataGridViewTextBoxColumn";
            uIDDataGridViewTextBoxColumn.ReadOnly = true;
            uIDDataGridViewTextBoxColumn.Visible = false;
            // 
            // shootingGroupDataGridViewTextBoxColumn
            // 
            shootingGroupDataGridViewTextBoxColumn.DataPropertyName = "ShootingGroup";
            shootingGroupDataGridViewTextBoxColumn.HeaderText = "ShootingGroup";
            shootingGroupDataGridViewTextBoxColumn.Name = "shootingGroupDataGridViewTextBoxColumn";
            shootingGroupDataGridViewTextBoxColumn.ReadOnly = true;
            shootingGroupDataGridViewTextBoxColumn.Visible = false;
            // 
            // vASTServerDataGridViewTextBoxColumn
            // 
            vASTServerDataGridViewTextBoxColumn.DataPropertyName = "VASTServer";
            vASTServerDataGridViewTextBoxColumn.HeaderText = "VASTServer";
            vASTServerDataGridViewTextBoxColumn.Name = "vASTServerDataGridViewTextBoxColumn";
            vASTServerDataGridViewTextBoxColumn.ReadOnly = true;
            vASTServerDataGridViewTextBoxColumn.Visible = false;
            // 
            // vASTCameraIDDataGridViewTextBoxColumn
            // 
            vASTCameraIDDataGridViewTextBoxColumn.DataPropertyName = "VASTCameraID";
            vASTCameraIDDataGridViewTextBoxColumn.HeaderText = "VASTCameraID";
            vASTCameraIDDataGridViewTextBoxColumn.Name = "vASTCameraIDDataGridViewTextBoxColumn";
            vASTCameraIDDataGridViewTextBoxColumn.ReadOnly = true;
            vASTCameraIDDataGridViewTextBoxColumn.Visible = false;
            // 
            // hitDataBindingSource
            // 
            hitDataBindingSource.DataSource = typeof(Data.HitData);
            // 
            // FilteredEventTable
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "FilteredEventTable";
            Size = new Size(310, 600);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nudBib).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudLane).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)hitDataBindingSource).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private NumericUpDown nudLane;
        private DateTimePicker dateTimePicker1;
        private NumericUpDown nudBib;
        private DataGridView dataGridView1;
        private BindingSource hitDataBindingSource;
        private DataGridViewTextBoxColumn Start;
        private DataGridViewTextBoxColumn Lane;
        private DataGridViewTextBoxColumn Bib;
        private DataGridViewTextBoxColumn hitStatusDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn timeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn targetNumberDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn uIDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn shootingGroupDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn vASTServerDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn vASTCameraIDDataGridViewTextBoxColumn;
        private Button btnClear;
    }
}
