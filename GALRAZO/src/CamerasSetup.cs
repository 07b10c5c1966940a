using System.ComponentModel;
using GALRAZO.Camera;
using Newtonsoft.Json;

namespace GALRAZO
{
    /// <summary>
    /// Lists the cameras; Add and Edit open CameraSetup. The list is kept only when closed with
    /// Done.
    /// </summary>
    public class CamerasSetup : Form
    {
        private List<CameraSettings> settings = new List<CameraSettings>();

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private ListBox lbCameras;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDone;
        private Button btnCancel;

        public CamerasSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden keeps the designer from writing this flag into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SaveChanges { get; set; }

        public IEnumerable<CameraSettings> Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so Add and Edit change that list in
        /// place.
        /// </summary>
        internal void SetSettings(List<CameraSettings> settings)
        {
            this.settings = settings;
            fillList();
        }

        private void fillList()
        {
            lbCameras.Items.Clear();
            // Items are added in the same order as settings, which lets btnEdit_Click use
            // SelectedIndex directly as an index into settings.
            foreach (var camera in settings)
                lbCameras.Items.Add($"{camera.FirstLane} - {camera.LastLane} {camera.Url}");
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var setup = new CameraSetup();
            setup.WindowState = FormWindowState.Maximized;
            setup.ShowDialog();
            // SaveChanges stays false unless CameraSetup was closed with its own Done, so the list
            // is left unchanged.
            if (setup.SaveChanges)
            {
                settings.Add(setup.Settings);
                fillList();
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            var i = lbCameras.SelectedIndex;
            // A negative index means nothing is selected, which also happens when the list is
            // double-clicked.
            if (i < 0)
                return;
            var setup = new CameraSetup();
            setup.WindowState = FormWindowState.Maximized;
            // CameraSetup edits the settings it is given, so it gets a copy until Done.
            setup.LoadSettings(JsonConvert.DeserializeObject<CameraSettings>(JsonConvert.SerializeObject(settings[i])));
            setup.ShowDialog();
            if (setup.SaveChanges)
            {
                settings[i] = setup.Settings;
                fillList();
            }
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            SaveChanges = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SaveChanges = false;
            Close();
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
            this.lbCameras = new ListBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnAdd = new Button();
            this.btnEdit = new Button();
            this.btnDone = new Button();
            this.btnCancel = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lbCameras, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(500, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lbCameras
            // 
            this.lbCameras.Dock = DockStyle.Fill;
            this.lbCameras.Name = "lbCameras";
            this.lbCameras.TabIndex = 0;
            this.lbCameras.DoubleClick += new EventHandler(this.btnEdit_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnAdd);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.btnDone);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // btnAdd
            // 
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(75, 25);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(75, 25);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnDone
            // 
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new Size(75, 25);
            this.btnDone.TabIndex = 2;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // CamerasSetup
            // 
            this.ClientSize = new Size(500, 300);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CamerasSetup";
            this.Text = "Cameras";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
