/*
 * Calibrates where each lane's five targets sit in a single camera's image. Frame keeps one still
 * snapshot in pbPreview until a new one is requested, and pbPreview_Paint draws all overlays on it
 * from the shared fields. Lanes from Settings.FirstLane to LastLane appear as numbered circles
 * laid out right to left. A lane's five points come from clicking its rightmost and then its
 * leftmost target (interpolated by calculateNewLane), from arrow-key tuning in ProcessCmdKey, or
 * from copying a group found by Hough circle detection in findTargets and FilterCircles. Results
 * are written directly into Settings.TargetLocations, and SaveChanges tells the caller whether
 * Save closed the form.
 */
using System.ComponentModel;
using System.Drawing.Imaging;
using GALRAZO.Extensions;
using Emgu.CV;
using Emgu.CV.Structure;
using Color = System.Drawing.Color;
using Timer = System.Timers.Timer;
using Emgu.CV.CvEnum;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace GALRAZO
{
    public partial class SingleCameraSetup : Form
    {
        /// <summary>
        /// pbZoom shows a region one third of its own size in each direction, stretched to fill it,
        /// so the enlargement is threefold.
        /// </summary>
        private const int ZOOM_FACTOR = 3;

        /// <summary>
        /// One 50 by 50 rectangle per lane, in image coordinates. Index 0 is FirstLane, so a lane's
        /// index is always SelectedLane minus FirstLane. setupCircles rebuilds the list and
        /// calculateNewLane moves entries.
        /// </summary>
        private List<Rectangle> laneCircles = new();
        /// <summary>
        /// Deep copy of TargetLocations, taken when "All" is clicked and after every Alt+arrow
        /// move. The end adjustments in ProcessCmdKey rebuild every point from it. It stays null
        /// until "All" has been clicked.
        /// </summary>
        private Dictionary<int, List<Point>> originalLocations;
        /// <summary>
        /// Rightmost and Leftmost are the two clicked end targets of the selected lane, in image
        /// pixels. Point.Empty, which is (0,0), means "not picked yet", so a pick exactly at pixel
        /// (0,0) reads as no pick. Rightmost set with Leftmost empty means the first of the two
        /// clicks is done.
        /// </summary>
        private Point Rightmost = Point.Empty;
        private Point Leftmost = Point.Empty;
        /// <summary>
        /// Hit area and drawn position of the "All" button. It is fixed near the image's top-left
        /// corner, so it scrolls with the image.
        /// </summary>
        private Rectangle allCircle = new Rectangle(5, 5, 50, 50);
        /// <summary>
        /// Last mouse position over pbPreview, used as the point the zoom view is built around.
        /// </summary>
        private Point picturePoint;
        /// <summary>
        /// Crop rectangle last cut out by showSelectedLane. pbTarget_Paint uses it to map image
        /// points into pbTarget.
        /// </summary>
        private Rectangle targetRect;
        /// <summary>
        /// Set only by SetRecalibrateMode. While it is set, Save is refused until IsConfigured
        /// holds.
        /// </summary>
        private bool cantCloseUncalibrated;
        /// <summary>
        /// While true, setupCircles does nothing, and the layout runs on the next accepted frame
        /// instead.
        /// </summary>
        private bool layoutCirclesOnFrame = false;
        /// <summary>
        /// Together with takeNewSnapShot this keeps one still image: after the first frame, further
        /// frames are dropped until "Refresh image" asks for another.
        /// </summary>
        private bool gotFrame;
        private bool takeNewSnapShot;
        /// <summary>
        /// True after clicking "All", so arrow keys move lane ends for every lane. A click that
        /// falls through to lane selection or picking clears it.
        /// </summary>
        private bool allSelected;
        /// <summary>
        /// Detection region in image pixels, or null for the whole image. The mouse handlers draw
        /// it while SetArea is true.
        /// </summary>
        private Rectangle? area;
        /// <summary>
        /// Where the current area drag began. The area is normalized against it, so dragging up or
        /// left still gives a positive size.
        /// </summary>
        private Point areaStart = Point.Empty;

        /// <summary>
        /// Groups of exactly five circles from FilterCircles, each sorted by X, with the leftmost
        /// group first. They are drawn yellow and can be clicked to copy into a lane.
        /// </summary>
        private List<List<CircleF>> detectedTargets = [];
        /// <summary>
        /// Detected circles that fell into no group. They are only drawn, in red.
        /// </summary>
        private List<CircleF> allDetectedCircles = [];
        /// <summary>
        /// Lane being edited; 0 means none is selected.
        /// </summary>
        private int _selectedLane;

        /// <summary>
        /// Needs a valid lane range starting above 0 and as many TargetLocations entries as lanes.
        /// Only the count is compared, not which keys exist. Example: FirstLane 3 and LastLane 6
        /// need 4 entries.
        /// </summary>
        public bool IsConfigured => Settings.FirstLane > 0 && Settings.LastLane >= Settings.FirstLane && Settings.TargetLocations.Count == Settings.LastLane - Settings.FirstLane + 1;
        public SingleCameraSetup()
        {
            // Settings is not set here; it must be assigned before the form is shown, since Shown
            // and the paint handlers read it.
            InitializeComponent();
        }

        /// <summary>
        /// Camera settings edited in place; all lane and target data the form reads or writes lives
        /// here. The Hidden attribute keeps the designer from serializing the property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Camera.CameraSettings Settings { get; set; }

        /// <summary>
        /// No validation is done, so any int can be stored. The rest of the class treats 0 as "no
        /// lane selected".
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedLane
        {
            get => _selectedLane;
            set => _selectedLane = value;
        }

        /// <summary>
        /// True only when Save closed the form; Shown and Cancel set it to false. Callers read it
        /// after the form closes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SaveChanges { get; set; }

        /// <summary>
        /// True from pressing Set area (or A) until the mouse is released after dragging. While it
        /// is true, clicks on the image are ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SetArea { get; private set; }

        /// <summary>
        /// Receives camera frames, possibly from another thread. Once a snapshot exists, every
        /// frame is dropped unless a new one was requested, so the calibrated image stays still.
        /// </summary>
        internal void Frame(Camera.EventArgsFrame e)
        {
            if (gotFrame && !takeNewSnapShot)
            {
                return;
            }

            // Controls must be touched on the UI thread, so the call is re-run there through
            // Invoke, which blocks the caller until it finishes. The drop check above runs before
            // this, so dropped frames cost no thread switch.
            if (pbPreview.InvokeRequired)
            {
                pbPreview.Invoke(() => Frame(e));
                return;
            }
            
            // The previous image is held until the converted 24-bit copy is assigned and only then
            // disposed, so the picture box never shows a disposed bitmap.
            Image img = pbPreview.Image;
            pbPreview.Image = e.Bitmap.CopyToNewBPP(PixelFormat.Format24bppRgb);

            if (img != null)
            {
                img.Dispose();    
            }

            // The flag must be cleared before setupCircles runs, because setupCircles returns
            // early while it is set.
            if (layoutCirclesOnFrame)
            {
                layoutCirclesOnFrame = false;
                setupCircles();
            }

            // Clearing the request after the swap means one click on Refresh image yields exactly
            // one new frame.
            takeNewSnapShot = false;
            gotFrame = true;
        }

        /// <summary>
        /// Draws every overlay in image coordinates, which match pbPreview's client coordinates
        /// because the box auto-sizes to the image. Layers, in drawing order: unmatched detections,
        /// grouped detections with lane labels, the detection area, lane circles with the All
        /// button, each lane's box and target crosses, and a pending rightmost pick.
        /// </summary>
        private void pbPreview_Paint(object sender, PaintEventArgs e)
        {
            using (Pen targetPen = new Pen(System.Drawing.Brushes.Red, 2))
            using (Pen crosshairPen = new Pen(System.Drawing.Brushes.Red, 1))
            {
                // The crosshair arms follow the Size box. With size 4, the vertical arm spans 4 px
                // above and below the centre and the horizontal arm runs 16 px to the right.
                var size = (int) nudTargetSize.Value;
                foreach (var target in allDetectedCircles)
                {
                    e.Graphics.DrawEllipse(targetPen, target.Center.X - target.Radius, target.Center.Y - target.Radius, target.Radius * 2, target.Radius * 2);
                    e.Graphics.DrawLine(crosshairPen, target.Center.X, target.Center.Y - size, target.Center.X, target.Center.Y + size);
                    e.Graphics.DrawLine(crosshairPen, target.Center.X, target.Center.Y, target.Center.X + size * 4, target.Center.Y);
                }
            }
            
            using (Font fnt = new Font(Font.FontFamily, 20, FontStyle.Bold))
            using (Pen largeTargetPen = new Pen(System.Drawing.Brushes.Yellow, 2))
            {
                // Labels are numbered only when exactly one group was found per lane. Groups run
                // leftmost first and lanes are laid out right to left, so the first group gets
                // LastLane and each next group one lower. With any other count, every label shows
                // "?".
                var hasCorrectAmount = detectedTargets.Count == (Settings.LastLane - Settings.FirstLane) + 1;
                var startLane = Settings.LastLane;
                foreach (var target in detectedTargets)
                {
                    foreach (var circle in target)
                    {
                        e.Graphics.DrawEllipse(largeTargetPen, circle.Center.X - circle.Radius, circle.Center.Y - circle.Radius, circle.Radius * 2, circle.Radius * 2);
                    }
                    var rect = RectangleForLane(target);
                    e.Graphics.FillEllipse(System.Drawing.Brushes.Yellow, rect);
                    using (StringFormat fmt = new StringFormat())
                    {
                        fmt.LineAlignment = StringAlignment.Center;
                        fmt.Alignment = StringAlignment.Center;
                        e.Graphics.DrawString(hasCorrectAmount ? startLane.ToString() : "?", fnt, System.Drawing.Brushes.Black, rect, fmt);
                        startLane--;
                    }
                }
            }

            if (area != null)
            {
                using (Pen areaPen = new Pen(System.Drawing.Brushes.DeepPink, 2))
                {
                    e.Graphics.DrawRectangle(areaPen, area.Value);
                }
            }
            
            // The lane overlay needs a valid range: FirstLane above 0 and LastLane not below it.
            if (Settings.FirstLane > 0 && Settings.LastLane >= Settings.FirstLane)
            {
                using (Font fnt = new Font(Font.FontFamily, 20, FontStyle.Bold))
                {
                    using (Pen p = new Pen(System.Drawing.Brushes.Black, 3))
                    {
                        // laneCircles index 0 is FirstLane, so counting up from FirstLane pairs
                        // each circle with its lane. Colours: orange for the selected lane, light
                        // green for a calibrated one, red for one not yet set.
                        var lane = Settings.FirstLane;
                        foreach (var circ in laneCircles)
                        {
                            var brush = (lane == SelectedLane ? System.Drawing.Brushes.Orange : (Settings.TargetLocations.ContainsKey(lane) ? System.Drawing.Brushes.LightGreen : System.Drawing.Brushes.Red));
                            e.Graphics.FillEllipse(brush, circ);
                            e.Graphics.DrawArc(p, circ, 0, 360);
                            using (StringFormat fmt = new StringFormat())
                            {
                                fmt.LineAlignment = StringAlignment.Center;
                                fmt.Alignment = StringAlignment.Center;
                                e.Graphics.DrawString(lane.ToString(), fnt, System.Drawing.Brushes.White, circ, fmt);
                            }

                            lane++;
                        }

                        // The All button appears only once every lane has locations, because the
                        // All-mode keys in ProcessCmdKey index every lane from FirstLane to
                        // LastLane.
                        if (IsConfigured)
                        {
                            var brush = allSelected ? System.Drawing.Brushes.Orange : System.Drawing.Brushes.Red;
                            e.Graphics.FillEllipse(brush, allCircle);
                            e.Graphics.DrawArc(p, allCircle, 0, 360);
                            using (StringFormat fmt = new StringFormat())
                            {
                                fmt.LineAlignment = StringAlignment.Center;
                                fmt.Alignment = StringAlignment.Center;
                                e.Graphics.DrawString("All", fnt, System.Drawing.Brushes.White, allCircle, fmt);
                            }
                        }
                    }
                }
                
                

                foreach (var item in Settings.TargetLocations)
                {
                    using (Pen p = new Pen((item.Key == SelectedLane ? System.Drawing.Brushes.Orange : System.Drawing.Brushes.Red), 2))
                    {
                        var start = item.Value.First();
                        var stop = item.Value.Last();
                        var span = stop.X - start.X;

                        // The box pads the lane's first and last target by a share of their
                        // horizontal span. With a span of 100, it reaches 16 px beyond each end
                        // horizontally and 18 px above the first and below the last target. It
                        // relies on points stored left to right, as calculateNewLane writes them.
                        e.Graphics.DrawRectangle(p, start.X - span * 0.16f, start.Y - span * 0.18f, stop.X + span * 0.16f - (start.X - span * 0.16f), stop.Y + span * 0.18f - (start.Y - span * 0.18f));
                        foreach(var t in item.Value)
                        {
                            e.Graphics.DrawLine(p, t.X - 5, t.Y - 5, t.X + 5, t.Y + 5);
                            e.Graphics.DrawLine(p, t.X - 5, t.Y + 5, t.X + 5, t.Y - 5);
                        }
                    }    
                }

                // A red cross marks the first click while the second is still awaited.
                if (Rightmost != Point.Empty && Leftmost == Point.Empty)
                {
                    using (Pen p = new Pen(System.Drawing.Brushes.Red, 3))
                    {
                        e.Graphics.DrawLine(p, Rightmost.X - 10, Rightmost.Y - 10, Rightmost.X + 10, Rightmost.Y + 10);
                        e.Graphics.DrawLine(p, Rightmost.X - 10, Rightmost.Y + 10, Rightmost.X + 10, Rightmost.Y - 10);
                    }
                }
            }
        }

        /// <summary>
        /// Clickable yellow label for a detected group: 50 by 50, centred horizontally on the
        /// group's third circle and starting 50 px below its centre. Paint and click both use it,
        /// so the drawn label and the hit area match. It needs at least three circles;
        /// FilterCircles groups have five.
        /// </summary>
        private static Rectangle RectangleForLane(List<CircleF> target)
        {
            return new Rectangle((int)target[2].Center.X - 25, (int)(target[2].Center.Y + 50), 50, 50);
        }

        /// <summary>
        /// Every edit re-parses the box. Text that is not an int throws and the exception is
        /// swallowed, leaving FirstLane and the layout as they were. A parsed value lays out the
        /// circles again and reselects FirstLane.
        /// </summary>
        private void txtFirstLane_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Settings.FirstLane = int.Parse(txtFirstLane.Text);
                setupCircles();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Places one circle per lane near the bottom of the visible part of the image. When
        /// selectLane is true, it also selects FirstLane and loads that lane's picks. Scroll and
        /// resize pass false to move the circles without changing the selection.
        /// </summary>
        private void setupCircles(bool selectLane = true)
        {
            // With no snapshot there is nothing to size the layout from, so it is deferred to the
            // first frame, as SetRecalibrateMode does.
            if (pbPreview.Image == null)
            {
                layoutCirclesOnFrame = true;
            }

            if (layoutCirclesOnFrame || pbPreview.Image == null)
                return;

            // Refreshes pbTarget for the current selection; it is called again below after
            // SelectedLane may change.
            showSelectedLane();
            if (Settings.FirstLane > 0 && Settings.LastLane >= Settings.FirstLane)
            {
                // top is the lower edge of what panel1 shows, in image coordinates, capped at the
                // image height. Circles sit 100 px above it so they stay in view while scrolling.
                int top = Math.Min(pbPreview.Height, panel1.Height + panel1.VerticalScroll.Value);

                laneCircles = new();

                // Lanes fill equal slots across the image width, right to left. Example: width
                // 1200 and 4 lanes give slots of 300, and FirstLane (x = 1) gets X = 1200 - 300 +
                // 150 - 25 = 1025, centring it at 1050 in the rightmost slot. A calibrated lane is
                // instead centred between its first and last target.
                var count = Settings.LastLane - Settings.FirstLane + 1;
                int width = pbPreview.Image.Width;
                int lineWidth = width / count;
                for (int x = 1; x <= count; x++)
                {
                    var circ = new Rectangle(width - (lineWidth * x)+(lineWidth/2) - 25, top - 100, 50, 50);
                    var lane = Settings.FirstLane - 1 + x;
                    if (Settings.TargetLocations.ContainsKey(lane))
                    {
                        circ.X = Settings.TargetLocations[lane].First().X + ((Settings.TargetLocations[lane].Last().X - Settings.TargetLocations[lane].First().X)/2) - 25;
                    }
                    laneCircles.Add(circ);
                }

                // Any pending or loaded pick is dropped here, including on scroll and resize. With
                // selectLane, the picks are reloaded below from stored locations.
                Rightmost = Leftmost = Point.Empty;

                if (selectLane)
                {
                    SelectedLane = Settings.FirstLane;
                    if (!Settings.TargetLocations.ContainsKey(SelectedLane))
                    {
                        lblInstruction.Text = "Select rightmost target on lane " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                        Rightmost = Leftmost = Point.Empty;
                    }
                    else
                    {
                        lblInstruction.Text = "Press ENTER for next target or use arrow keys or shift + arrow keys to finetune target " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                        Rightmost = Settings.TargetLocations[SelectedLane].Last();
                        Leftmost = Settings.TargetLocations[SelectedLane].First();
                    }

                    pbPreview.Invalidate();
                    showSelectedLane();
                    pbPreview.Invalidate();
                }
            }
            else
            {
                // With no valid range nothing can be selected, so SelectedLane returns to 0 and no
                // lane circles are drawn.
                SelectedLane = 0;
                laneCircles = new();
                lblInstruction.Text = "Set first and last lane\r\nOr use autodetect and click the yellow circle to calibrate lane.";
            }

            pbPreview.Invalidate();
        }

        /// <summary>
        /// Same parse-and-relayout rule as the FirstLane box, applied to LastLane.
        /// </summary>
        private void txtLastLane_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Settings.LastLane = int.Parse(txtLastLane.Text);
                setupCircles();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles, in priority order: the All button, a detected group's yellow label, a lane
        /// circle, and finally target picking for the selected lane. It is ignored while an area is
        /// drawn. WinForms raises Click before MouseUp, so the release that finishes an area is
        /// ignored too.
        /// </summary>
        private void pbPreview_Click(object sender, EventArgs e)
        {
            if (SetArea) return;
            // The click comes from the mouse on the picture box, so the args are MouseEventArgs,
            // and Location is in image pixels.
            var mouseEvent = (MouseEventArgs)e;
            var coordinates = mouseEvent.Location;

            if (allCircle.Contains(coordinates) && IsConfigured)
            {
                SelectedLane = 0;
                Rightmost = Leftmost = Point.Empty;
                // Round-tripping through JSON gives a deep copy whose point lists are separate
                // from the live ones. The end adjustments compute from this copy.
                originalLocations = JsonConvert.DeserializeObject<Dictionary<int, List<Point>>>(JsonConvert.SerializeObject(Settings.TargetLocations));
                lblInstruction.Text = "Move rightmost lane with arrows, leftmost lane with shift+arrows and everything with alt+arrows\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                allSelected = true;
                pbPreview.Invalidate();
                return;
            }

            var selectedTarget = detectedTargets.Select((t, idx) => new { t, idx })
                                      .FirstOrDefault(x => RectangleForLane(x.t).Contains(coordinates));

            if (selectedTarget != null)
            {
                var hasCorrectAmount = detectedTargets.Count == (Settings.LastLane - Settings.FirstLane) + 1;
                // Groups are labelled from LastLane down, so group index 0 maps to LastLane,
                // matching the label drawn in paint. When the group count differs from the lane
                // count, the user types the lane instead; a cancelled or non-numeric answer
                // aborts.
                var toLane = Settings.LastLane - selectedTarget.idx;

                if (!hasCorrectAmount)
                {
                    var simpleInput = Prompt.ShowDialog("Lane", "Which lane do you want to copy to?");
                    if (simpleInput == null || !int.TryParse(simpleInput, out var newLane))
                    {
                        return;
                    }

                    toLane = newLane;
                }
                // Only lanes between FirstLane and LastLane can receive a copy; any other lane is
                // refused with a warning.
                if (toLane < Settings.FirstLane || toLane > Settings.LastLane)
                {
                    MessageBox.Show("Can't copy to lane " + toLane, "Wrong lane", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (Settings.TargetLocations.ContainsKey(toLane))
                {
                    Settings.TargetLocations.Remove(toLane);
                }
                Settings.TargetLocations.Add(toLane, new List<Point>());
                // Copies the centres of the group's five circles, left to right, each moved one
                // pixel right. The copied ends become Leftmost and Rightmost. calculateNewLane
                // then replaces all five with evenly spaced points between those ends, so only the
                // end positions survive.
                for(int i = 0; i < 5; i++)
                {
                    Settings.TargetLocations[toLane].Add(new((int)selectedTarget.t[i].Center.X + 1, (int)selectedTarget.t[i].Center.Y));
                }
                SelectedLane = toLane;
                Leftmost = Settings.TargetLocations[toLane].First();
                Rightmost = Settings.TargetLocations[toLane].Last();
                calculateNewLane();
                LaneSelected();
            }
            else
            {
                allSelected = false;
                var lane = Settings.FirstLane;
                // Lane circles are checked in lane order. A hit selects that lane and, through
                // LaneSelected, loads or resets its picks.
                foreach (var circ in laneCircles)
                {
                    if (circ.Contains(coordinates))
                    {
                        SelectedLane = lane;
                        LaneSelected();
                        return;
                    }

                    lane++;
                }

                // Picking needs laid-out lanes and a selected lane. The first click sets
                // Rightmost, the second sets Leftmost and builds the lane, and any further click
                // starts over with a new Rightmost, discarding the lane's stored locations.
                if (laneCircles != null && laneCircles.Count > 0 && SelectedLane > 0)
                {
                    if (Rightmost == Point.Empty)
                    {
                        Rightmost = coordinates;
                        lblInstruction.Text = "Select leftmost target on lane " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                        pbPreview.Invalidate();
                        return;
                    }

                    if (Leftmost == Point.Empty)
                    {
                        // Leftmost may not lie right of Rightmost. An equal X is accepted and
                        // gives five points on the same X.
                        if (coordinates.X > Rightmost.X)
                        {
                            MessageBox.Show("Leftmost must be to the left of rightmost", "Wrong coordinate", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            Leftmost = coordinates;

                            calculateNewLane();
                            lblInstruction.Text = "Press ENTER for next target or use arrow keys or shift + arrow keys to finetune target " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                        }
                    }
                    else
                    {
                        Leftmost = Point.Empty;
                        Rightmost = coordinates;
                        lblInstruction.Text = "Select leftmost target on lane " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                        Settings.TargetLocations.Remove(SelectedLane);
                        showSelectedLane();
                        pbPreview.Invalidate();
                        return;
                    }
                }
            }

            pbPreview.Invalidate();
        }

        /// <summary>
        /// Loads the selected lane's state. With stored locations, the first and last points become
        /// Leftmost and Rightmost so arrow keys can adjust them; without, picking starts from
        /// scratch. It also refreshes the crop in pbTarget.
        /// </summary>
        private void LaneSelected()
        {
            if (!Settings.TargetLocations.ContainsKey(SelectedLane))
            {
                lblInstruction.Text = "Select rightmost target on lane " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                Rightmost = Leftmost = Point.Empty;
            }
            else
            {
                lblInstruction.Text = "Press ENTER for next target or use arrow keys or shift + arrow keys to finetune target " + SelectedLane + "\r\nOr use autodetect and click the yellow circle to calibrate lane.";
                Rightmost = Settings.TargetLocations[SelectedLane].Last();
                Leftmost = Settings.TargetLocations[SelectedLane].First();
            }

            pbPreview.Invalidate();
            showSelectedLane();
            pbPreview.Invalidate();
        }

        /// <summary>
        /// Rebuilds the selected lane from Leftmost and Rightmost. It moves the lane's circle to
        /// their midpoint and stores five points evenly spaced from Leftmost (index 0) to Rightmost
        /// (index 4). SelectedLane must lie in the lane range, since it indexes laneCircles by its
        /// offset.
        /// </summary>
        private void calculateNewLane()
        {
            var offset = SelectedLane - Settings.FirstLane;
            var circ = laneCircles[offset];
            circ.X = Leftmost.X + (Rightmost.X - Leftmost.X) / 2 - 25;
            laneCircles[offset] = circ;
            Settings.TargetLocations.Remove(SelectedLane);

            // Example: Leftmost (100,200) and Rightmost (500,220) give points (100,200),
            // (200,205), (300,210), (400,215), (500,220). Each step multiplies before dividing, so
            // each point is rounded by a single integer division.
            var setSizeX = Rightmost.X - Leftmost.X;
            var setSizeY = Rightmost.Y - Leftmost.Y;
            Settings.TargetLocations.Add(SelectedLane, new());

            for (int i = 0; i < 5; i++)
            {
                Settings.TargetLocations[SelectedLane].Add(new(Leftmost.X + i * setSizeX/4, Leftmost.Y + i * setSizeY/4));
            }

            showSelectedLane();
        }

        /// <summary>
        /// Cuts the area around the selected lane out of the snapshot into pbTarget and records the
        /// crop in targetRect. Without stored locations for the lane, pbTarget is emptied.
        /// </summary>
        private void showSelectedLane()
        {
            if (!Settings.TargetLocations.ContainsKey(SelectedLane))
            {
                pbTarget.Image?.Dispose();
                pbTarget.Image = null;
                return;
            }

            var first = Settings.TargetLocations[SelectedLane].First();
            var last = Settings.TargetLocations[SelectedLane].Last();
            // The crop is sized from the span between the first and last point. Example: a span of
            // 102 gives width 134, height 34 and a 16 px margin left of point 0. The crop is
            // centred vertically on point 2.
            double width = (last.X - first.X) / 102d * 134d;
            double height = width / 134f * 34f;
            double extra = width / 134d * 16d;
            try
            {
                var img = (Bitmap)pbPreview.Image;
                Rectangle rect = new Rectangle((int)(Settings.TargetLocations[SelectedLane][0].X - extra), (int)(Settings.TargetLocations[SelectedLane][2].Y - height / 2d), (int)width, (int)height);
                targetRect = new(rect.Location, rect.Size);
                // Clone throws when the rectangle leaves the bitmap, and the catch below handles
                // that. The clone is copied into a fresh Bitmap and released, and the previous
                // crop is disposed before it is replaced.
                var crop = img.Clone(rect, img.PixelFormat);
                var bmp = new Bitmap(crop);
                crop.Dispose();
                pbTarget.Image?.Dispose();
                pbTarget.Image = bmp;
            }
            catch (Exception)
            {
                // A crop outside the snapshot leaves no stale crop of another lane behind.
                pbTarget.Image?.Dispose();
                pbTarget.Image = null;
                return;
            }
        }

        /// <summary>
        /// Red crosshair through the centre of the zoom box, over the enlarged view set by
        /// MouseMove.
        /// </summary>
        private void pbZoom_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(System.Drawing.Pens.Red, new Point(0, pbZoom.Height / 2), new Point(pbZoom.Width, pbZoom.Height / 2));
            e.Graphics.DrawLine(System.Drawing.Pens.Red, new Point(pbZoom.Width / 2, 0), new Point(pbZoom.Width / 2, pbZoom.Height));

        }

        /// <summary>
        /// Marks the result as kept. FormClosing may still cancel the close in recalibrate mode.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveChanges = true;
            Close();
        }

        /// <summary>
        /// Locks the lane range and requires a full calibration before Save can close. Setting the
        /// text boxes fires TextChanged, but with layoutCirclesOnFrame set, setupCircles waits for
        /// the next frame before laying out.
        /// </summary>
        internal void SetRecalibrateMode()
        {
            cantCloseUncalibrated = true;
            layoutCirclesOnFrame = true;
            txtFirstLane.Enabled = false;
            txtFirstLane.Text = Settings.FirstLane.ToString();
            txtLastLane.Enabled = false;
            txtLastLane.Text = Settings.LastLane.ToString();
        }

        /// <summary>
        /// Resets the outcome and clears earlier detections. Writing the lane boxes can fire their
        /// TextChanged handlers, which lay out the circles for Settings' lanes or defer that to the
        /// first frame.
        /// </summary>
        private void SingleCameraSetup_Shown(object sender, EventArgs e)
        {
            SaveChanges = false;
            txtFirstLane.Text = Settings.FirstLane.ToString();
            txtLastLane.Text = Settings.LastLane.ToString();
            detectedTargets = [];
            allDetectedCircles = [];
            pbPreview.Invalidate();
        }

        /// <summary>
        /// Scrolling moves the visible bottom edge, so the circles are repositioned. The selection
        /// stays, but setupCircles clears any pending pick.
        /// </summary>
        private void panel1_Scroll(object sender, ScrollEventArgs e)
        {
            setupCircles(false);
        }

        /// <summary>
        /// A resize changes panel1's visible height, so the circles are moved the same way as on
        /// scroll.
        /// </summary>
        private void panel1_Resize(object sender, EventArgs e)
        {
            setupCircles(false);
        }

        /// <summary>
        /// Only sets the request; Frame swaps in the next camera frame that arrives.
        /// </summary>
        private void btnNewSnapshot_Click(object sender, EventArgs e)
        {
            takeNewSnapShot = true;
        }

        /// <summary>
        /// Maps each stored point of the selected lane from image pixels into pbTarget by scaling
        /// relative to targetRect. Example: a point halfway across targetRect lands halfway across
        /// pbTarget's client width.
        /// </summary>
        private void pbTarget_Paint(object sender, PaintEventArgs e)
        {
            if (!Settings.TargetLocations.ContainsKey(SelectedLane))
                return;

            foreach (var point in Settings.TargetLocations[SelectedLane])
            {
                var x = 1f * (point.X - targetRect.Location.X) * pbTarget.ClientSize.Width / targetRect.Size.Width;
                var y = 1f * (point.Y - targetRect.Location.Y) * pbTarget.ClientSize.Height / targetRect.Size.Height;
                e.Graphics.DrawLine(System.Drawing.Pens.Red, x - 10, y, x + 10, y);
                e.Graphics.DrawLine(System.Drawing.Pens.Red, x, y - 10, x, y + 10);
            }
        }

        /// <summary>
        /// Sees keys form-wide before controls do, so A, C and D act as shortcuts even while a text
        /// box has focus. Keys are checked in this order: Enter, the three shortcuts, All-mode
        /// arrows, then selected-lane arrows. Anything unhandled goes to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter steps to the next lane, or to FirstLane when none is selected. Going past
            // LastLane clears the selection.
            if (keyData == Keys.Enter)
            {
                // Example: from 0 with FirstLane 3, Max(1, 3) selects lane 3.
                SelectedLane = Math.Max(SelectedLane + 1, Settings.FirstLane);
                if (SelectedLane > Settings.LastLane)
                {
                    SelectedLane = 0;
                    Rightmost = Leftmost = Point.Empty;
                    pbPreview.Invalidate();
                    lblInstruction.Text = "Select lane to set up or save";
                    return true;
                }
                //Select first rather than last, so you don't accidentaly select wrong target
                if (!Settings.TargetLocations.ContainsKey(SelectedLane))
                {
                    lblInstruction.Text = "Select rightmost target on lane " + SelectedLane;
                    Rightmost = Leftmost = Point.Empty;
                }
                else
                {
                    lblInstruction.Text = "Press ENTER for next target or use arrow keys or shift + arrow keys to finetune target " + SelectedLane;
                    Rightmost = Settings.TargetLocations[SelectedLane].Last();
                    Leftmost = Settings.TargetLocations[SelectedLane].First();
                }

                pbPreview.Invalidate();
                return true;
            }

            if (keyData == Keys.A)
            {
                btnSetArea_Click(null, null);
                return true;
            }

            if (keyData == Keys.C)
            {
                btnClear_Click(null, null);
                return true;
            }

            if (keyData == Keys.D)
            {
                btnFindTargets_Click(null, null);
                return true;
            }

            // In All mode, plain arrows move every point of FirstLane and shift+arrows every point
            // of LastLane, by one pixel. The rebuild below spreads that change to the lanes
            // between. Alt+arrows move all lanes and take a new snapshot, so later end moves start
            // from the new position.
            if (allSelected)
            {
                var hasChanged = false;
                if (keyData == Keys.Up)
                {
                    // Shifted copies of the first five points are appended and the old five
                    // removed, rewriting the list in place. A list of five points stays at five.
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.FirstLane].Add(new(Settings.TargetLocations[Settings.FirstLane][i].X, Settings.TargetLocations[Settings.FirstLane][i].Y - 1));
                    }

                    Settings.TargetLocations[Settings.FirstLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == Keys.Down)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.FirstLane].Add(new(Settings.TargetLocations[Settings.FirstLane][i].X, Settings.TargetLocations[Settings.FirstLane][i].Y + 1));
                    }

                    Settings.TargetLocations[Settings.FirstLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == Keys.Left)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.FirstLane].Add(new(Settings.TargetLocations[Settings.FirstLane][i].X - 1, Settings.TargetLocations[Settings.FirstLane][i].Y));
                    }

                    Settings.TargetLocations[Settings.FirstLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == Keys.Right)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.FirstLane].Add(new(Settings.TargetLocations[Settings.FirstLane][i].X + 1, Settings.TargetLocations[Settings.FirstLane][i].Y));
                    }

                    Settings.TargetLocations[Settings.FirstLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == (Keys.Shift | Keys.Up))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.LastLane].Add(new(Settings.TargetLocations[Settings.LastLane][i].X, Settings.TargetLocations[Settings.LastLane][i].Y - 1));
                    }

                    Settings.TargetLocations[Settings.LastLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == (Keys.Shift | Keys.Down))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.LastLane].Add(new(Settings.TargetLocations[Settings.LastLane][i].X, Settings.TargetLocations[Settings.LastLane][i].Y + 1));
                    }

                    Settings.TargetLocations[Settings.LastLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == (Keys.Shift | Keys.Left))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.LastLane].Add(new(Settings.TargetLocations[Settings.LastLane][i].X - 1, Settings.TargetLocations[Settings.LastLane][i].Y));
                    }

                    Settings.TargetLocations[Settings.LastLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == (Keys.Shift | Keys.Right))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Settings.TargetLocations[Settings.LastLane].Add(new(Settings.TargetLocations[Settings.LastLane][i].X + 1, Settings.TargetLocations[Settings.LastLane][i].Y));
                    }

                    Settings.TargetLocations[Settings.LastLane].RemoveRange(0, 5);
                    hasChanged = true;
                }

                if (keyData == (Keys.Alt | Keys.Up))
                {
                    for (int j = Settings.FirstLane; j <= Settings.LastLane; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            Settings.TargetLocations[j].Add(new(Settings.TargetLocations[j][i].X, Settings.TargetLocations[j][i].Y - 1));
                        }

                        Settings.TargetLocations[j].RemoveRange(0, 5);
                    }
                    // Taking a new snapshot after moving everything makes vertOff and mag0 in the
                    // rebuild start at zero again.
                    originalLocations = JsonConvert.DeserializeObject<Dictionary<int, List<Point>>>(JsonConvert.SerializeObject(Settings.TargetLocations));
                    pbPreview.Invalidate();
                }

                if (keyData == (Keys.Alt | Keys.Down))
                {
                    for (int j = Settings.FirstLane; j <= Settings.LastLane; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            Settings.TargetLocations[j].Add(new(Settings.TargetLocations[j][i].X, Settings.TargetLocations[j][i].Y + 1));
                        }

                        Settings.TargetLocations[j].RemoveRange(0, 5);
                    }
                    originalLocations = JsonConvert.DeserializeObject<Dictionary<int, List<Point>>>(JsonConvert.SerializeObject(Settings.TargetLocations));
                    pbPreview.Invalidate();
                }

                if (keyData == (Keys.Alt | Keys.Left))
                {
                    for (int j = Settings.FirstLane; j <= Settings.LastLane; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            Settings.TargetLocations[j].Add(new(Settings.TargetLocations[j][i].X - 1, Settings.TargetLocations[j][i].Y));
                        }

                        Settings.TargetLocations[j].RemoveRange(0, 5);
                    }
                    originalLocations = JsonConvert.DeserializeObject<Dictionary<int, List<Point>>>(JsonConvert.SerializeObject(Settings.TargetLocations));
                    pbPreview.Invalidate();
                }

                if (keyData == (Keys.Alt | Keys.Right))
                {
                    for (int j = Settings.FirstLane; j <= Settings.LastLane; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            Settings.TargetLocations[j].Add(new(Settings.TargetLocations[j][i].X + 1, Settings.TargetLocations[j][i].Y));
                        }

                        Settings.TargetLocations[j].RemoveRange(0, 5);
                    }
                    originalLocations = JsonConvert.DeserializeObject<Dictionary<int, List<Point>>>(JsonConvert.SerializeObject(Settings.TargetLocations));
                    pbPreview.Invalidate();
                }

                // Each end adjustment rebuilds every target from originalLocations instead of
                // nudging the current points, so integer truncation never builds up across key
                // presses. The reference line runs from point 0 of LastLane (the leftmost target
                // on screen) to point 4 of FirstLane (the rightmost). Moving its left end shifts
                // everything. Changing its length stretches X in proportion to each target's
                // distance from that end. Changing its slope tilts Y the same way.
                if (hasChanged)
                {
                    // Width example: original ends at X 100 (LastLane point 0) and 1100 (FirstLane
                    // point 4) give origWidth 1000. One Right press makes newWidth 1001 and
                    // vertMag -0.001. A point originally at X 600 has dist -500 and horz 0.5, so
                    // it stays at 600 after truncation. FirstLane point 4 (dist -1001) gets horz
                    // about 1.001 and lands at 1101.
                    var origWidth = originalLocations[Settings.FirstLane][4].X - originalLocations[Settings.LastLane][0].X;
                    var newWidth = Settings.TargetLocations[Settings.FirstLane][4].X - Settings.TargetLocations[Settings.LastLane][0].X;
                    // Slope example: both ends at Y 300 give origAngle 0. One Up press on
                    // FirstLane gives newAngle -0.001, and its point 4, with dist -1000, gets vert
                    // 1 and moves to Y 299. Points nearer LastLane move less.
                    var origAngle = (double) (originalLocations[Settings.FirstLane][4].Y - originalLocations[Settings.LastLane][0].Y) / origWidth;
                    var newAngle = (double)(Settings.TargetLocations[Settings.FirstLane][4].Y - Settings.TargetLocations[Settings.LastLane][0].Y) / newWidth;
                    // vertOff and mag0 are how far LastLane point 0 has moved from the snapshot,
                    // and subtracting them carries that move to every point. Plain arrows touch
                    // FirstLane only, so both stay zero for them.
                    var vertOff = originalLocations[Settings.LastLane][0].Y - Settings.TargetLocations[Settings.LastLane][0].Y;
                    var vertMag = (double) (origWidth - newWidth) / origWidth;
                    var mag0 = originalLocations[Settings.LastLane][0].X - Settings.TargetLocations[Settings.LastLane][0].X;
                    for (int j = Settings.FirstLane; j <= Settings.LastLane; j++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            // dist reads the current LastLane point 0. LastLane is rewritten last
                            // in the loop, and its old points are removed only after its new ones
                            // are added, so this value stays the same for every point.
                            var dist = Settings.TargetLocations[Settings.LastLane][0].X - Settings.TargetLocations[j][i].X;
                            var vert = dist * (newAngle - origAngle);
                            var horz = dist * vertMag;
                            Settings.TargetLocations[j].Add(new((int)(originalLocations[j][i].X + horz - mag0), (int)(originalLocations[j][i].Y - vert - vertOff)));
                        }
                        Settings.TargetLocations[j].RemoveRange(0, 5);   
                    }
                    pbPreview.Invalidate();
                    return true;
                }
            }

            // Plain arrows nudge Rightmost and shift+arrows nudge Leftmost by one pixel, then
            // calculateNewLane rebuilds the five points. This is active once both ends exist,
            // since Leftmost is never set before Rightmost.
            if (Leftmost != Point.Empty)
            {
                if (keyData == Keys.Up)
                {
                    Rightmost = new(Rightmost.X, Rightmost.Y - 1);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == Keys.Down)
                {
                    Rightmost = new(Rightmost.X, Rightmost.Y + 1);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == Keys.Left)
                {
                    Rightmost = new(Rightmost.X - 1, Rightmost.Y);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == Keys.Right)
                {
                    Rightmost = new(Rightmost.X + 1, Rightmost.Y);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }


                if (keyData == (Keys.Shift | Keys.Up))
                {
                    Leftmost = new(Leftmost.X, Leftmost.Y - 1);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == (Keys.Shift | Keys.Down))
                {
                    Leftmost = new(Leftmost.X, Leftmost.Y + 1);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == (Keys.Shift | Keys.Left))
                {
                    Leftmost = new(Leftmost.X - 1, Leftmost.Y);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }

                if (keyData == (Keys.Shift | Keys.Right))
                {
                    Leftmost = new(Leftmost.X + 1, Leftmost.Y);
                    calculateNewLane();
                    pbPreview.Invalidate();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Only a close with SaveChanges set is checked. Cancel clears SaveChanges first, so it can
        /// always close.
        /// </summary>
        private void SingleCameraSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (SaveChanges && cantCloseUncalibrated && !IsConfigured)
            {
                MessageBox.Show("Can't close with uncalibrated lanes", "Can't close", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SaveChanges = false;
            Close();
        }

        /// <summary>
        /// The button, the Size box and the Threshold box all rerun detection at once, and each
        /// shows an error box when no snapshot has arrived yet.
        /// </summary>
        private void btnFindTargets_Click(object sender, EventArgs e)
        {
            findTargets();
        }

        private void nudTargetSize_ValueChanged(object sender, EventArgs e)
        {
            findTargets();
        }

        private void nudThreshold_ValueChanged(object sender, EventArgs e)
        {
            findTargets();
        }

        /// <summary>
        /// Runs Emgu CV Hough circle detection on the snapshot, limited to area when one is set. It
        /// splits the result into five-circle groups (detectedTargets) and leftovers
        /// (allDetectedCircles), replacing earlier results.
        /// </summary>
        private void findTargets()
        {
            var bitmap = (Bitmap) pbPreview.Image;
            if (bitmap == null)
            {
                MessageBox.Show("No image available for processing.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int maxRadius = (int)nudTargetSize.Value;
            int threshold = (int)nudThreshold.Value;
            // GetSubRect restricts work to the detection area, so found centres are relative to
            // its corner and are shifted back by detectionArea's X and Y.
            using (Image<Bgr, byte> baseImage = bitmap.ToImage<Bgr, byte>())
            {
                Rectangle detectionArea = area ?? new Rectangle(new(0, 0), baseImage.Size);
                using (var sceneImage = baseImage.GetSubRect(detectionArea))
                using (var grayImage = sceneImage.Convert<Gray, byte>())
                {
                    // Gaussian smoothing with a 9-pixel kernel is applied to the gray image before
                    // circle detection.
                    grayImage._SmoothGaussian(9);

                    // Size bounds the search. With Size 4 the minimum centre distance is 4 and
                    // radii run from 1 to 4; Size 0 still gives 3, 1 and 3. Threshold is the Canny
                    // edge threshold, 10 is the accumulator threshold, and [0] takes the results
                    // for the single gray channel.
                    var circles = grayImage.HoughCircles(
                        new Gray(threshold), // Adjust threshold as necessary
                        new Gray(10), // Adjust accumulator threshold as necessary
                        1,   // Resolution of the accumulator used to detect centers of the circles
                        Math.Max(3, maxRadius), //minDistance
                        Math.Max(1, maxRadius / 3), //min radius
                        Math.Max(3, maxRadius) //Max radius
                    )[0]
                        .Select((c) => new CircleF(new(c.Center.X + detectionArea.X, c.Center.Y + detectionArea.Y), c.Radius))
                        .ToList();

                    // Filter circles into lists of 5 with the same Y and increasing X
                    int toleranceY = Math.Max(3, maxRadius) * 2;
                    // Group tolerances also scale with Size: Size 4 gives 8 px vertically and 20
                    // px horizontally, both compared with strict less-than.
                    int toleranceX = Math.Max(3, maxRadius) * 5;
                    var groupedCircles = FilterCircles(circles, toleranceY, toleranceX);
                    detectedTargets = groupedCircles;
                    // Except compares CircleF by value, so every grouped circle is removed,
                    // leaving only unmatched ones to draw in red.
                    allDetectedCircles = circles.Except(groupedCircles.SelectMany(x => x)).ToList();
                }
            }
            pbPreview.Invalidate();
        }

        /// <summary>
        /// Each circle, in X order, seeds a group. The group collects unprocessed circles within
        /// toleranceY of the seed's Y, within toleranceX of the last circle added, and with radius
        /// strictly between 0.8 and 1.2 times the seed's. A group reaching five keeps its five
        /// leftmost circles, which are marked processed so later seeds cannot reuse them.
        /// </summary>
        private List<List<CircleF>> FilterCircles(List<CircleF> circles, int toleranceY = 10, int toleranceX = 20)
        {
            var groupedCircles = new List<List<CircleF>>();
            var processedCircles = new List<CircleF>();
            circles = circles.OrderBy(x => x.Center.X).ToList();
            for (int i = 0; i < circles.Count; i++)
            {
                var baseCircle = circles[i];
                var group = new List<CircleF> { baseCircle };

                // Scanning j in X order from the leftmost circle lets the group grow as a chain.
                // Example with Size 4: circles at X 10, 28, 46, 64 and 82 on one row join one by
                // one, since each gap of 18 is under 20; gaps of exactly 20 would not.
                for (int j = 0; j < circles.Count; j++)
                {
                    var compareCircle = circles[j];
                    if (processedCircles.Contains(compareCircle) || i == j) continue;
                    // Example: a seed of radius 4 accepts radii strictly between 3.2 and 4.8.
                    if (Math.Abs(baseCircle.Center.Y - compareCircle.Center.Y) < toleranceY && 
                        Math.Abs(group.Last().Center.X - compareCircle.Center.X) < toleranceX &&
                        compareCircle.Radius > baseCircle.Radius * 0.8 && compareCircle.Radius < baseCircle.Radius * 1.2)
                    {
                        group.Add(compareCircle);
                    }
                }

                // Five targets per lane is the count used throughout the class. A longer chain
                // keeps only its five leftmost circles after the sort.
                if (group.Count >= 5) // Check if the group has at least 5 circles
                {
                    group.Sort((a, b) => a.Center.X.CompareTo(b.Center.X)); // Sort by X to ensure increasing X
                    var filteredGroup = group.Take(5);
                    groupedCircles.Add(filteredGroup.ToList());
                    processedCircles.AddRange(filteredGroup);
                }
            }
            return groupedCircles.Distinct().ToList();
        }

        /// <summary>
        /// Clears detections only; stored lane locations are untouched.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            detectedTargets = [];
            allDetectedCircles = [];
            pbPreview.Invalidate();
        }

        /// <summary>
        /// Starts a new area and drops the old one, so detection would use the whole image until
        /// the drag ends.
        /// </summary>
        private void btnSetArea_Click(object sender, EventArgs e)
        {
            SetArea = true;
            area = null;
        }

        /// <summary>
        /// Anchors a zero-size area at the press point. Click is ignored meanwhile because SetArea
        /// is still true.
        /// </summary>
        private void pbPreview_MouseDown(object sender, MouseEventArgs e)
        {
            if (SetArea)
            {
                area = new(e.Location, new(0, 0));
                areaStart = e.Location;
            }
        }

        /// <summary>
        /// Releasing ends area mode and runs detection on the new area at once.
        /// </summary>
        private void pbPreview_MouseUp(object sender, MouseEventArgs e)
        {
            if (SetArea && area != null)
            {
                pbPreview.Invalidate();
                SetArea = false;
                findTargets();
            }
        }

        /// <summary>
        /// Tracks the cursor for the zoom view and, during an area drag, resizes the area.
        /// </summary>
        private void pbPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if (pbPreview.Image == null) return;

            picturePoint = e.Location;

            if (SetArea && area != null)
            {
                // Example: a drag from (200,150) to (120,180) gives size (-80,30). The start moves
                // to (120,150) and the width becomes 80, covering the same box as a drag the other
                // way.
                var size = new Size(e.Location.X - areaStart.X, e.Location.Y - areaStart.Y);
                var start = areaStart;

                if (size.Width < 0)
                {
                    start = new(start.X + size.Width, start.Y);
                    size = new(size.Width * -1, size.Height);
                }
                if (size.Height < 0)
                {
                    start = new(start.X, start.Y + size.Height);
                    size = new(size.Width, size.Height * -1);
                }
                area = new(start, size);
                pbPreview.Invalidate();
            }

            // Requests a bitmap one ZOOM_FACTOR-th of pbZoom's size for the cursor point, and
            // pbZoom stretches it to fill, giving a threefold view. The old zoom image is disposed
            // only after the new one is in place.
            var oldImage = pbZoom.Image;
            pbZoom.Image = ((Bitmap)pbPreview.Image).CopyToNewBPP((pbZoom.Width / ZOOM_FACTOR), (pbZoom.Height / ZOOM_FACTOR), picturePoint, PixelFormat.Format24bppRgb);
            oldImage?.Dispose();
        }
    }

}
