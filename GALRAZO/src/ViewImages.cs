using System.ComponentModel;
using GALRAZO.Data;
using GALRAZO.Datastore;

namespace GALRAZO
{
    /// <summary>
    /// Shows the stored pictures of one series: the picture at the reset, then one per hit.
    /// </summary>
    public class ViewImages : Form
    {
        private IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel1;

        public ViewImages()
        {
            InitializeComponent();
        }

        internal void Display(HitData hit)
        {
            // Removed boxes are disposed with their images so earlier series' bitmaps are
            // released.
            foreach (var old in flowLayoutPanel1.Controls.OfType<PictureBox>().ToList())
            {
                flowLayoutPanel1.Controls.Remove(old);
                old.Image?.Dispose();
                old.Dispose();
            }
            Text = $"Lane {hit.Lane} - {hit.Start}";

            // Index 0 is the reset picture; hits follow from 1 until the first missing index, so a
            // gap ends the list.
            var pictures = new List<byte[]>();
            var picture = SQLiteDS.GetPictureData(hit.Lane, hit.Start, 0);
            if (picture != null)
                pictures.Add(picture);
            for (int n = 1; (picture = SQLiteDS.GetPictureData(hit.Lane, hit.Start, n)) != null; n++)
                pictures.Add(picture);

            foreach (var data in pictures)
            {
                var pb = new PictureBox();
                // The stream is left open because an Image read with FromStream needs it for its
                // whole lifetime.
                pb.Image = Image.FromStream(new MemoryStream(data));
                pb.Size = new Size(400, 120);
                pb.SizeMode = PictureBoxSizeMode.Zoom;
                pb.BorderStyle = BorderStyle.FixedSingle;
                flowLayoutPanel1.Controls.Add(pb);
            }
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
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(850, 420);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // ViewImages
            // 
            this.ClientSize = new Size(850, 420);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ViewImages";
            this.Text = "Images";
            this.ResumeLayout(false);
        }
    }
}
