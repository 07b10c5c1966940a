/*
 * A form that collects a camera's lane layout, shows its live frames and lets the user place five
 * vertical target lines per lane over the picture. Leaving the Setup tab validates the text boxes
 * into fields; Calibrate starts an ICameraReader whose frames arrive on another thread and are
 * marshalled onto the UI thread; two clicks on the preview lay out every lane's lines, which can
 * then be dragged or moved with keys. TargetLocations holds the lines in preview-control pixels,
 * settings.TargetLocations holds them in image pixels, and divideFactor plus imgDiffWidth from
 * TranslateZoomMousePosition convert between the two. Finetune feeds per-lane controls with
 * cropped frames, and SaveChanges tells the caller whether Done closed the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using GALRAZO.Extensions;
using System.Threading.Tasks;
using GALRAZO.Camera;

namespace GALRAZO
{
    public partial class CameraSetup : Form
    {
        /// <summary>
        /// The zoom box image is built from a region of pbZoom.Width / 3 by pbZoom.Height / 3
        /// passed with picturePoint; with the 145 by 110 box that is 48 by 36 source pixels, shown
        /// stretched in Zoom mode.
        /// </summary>
        private const int ZOOM_FACTOR = 3;
        /// <summary>
        /// These five ints are written by int.TryParse when the Setup tab is left, or by
        /// LoadSettings, and are copied out through the Settings getter.
        /// </summary>
        private int firstLane;
        private int lastLane;
        private int gap;
        private int targetWidth;
        private int VASTCameraID;
        /// <summary>
        /// Y of the red horizontal line in preview-control pixels; Up and Down keys move it by one
        /// and dragging sets it to the pointer's Y.
        /// </summary>
        private int horizontalLineY;
        /// <summary>
        /// Kept in step with the text box and combo box by their change handlers, so the Settings
        /// getter never has to read those controls.
        /// </summary>
        private string VASTServer = "127.0.0.1";
        private string Reader = "AForge";

        /// <summary>
        /// Each read writes the current fields and the URL box into the one settings object and
        /// returns that same instance, so callers share it; its TargetLocations dictionary is left
        /// as it is.
        /// </summary>
        public CameraSettings Settings
        {
            get
            {
                settings.FirstLane = firstLane;
                settings.LastLane = lastLane;
                settings.Gap = gap;
                settings.Width = targetWidth;
                settings.Url = txtURL.Text;
                settings.VASTServer = this.VASTServer;
                settings.VASTCameraID = VASTCameraID;
                settings.Reader = this.Reader;
                return settings;
            }
        }
        /// <summary>
        /// Done sets this to true and Cancel to false; closing the form any other way leaves it at
        /// its default of false.
        /// </summary>
        public bool SaveChanges;

        /// <summary>
        /// Set by LoadSettings so the first frame shown on the Calibrate tab converts the stored
        /// image-pixel targets into preview pixels; the conversion has to wait for a displayed
        /// image to size against.
        /// </summary>
        bool doLoadTranslate = false;
        /// <summary>
        /// Updated only at the end of tabControl1_Selected, so during Selecting it still names the
        /// page being left; the frame handler also uses it to choose where each frame goes.
        /// </summary>
        TabPage lastTabPage;
        /// <summary>
        /// Set by the fine-tune events; while it stays false, closing rebuilds
        /// settings.TargetLocations from the preview lines.
        /// </summary>
        bool tuned = false;

        /// <summary>
        /// Spacing and margins used by FillTargets in the same units as the width and gap boxes;
        /// both margins are subtracted from the total width spanned by the lanes.
        /// </summary>
        double centerToCenter = 25;
        double leftMargin = 14;
        double rightMargin = 14;

        private CameraSettings settings;
        /// <summary>
        /// Replaced on every startReading call, after the previous reader has been stopped.
        /// </summary>
        private ICameraReader cameraReader;
        /// <summary>
        /// Last mouse position on the preview translated into image pixels; it feeds the zoom box
        /// and becomes a target when clicked.
        /// </summary>
        private Point picturePoint;
        /// <summary>
        /// Volatile because the reader's thread reads it in the frame and log handlers while the UI
        /// thread sets it on close.
        /// </summary>
        private volatile bool closing;
        /// <summary>
        /// Image-pixel clicks for the two outer targets; an empty Point means not set yet, which is
        /// why LoadSettings stores (1,1) to mark them as set.
        /// </summary>
        public Point RightMostTarget { get; set; }
        public Point LeftMostTarget { get; set; }
        /// <summary>
        /// Lane number to its five line points in preview-control pixels; settings.TargetLocations
        /// holds the same lanes in image pixels.
        /// </summary>
        public Dictionary<int, List<Point>> TargetLocations { get; set; }
        /// <summary>
        /// Lane key whose first or last line is being dragged, or -1 when no drag is in progress;
        /// MouseUp resets both.
        /// </summary>
        private int movingFirst = -1;
        private int movingLast = -1;
        private int activeGroup = -1; // group currently highlighted with purple

        /// <summary>
        /// The line starts at half the preview's designer height, and lastTabPage starts at Setup
        /// because the tab control opens on index 0.
        /// </summary>
        public CameraSetup()
        {
            InitializeComponent();
            TargetLocations = new Dictionary<int, List<Point>>();
            settings = new CameraSettings();

            horizontalLineY = pbPreview.Height / 2;
            lastTabPage = tpSetup;
        }

        /// <summary>
        /// Up and Down move the horizontal line one pixel; Left and Right shift every line of the
        /// active group by one pixel; W and N respace the group while its first line stays put.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Up)
            {
                horizontalLineY--;
                pbPreview.Refresh();
            }
            else if (keyData == Keys.Down)
            {
                horizontalLineY++;
                pbPreview.Refresh();
            }
            else if (keyData == Keys.Left && activeGroup != -1)
            {
                if (activeGroup != -1)
                {
                    var points = TargetLocations[activeGroup];
                    // The move is subtracted, so every X drops by one pixel.
                    var move = 1;
                    var list = new List<Point>();
                    foreach (var point in points)
                    {
                        list.Add(new Point(point.X - move, point.Y));
                    }
                    TargetLocations[activeGroup] = list;
                    pbPreview.Refresh();
                }
            }
            else if (keyData == Keys.Right && activeGroup != -1)
            {
                if (activeGroup != -1)
                {
                    var points = TargetLocations[activeGroup];
                    // Subtracting -1 adds one pixel to every X.
                    var move = -1;
                    var list = new List<Point>();
                    foreach (var point in points)
                    {
                        list.Add(new Point(point.X - move, point.Y));
                    }
                    TargetLocations[activeGroup] = list;
                    pbPreview.Refresh();
                }
            }
            else if (keyData == Keys.W && activeGroup != -1)
            {
                if (activeGroup != -1)
                {
                    var points = TargetLocations[activeGroup];
                    // With four gaps between five lines, adding 4 to the span moves the last line
                    // four pixels right; first 100 and last 200 give a spacing of 26, so the lines
                    // become 100, 126, 152, 178 and 204.
                    var distance = (double)(points.Last().X - points.First().X + 4) / 4;
                    var list = new List<Point>();
                    var i = 0;
                    foreach (var point in points)
                    {
                        list.Add(new Point(points.First().X + (int)(distance * i), point.Y));
                        i++;
                    }
                    TargetLocations[activeGroup] = list;
                    pbPreview.Refresh();
                }
            }
            else if (keyData == Keys.N && activeGroup != -1)
            {
                if (activeGroup != -1)
                {
                    var points = TargetLocations[activeGroup];
                    // Shrinks the span by 4; first 100 and last 200 give a spacing of 24, so the
                    // lines become 100, 124, 148, 172 and 196.
                    var distance = (double)(points.Last().X - points.First().X - 4) / 4;
                    var list = new List<Point>();
                    var i = 0;
                    foreach (var point in points)
                    {
                        list.Add(new Point(points.First().X + (int)(distance * i), point.Y));
                        i++;
                    }
                    TargetLocations[activeGroup] = list;
                    pbPreview.Refresh();
                }
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            // Returning true consumes the handled keys so that focused controls don't also receive
            // them. Left, Right, W and N are handled only while a group is active, so they still
            // reach a text box otherwise.
            return true;
        }
        /// <summary>
        /// Checks run only when leaving Setup and stop at the first failure with a message box and
        /// a cancelled switch; TryParse writes 0 into a field it cannot parse.
        /// </summary>
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (lastTabPage == tpSetup)
            {
                if (!int.TryParse(txtFirstLane.Text, out firstLane))
                {
                    Error("First lane missing");
                    e.Cancel = true;
                    return;
                }
                if (!int.TryParse(txtLastLane.Text, out lastLane))
                {
                    Error("Last lane missing");
                    e.Cancel = true;
                    return;
                }
                // Equal values are accepted, which gives a single lane.
                if (firstLane > lastLane)
                {
                    Error("Last lane must be greater than first lane");
                    e.Cancel = true;
                    return;
                }
                if (!int.TryParse(txtGap.Text, out gap))
                {
                    Error("Gap missing");
                    e.Cancel = true;
                    return;
                }
                if (!int.TryParse(txtVASTCamera.Text, out VASTCameraID))
                {
                    Error("VASTCamera missing");
                    e.Cancel = true;
                    return;
                }

                if (!int.TryParse(txtWidth.Text, out targetWidth))
                {
                    Error("Width missing");
                    e.Cancel = true;
                    return;
                }
            }
            // Finetune can be entered only straight from Calibrate, because its lines come from
            // the calibration view.
            if (e.TabPage == tpFineTune)
            {
                if (lastTabPage != tpCalibrate)
                {
                    Error("Do calibrate first");
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void Error(string txt)
        {
            MessageBox.Show(txt);
        }

        /// <summary>
        /// Starts a reader without the Setup checks, so it uses whatever the fields hold at that
        /// moment.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            startReading();
        }

        /// <summary>
        /// Entering Calibrate from Setup restarts the reader with the settings just validated,
        /// entering Setup stops the reader, and entering Finetune builds the per-lane controls.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tpCalibrate)
            {
                if (lastTabPage == tpSetup)
                {
                    startReading();
                }
            }
            if (e.TabPage == tpSetup)
            {
                if (cameraReader != null)
                {
                    cameraReader.Stop();
                }
            }
            if (e.TabPage == tpFineTune)
            {
                // The fine-tune handlers and the frame cropping read image-pixel points, so the
                // preview lines are converted first.
                buildTargetLocationsReal();

                // Lanes fill a three-column grid by number: lane i goes to column (i - 1) % 3 and
                // row (i - 1) / 3, so lane 7 sits at column 0, row 2.
                for (int i = 1; i <= Settings.LastLane; i++)
                {
                    if (i >= Settings.FirstLane)
                    {
                        var v = new TargetFineTune();
                        v.Tune += t_Tune;
                        v.AngleChanged += t_AngleChanged;
                        v.Lane = i;
                        v.Dock = DockStyle.Fill;
                        v.MinimumSize = new Size();
                        // Whatever occupies the cell is removed and disposed, so entering the tab
                        // again replaces controls instead of stacking them.
                        var old = targetPanel.GetControlFromPosition((i - 1) % 3, (i - 1) / 3);
                        targetPanel.Controls.Remove(old);
                        old?.Dispose();
                        targetPanel.Controls.Add(v, (i - 1) % 3, (i - 1) / 3);
                    }
                    else
                    {
                        // Lanes below the first one get a Target marked Missing as a placeholder,
                        // added only while the panel holds fewer than i controls so repeat visits
                        // do not add it twice.
                        if (targetPanel.Controls.Count < i)
                        {
                            var v = new Target();
                            v.Missing = true;
                            v.Lane = i;
                            v.Dock = DockStyle.Fill;
                            v.MinimumSize = new Size();
                            targetPanel.Controls.Add(v, (i - 1) % 3, (i - 1) / 3);
                        }
                    }
                }
            }
            lastTabPage = e.TabPage;
        }

        /// <summary>
        /// Tilts the lane's points about its third point: each Y becomes that point's Y plus its X
        /// distance times the tangent of the angle in degrees. At 5 degrees a point 40 pixels right
        /// of the middle gets 40 × 0.0875 = 3.5, stored as +3; X values are kept.
        /// </summary>
        void t_AngleChanged(object sender, EventArgsT<int> e)
        {
            tuned = true;
            var s = sender as TargetFineTune;
            if (s != null)
            {
                var points = Settings.TargetLocations[s.Lane];
                for (int i = 0; i < points.Count; i++)
                {
                    var add = (points[i].X - points[2].X) * Math.Tan(e.Data * Math.PI / 180);
                    points[i] = new Point(points[i].X, points[2].Y + (int)add);
                }
            }
        }

        /// <summary>
        /// The previous reader is stopped before a new one is built from the current settings;
        /// Start runs inside a Task, off the UI thread.
        /// </summary>
        void startReading()
        {
            if (cameraReader != null)
            {
                cameraReader.Stop();
            }
            cameraReader = CameraFactory.getReader(Settings);
            cameraReader.Settings = Settings;
            cameraReader.Log += new EventHandler<EventArgsLog>(cameraReader_Log);
            cameraReader.Frame += cameraReader_Frame;
            Task t = new Task(() => { cameraReader.Start(); });
            t.Start();
        }

        /// <summary>
        /// Shifts every point of the lane by the offset in image pixels, changing the shared
        /// settings lists in place.
        /// </summary>
        void t_Tune(object sender, EventArgsT<Point> e)
        {
            tuned = true;
            var s = sender as TargetFineTune;
            if (s != null)
            {
                var points = Settings.TargetLocations[s.Lane];
                for (int i = 0; i < points.Count; i++)
                {
                    points[i] = new Point(points[i].X + e.Data.X, points[i].Y + e.Data.Y);
                }
            }
        }
        /// <summary>
        /// Mirrors the checkbox so the reader's thread reads a plain bool instead of the control.
        /// </summary>
        private bool dumpframes;

        /// <summary>
        /// Runs on the reader's thread and routes each frame by the tab last selected; nothing is
        /// done once the form is closing.
        /// </summary>
        void cameraReader_Frame(object sender, EventArgsFrame e)
        {
            if (!closing)
            {
                if (dumpframes)
                {
                    // The timestamp uses dots in the time part and seven fractional digits, which
                    // keeps colons out of the file name and makes names from close frames differ.
                    e.Bitmap.Save(@"C:\temp\framedump\" + DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH'.'mm'.'ss.fffffff") + ".png");
                }
                if (lastTabPage == tpCalibrate)
                {
                    try
                    {
                        // Invoke re-enters this method on the UI thread and waits for it, so the
                        // frame is still in use while it is copied.
                        if (pbPreview.InvokeRequired)
                        {
                            pbPreview.Invoke(new MethodInvoker(() =>
                            {
                                cameraReader_Frame(sender, e);
                            }));
                        }
                        else
                        {
                            // The new copy is assigned before the old image is disposed, so the
                            // PictureBox never holds a disposed bitmap.
                            var oldImage = pbPreview.Image;
                            pbPreview.Image = e.Bitmap.CopyToNewBPP(PixelFormat.Format32bppRgb);
                            if (oldImage != null)
                                oldImage.Dispose();

                            oldImage = pbZoom.Image;
                            pbZoom.Image = e.Bitmap.CopyToNewBPP(pbZoom.Width / ZOOM_FACTOR, pbZoom.Height / ZOOM_FACTOR, picturePoint, PixelFormat.Format32bppRgb);
                            if (oldImage != null)
                                oldImage.Dispose();
                            // Runs once, on the first Calibrate frame after LoadSettings. Stored
                            // image points are scaled by divideFactor and shifted by the side
                            // padding; in Full view the control matches the image, so the factor
                            // is 1 and the padding 0.
                            if (doLoadTranslate)
                            {
                                var imgDiffWidth = 0.0;
                                if (pbPreview.Image != null)
                                {
                                    TranslateZoomMousePosition(pbPreview, pbPreview.Image, new Point(0, 0), out imgDiffWidth);
                                    var divideFactor = (double)(pbPreview.Width - imgDiffWidth * 2) / pbPreview.Image.Width;
                                    foreach (var v in settings.TargetLocations)
                                    {
                                        var key = v.Key;
                                        if (!TargetLocations.ContainsKey(key))
                                        {
                                            TargetLocations.Add(key, new List<Point>());
                                        }
                                        foreach (var p in v.Value)
                                        {
                                            // Points are appended, not replaced, so each lane's
                                            // list grows by the stored points.
                                            TargetLocations[key].Add(new Point((int)(p.X * divideFactor + imgDiffWidth), (int)(p.Y * divideFactor)));
                                        }
                                    }
                                }
                                // The horizontal line takes the Y of the first point of the first
                                // lane enumerated; both breaks stop after that single point.
                                foreach (var v in TargetLocations)
                                {
                                    foreach (var p in v.Value)
                                    {
                                        horizontalLineY = p.Y;
                                        break;
                                    }
                                    break;
                                }
                                doLoadTranslate = false;
                            }

                        }
                    }
                    catch (ThreadAbortException)
                    {

                    }
                }
                else if (lastTabPage == tpFineTune)
                {
                    // This runs on the reader's thread, so it reads the settings field: the Settings
                    // property reads the URL box, a control of the UI thread.
                    for (int i = settings.LastLane; i >= settings.FirstLane; i--)
                    {
                        // The control at index i - 1 is cast to TargetFineTune for lane i.
                        var t = (TargetFineTune)targetPanel.Controls[i - 1];
                        var first = settings.TargetLocations[i].First();
                        var last = settings.TargetLocations[i].Last();
                        // The crop width is the first-to-last span scaled by 134/102, the height
                        // is that width times 34/134, and the box starts w × 16/134 left of the
                        // first line, centred on the third point's Y; a span of 204 gives 268 by
                        // 68, starting 32 pixels left.
                        var w = ((double)last.X - first.X) / 102 * 134;
                        var h = w / 134 * 34;
                        var l = w / 134 * 16;
                        var r = new Rectangle((int)(settings.TargetLocations[i][0].X - l), (int)(settings.TargetLocations[i][2].Y - h / 2), (int)w, (int)h);
                        // The clone is copied into a new Bitmap and then disposed, so the copy
                        // passed to addFrame with the frame time does not depend on the frame.
                        var crop = e.Bitmap.Clone(r, e.Bitmap.PixelFormat);
                        var clone = new Bitmap(crop);
                        crop.Dispose();
                        t.addFrame(clone, e.Time);
                    }
                }
                else if (lastTabPage == tpSetup)
                {
                    // On Setup the frame only goes to the test picture, with the same marshalling
                    // and swap-then-dispose steps as Calibrate.
                    try
                    {
                        if (pbPreview.InvokeRequired)
                        {
                            pbPreview.Invoke(new MethodInvoker(() =>
                            {
                                cameraReader_Frame(sender, e);
                            }));
                        }
                        else
                        {
                            var oldImage = pbTest.Image;
                            pbTest.Image = e.Bitmap.CopyToNewBPP(PixelFormat.Format32bppRgb);
                            if (oldImage != null)
                                oldImage.Dispose();
                        }
                    }
                    catch (ThreadAbortException)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Each log line goes to both tabs' log boxes, marshalled onto the UI thread the same way
        /// as frames.
        /// </summary>
        void cameraReader_Log(object sender, EventArgsLog e)
        {
            if (!closing)
            {
                try
                {
                    if (txtLog.InvokeRequired)
                    {
                        txtLog.Invoke(new MethodInvoker(() =>
                        {
                            cameraReader_Log(sender, e);
                        }));
                    }
                    else
                    {
                        txtLog.AppendText(e.Text + "\r\n");
                        txtSetUpLog.AppendText(e.Text + "\r\n");
                    }
                }
                catch (ThreadAbortException)
                {
                }
            }
        }

        /// <summary>
        /// True when the pointer is within 3 pixels of any lane's first or last line in control
        /// pixels; inner lines do not count. A first line at 100 and a pointer at 102 give a gap of
        /// 2, so it returns true.
        /// </summary>
        bool isOverLine(Point loc)
        {
            foreach (var group in TargetLocations)
            {
                if (
                    Math.Abs(group.Value.First().X - loc.X) >= 3
                    && Math.Abs(group.Value.Last().X - loc.X) >= 3
                    )
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the pointer is within 3 pixels of the horizontal line, above or below.
        /// </summary>
        bool isOverLineH(Point loc)
        {
            if (Math.Abs(horizontalLineY - loc.Y) >= 3)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Translates the control's mouse coordinates into the displayed image's coordinate system.
        /// Used for PictureBox with SizeMode = Zoom.
        /// </summary>
        /// <param name="cont">The image control</param>
        /// <param name="img">The displayed image</param>
        /// <param name="coordinates">Original control's location</param>
        /// <param name="diffWidth">return empty width</param>
        /// <returns>Mouse coordinates as if SizeMode = Normal</returns>
        protected Point TranslateZoomMousePosition(Control cont, System.Drawing.Image img, Point coordinates, out double diffWidth)
        {
            // diffWidth is set only in the height-limited branch; when the image is wider in
            // aspect than the control it stays 0.
            diffWidth = 0;
            // Test arguments
            if (img == null)
                return coordinates;
            if (cont.Width == 0 || cont.Height == 0 || img.Width == 0 || img.Height == 0)
                return coordinates;

            // Test for horizontal image padding
            float imageAspect = (float)img.Width / img.Height;
            float controlAspect = (float)cont.Width / cont.Height;
            float newX = coordinates.X;
            float newY = coordinates.Y;
            if (imageAspect > controlAspect)
            {
                // This means that we are limited by width, 
                // meaning the image fills up the whole control, which
                // height can actually be larger than the image itself.
                float ratioWidthToImage = (float)img.Width / cont.Width;
                newX *= ratioWidthToImage;
                float ratioHeightToControl = (float)cont.Width / img.Width;
                float blackSpace = ratioHeightToControl * img.Height;
                float blackSpaceEachSide = (cont.Height - blackSpace);
                blackSpaceEachSide /= 2.0f;
                newY -= blackSpaceEachSide;
                newY /= ratioHeightToControl;
            }
            else
            {
                // This means that we are limited by height, 
                // meaning the image fills up the whole control, which
                // width can actually be larger than the image itself.
                float ratioHeightToImage = (float)img.Height / cont.Height;
                newY *= ratioHeightToImage;
                float ratioWidthToControl = (float)cont.Height / img.Height;
                float blackSpace = ratioWidthToControl * img.Width;
                // Half the unused width is the padding on each side: a 1000 by 400 control showing
                // a 1280 by 720 image scales by 400/720 = 0.556, the image fills 711 pixels, and
                // each side gets (1000 - 711) / 2 = 144.4.
                diffWidth = (cont.Width - blackSpace);
                diffWidth = diffWidth / 2;
                newX -= (float)diffWidth;
                newX /= ratioWidthToControl;
            }
            return new Point((int)newX, (int)newY);
        }

        /// <summary>
        /// The closing flag is raised before the 400 ms pause and Stop, so frame and log callbacks
        /// arriving meanwhile return without touching controls.
        /// </summary>
        private void CameraSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            closing = true;
            System.Threading.Thread.Sleep(400);

            if (cameraReader != null)
            {
                cameraReader.Stop();
            }
            // Unless a fine-tune event has changed the points, the image-pixel points are rebuilt
            // from the preview lines as the form closes.
            if (!tuned)
            {
                buildTargetLocationsReal();
            }
        }

        /// <summary>
        /// Draws a 20-pixel red cross at the centre of the zoom box over the magnified image.
        /// </summary>
        private void pbZoom_Paint(object sender, PaintEventArgs e)
        {
            using (var red = new Pen(Color.Red, 2))
            {
                var g = e.Graphics;
                g.DrawLine(red, pbZoom.Width / 2 - 10, pbZoom.Height / 2, pbZoom.Width / 2 + 10, pbZoom.Height / 2);
                g.DrawLine(red, pbZoom.Width / 2, pbZoom.Height / 2 - 10, pbZoom.Width / 2, pbZoom.Height / 2 + 10);
            }
        }

        /// <summary>
        /// The horizontal line draws whenever its box is checked; vertical lines draw only once
        /// both outer targets are set. Each lane's first and last lines are 3 pixels wide and inner
        /// ones 1, purple for the active group and red otherwise, and a yellow 50-pixel square with
        /// the lane number sits right of each last line.
        /// </summary>
        private void pbPreview_Paint(object sender, PaintEventArgs e)
        {
            using (var red = new Pen(Color.Red, 1))
            using (var darkred = new Pen(Color.Red, 3))
            using (var purple = new Pen(Color.Purple, 1))
            using (var darkpurple = new Pen(Color.Purple, 3))
            {

                var g = e.Graphics;
                if (cbHorizontal.Checked)
                {
                    g.DrawLine(red, 0, horizontalLineY, pbPreview.Width, horizontalLineY);
                }
                if (cbVertical.Checked)
                {
                    if (!LeftMostTarget.IsEmpty)
                    {
                        if (!RightMostTarget.IsEmpty)
                        {
                            foreach (var targets in TargetLocations)
                            {
                                bool first = true;
                                foreach (var point in targets.Value)
                                {
                                    // The last point is matched by value, so a point equal to it
                                    // is also drawn thick.
                                    if (first || point == targets.Value.Last())
                                    {
                                        if (targets.Key == activeGroup)
                                        {
                                            g.DrawLine(darkpurple, point.X, 0, point.X, pbPreview.Height);
                                        }
                                        else
                                        {
                                            g.DrawLine(darkred, point.X, 0, point.X, pbPreview.Height);
                                        }
                                        if (!first)
                                        {
                                            using (var blackBrush = new SolidBrush(Color.Black))
                                            using (var yellowBrush = new SolidBrush(Color.Yellow))
                                            using (var font = new Font(Font.FontFamily, 20, FontStyle.Bold))
                                            using (var stringFormat = new StringFormat())
                                            {
                                                stringFormat.LineAlignment = StringAlignment.Center;
                                                stringFormat.Alignment = StringAlignment.Center;
                                                g.FillRectangle(yellowBrush, new Rectangle(point.X + 5, 5, 50, 50));
                                                g.DrawString(targets.Key.ToString(), font, blackBrush, new Rectangle(point.X + 5, 5, 50, 50), stringFormat);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (targets.Key == activeGroup)
                                        {
                                            g.DrawLine(purple, point.X, 0, point.X, pbPreview.Height);
                                        }
                                        else
                                        {
                                            g.DrawLine(red, point.X, 0, point.X, pbPreview.Height);
                                        }
                                    }
                                    first = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first click while the rightmost box is empty sets that target, the next sets the
        /// leftmost one, and once both are set FillTargets lays out the lines; later clicks only
        /// update picturePoint until a Set button clears a box.
        /// </summary>
        private void pbPreview_MouseClick(object sender, MouseEventArgs e)
        {
            Point loc = e.Location;
            bool fill = false;
            double diffWidth;
            picturePoint = TranslateZoomMousePosition(pbPreview, pbPreview.Image, loc, out diffWidth);

            if (txtRM.Text == "")
            {
                RightMostTarget = picturePoint;
                txtRM.Text = string.Format("{0},{1}", picturePoint.X, picturePoint.Y);
                fill = true;
            }
            else if (txtLM.Text == "")
            {
                LeftMostTarget = picturePoint;
                txtLM.Text = string.Format("{0},{1}", picturePoint.X, picturePoint.Y);
                fill = true;
            }
            if (fill)
            {
                FillTargets();
            }
        }

        /// <summary>
        /// Needs both targets and a displayed image. The physical span is all target widths plus
        /// the gaps between lanes minus both margins, and add is image pixels per unit: two lanes
        /// of 134 with no gap give 268 - 28 = 240, and targets at X 40 and 1000 give 960 / 240 = 4.
        /// </summary>
        void FillTargets()
        {
            if (!LeftMostTarget.IsEmpty)
            {
                if (!RightMostTarget.IsEmpty)
                {
                    if (pbPreview.Image != null)
                    {
                        var distance = (targetWidth * (lastLane - firstLane + 1) + gap * (lastLane - firstLane)) - leftMargin - rightMargin;
                        var add = (RightMostTarget.X - LeftMostTarget.X) / distance;

                        var imgDiffWidth = 0.0;
                        TranslateZoomMousePosition(pbPreview, pbPreview.Image, new Point(0, 0), out imgDiffWidth);
                        var divideFactor = (double)(pbPreview.Width - imgDiffWidth * 2) / pbPreview.Image.Width;

                        // Following that example with a factor of 1, lines sit 25 × 4 = 100 pixels
                        // apart and each lane ends with an extra (14 + 0) × 4 = 56, so the left
                        // lane gets 40 to 440 and the next 596 to 996. Lanes are numbered down
                        // from the last lane, so the leftmost group carries the highest number.
                        var x = LeftMostTarget.X * divideFactor + imgDiffWidth;
                        TargetLocations.Clear();
                        Settings.TargetLocations.Clear();
                        var lane = lastLane;
                        for (int i = 0; i < (lastLane - firstLane + 1) * 5; i++)
                        {
                            if (!TargetLocations.ContainsKey(lane))
                            {
                                TargetLocations.Add(lane, new List<Point>());
                            }
                            TargetLocations[lane].Add(new Point((int)x, (int)(horizontalLineY / divideFactor)));
                            x += this.centerToCenter * add * divideFactor;
                            if ((i + 1) % 5 == 0)
                            {
                                x += (leftMargin + gap) * add * divideFactor;
                                lane--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns preview lines into image pixels with X = (control X - padding) / divideFactor, and
        /// gives every point the horizontal line's Y over the factor, which flattens any earlier
        /// tilt. Nothing happens without an image; lanes missing from the preview dictionary keep
        /// their stored points.
        /// </summary>
        void buildTargetLocationsReal()
        {
            if (pbPreview.Image != null)
            {
                var imgDiffWidth = 0.0;
                TranslateZoomMousePosition(pbPreview, pbPreview.Image, new Point(0, 0), out imgDiffWidth);
                var divideFactor = (double)(pbPreview.Width - imgDiffWidth * 2) / pbPreview.Image.Width;
                foreach (var targets in TargetLocations)
                {
                    var key = targets.Key;
                    if (!Settings.TargetLocations.ContainsKey(key))
                    {
                        Settings.TargetLocations.Add(key, new List<Point>());
                    }
                    Settings.TargetLocations[key].Clear();
                    foreach (var point in targets.Value)
                    {
                        Settings.TargetLocations[key].Add(new Point((int)((point.X - imgDiffWidth) / divideFactor), (int)(horizontalLineY / divideFactor)));
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the box lets the next click capture this target again, and the paint handler
        /// hides the vertical lines until it is set.
        /// </summary>
        private void btnSetRM_Click(object sender, EventArgs e)
        {
            txtRM.Text = "";
            RightMostTarget = new Point();
        }

        private void btnSetLM_Click(object sender, EventArgs e)
        {
            txtLM.Text = "";
            LeftMostTarget = new Point();
        }

        /// <summary>
        /// The first lane in dictionary order whose first or last line is within 3 pixels starts a
        /// drag and becomes the active group, with the first line checked before the last; only
        /// when no line is hit can the horizontal line be grabbed.
        /// </summary>
        private void pbPreview_MouseDown(object sender, MouseEventArgs e)
        {
            Point loc = e.Location;
            int adjust = -1;
            foreach (var group in TargetLocations)
            {
                if (Math.Abs(group.Value.First().X - loc.X) < 3)
                {
                    adjust = group.Key;
                    movingFirst = adjust;
                    activeGroup = adjust;
                    return;
                }
                else if (Math.Abs(group.Value.Last().X - loc.X) < 3)
                {
                    adjust = group.Key;
                    movingLast = adjust;
                    activeGroup = adjust;
                    return;
                }
            }
            if (isOverLineH(loc))
            {
                movingHorizontal = true;
            }

        }

        private bool movingHorizontal;

        /// <summary>
        /// Ends every drag but keeps activeGroup, so the keyboard can still move that group
        /// afterwards.
        /// </summary>
        private void pbPreview_MouseUp(object sender, MouseEventArgs e)
        {
            movingFirst = -1;
            movingLast = -1;
            movingHorizontal = false;
        }

        /// <summary>
        /// Dragging a first line moves the whole group so it follows the pointer; dragging a last
        /// line keeps the first fixed and respaces the rest, so first 100 and pointer 300 give a
        /// spacing of 50 and lines at 100, 150, 200, 250 and 300. A pointer left of the first line
        /// is ignored.
        /// </summary>
        private void pbPreview_MouseMove(object sender, MouseEventArgs e)
        {
            Point loc = e.Location;
            double diffWidth;
            picturePoint = TranslateZoomMousePosition(pbPreview, pbPreview.Image, loc, out diffWidth);
            var overLine = isOverLine(loc);
            {
                if (overLine)
                {
                    pbPreview.Cursor = Cursors.SizeWE;
                }
                else
                {
                    pbPreview.Cursor = Cursors.Cross;
                }
            }
            if (movingFirst != -1)
            {
                var points = TargetLocations[movingFirst];
                var move = points.First().X - loc.X;
                var list = new List<Point>();
                foreach (var point in points)
                {
                    list.Add(new Point(point.X - move, point.Y));
                }
                TargetLocations[movingFirst] = list;
                pbPreview.Refresh();
            }
            if (movingLast != -1)
            {
                var points = TargetLocations[movingLast];
                var dist = (loc.X - points.First().X) / 4.0;
                if (dist < 0)
                {
                    return;
                }
                var list = new List<Point>();
                var i = 0;
                foreach (var point in points)
                {
                    list.Add(new Point(points.First().X + (int)(dist * i), point.Y));
                    i++;
                }
                TargetLocations[movingLast] = list;
                pbPreview.Refresh();
            }
            // The up-down cursor is chosen only when not over a vertical line, so vertical lines
            // take precedence.
            if (!overLine)
            {
                if (isOverLineH(loc))
                {
                    pbPreview.Cursor = Cursors.SizeNS;
                }
                else
                {
                    pbPreview.Cursor = Cursors.Cross;
                }
            }
            if (movingHorizontal)
            {
                horizontalLineY = loc.Y;
                pbPreview.Refresh();
            }
        }

        /// <summary>
        /// The caller's object is kept rather than copied, so edits through Settings and the
        /// fine-tune handlers land in it directly. The lane, gap and width boxes are disabled, and
        /// the "." texts with (1,1) points mark both targets as set, so lines are drawn and clicks
        /// do not replace them.
        /// </summary>
        internal void LoadSettings(CameraSettings cameraSettings)
        {
            this.settings = cameraSettings;
            this.firstLane = settings.FirstLane;
            this.txtFirstLane.Text = firstLane.ToString();
            this.txtFirstLane.Enabled = false;
            this.lastLane = settings.LastLane;
            this.txtLastLane.Text = lastLane.ToString();
            this.txtLastLane.Enabled = false;
            this.gap = settings.Gap;
            this.txtGap.Text = gap.ToString();
            this.txtGap.Enabled = false;
            this.targetWidth = settings.Width;
            this.txtWidth.Text = targetWidth.ToString();
            this.txtWidth.Enabled = false;
            this.txtURL.Text = settings.Url;
            this.txtVASTCamera.Text = settings.VASTCameraID.ToString();
            this.txtVASTServer.Text = settings.VASTServer;
            this.cbReader.SelectedItem = settings.Reader;
            doLoadTranslate = true;
            this.txtLM.Text = ".";
            this.txtRM.Text = ".";
            this.RightMostTarget = new Point(1, 1);
            this.LeftMostTarget = new Point(1, 1);
        }

        private void cbDumpFrames_CheckedChanged(object sender, EventArgs e)
        {
            dumpframes = cbDumpFrames.Checked;
        }

        /// <summary>
        /// Falls back to the first reader when LoadSettings did not select one; the index change
        /// also runs the handler that stores Reader.
        /// </summary>
        private void CameraSetup_Load(object sender, EventArgs e)
        {
            cbReader.SelectedIndex = cbReader.SelectedIndex < 0 ? 0 : cbReader.SelectedIndex;
        }

        private void cbReader_SelectedIndexChanged(object sender, EventArgs e)
        {
            Reader = cbReader.SelectedItem.ToString();
        }

        private void txtVASTServer_TextChanged(object sender, EventArgs e)
        {
            this.VASTServer = txtVASTServer.Text;
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            setPreviewView();
        }

        /// <summary>
        /// Full shows the image at natural size with scrolling, Fit stretches the preview to the
        /// panel, and Zoom scales it by the percentage: a 1280 by 720 image at 150 becomes 1920 by
        /// 1080.
        /// </summary>
        private void setPreviewView()
        {
            if (rbFull.Checked)
            {
                pbPreview.SizeMode = PictureBoxSizeMode.AutoSize;
                panel1.AutoScroll = true;
            }
            else if (rbFit.Checked)
            {
                pbPreview.SizeMode = PictureBoxSizeMode.Zoom;
                panel1.AutoScroll = false;
                pbPreview.Size = panel1.Size;
            }
            else if (rbZoom.Checked)
            {
                pbPreview.SizeMode = PictureBoxSizeMode.Zoom;
                panel1.AutoScroll = true;

                if (pbPreview.Image != null)
                {
                    pbPreview.Size = new Size((int)(pbPreview.Image.Width * (float)nudZoom.Value / 100), (int)(pbPreview.Image.Height * (float)nudZoom.Value / 100));
                }

            }
        }

        private void nudZoom_ValueChanged(object sender, EventArgs e)
        {
            setPreviewView();
        }

        /// <summary>
        /// The caller reads SaveChanges after the form closes; Cancel below sets it to false.
        /// </summary>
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
    }
}
