/*
 * Watches one lane's camera crops for hits on five fixed spots and shows the live and last-hit
 * pictures. Callers push frames with addFrame, which copies each bitmap into a concurrent queue
 * and wakes a background task. That task turns each frame into a black/white mask using a
 * threshold and a morphological opening, then samples the mask at each target location. A spot
 * that reads pure white for three frames in a row raises Hit once per series. When all five spots
 * read non-white together after at least one hit, Reset is raised and the series state is cleared.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GALRAZO.Extensions;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using log4net;

namespace GALRAZO {
	public class Target : UserControl {
		private static readonly ILog log = LogManager.GetLogger(typeof(Target));

		/// <summary>
		/// Background loop started by the constructor; addFrame and RunToEmptyQueue start a new one
		/// if this one has faulted.
		/// </summary>
		private Task detectTask = null;

		/// <summary>
		/// Filled by addFrame from any thread and drained only by doDetect.
		/// </summary>
		private ConcurrentQueue<FrameAndTime> frameQueue = null;
		/// <summary>
		/// Signalled by addFrame so an idle loop wakes at once instead of at the end of its
		/// one-second wait.
		/// </summary>
		private AutoResetEvent waitEvent = null;
		/// <summary>
		/// Set by RunToEmptyQueue; once true, the loop returns the first time it finds the queue
		/// empty.
		/// </summary>
		private bool stopOnEmpty = false;
		/// <summary>
		/// Last processed frame. Detection waits until it is set, so the first frame is never
		/// scored, and pbLive_Paint reads its TopLeft.
		/// </summary>
		private FrameAndTime prevFat = null;

		/// <summary>
		/// Times of the first and latest hit of the current series; both are null between series,
		/// which BalanceIfUnhit relies on.
		/// </summary>
		private DateTime? LastStart = null;
		private DateTime? LastHit = null;
		/// <summary>
		/// MinValue lets detection begin at once; after a reset it pauses for three seconds.
		/// </summary>
		private DateTime lastReset = DateTime.MinValue;

		/// <summary>
		/// Half-size of the empty bands that Zoom mode leaves around the image in pbLive, in
		/// control pixels.
		/// </summary>
		private double diffWidth;
		private double diffHeight;

		/// <summary>
		/// hits latches a spot once its hit is reported and stays set until Reset; spotbrightcount
		/// counts consecutive white frames per spot.
		/// </summary>
		private bool[] hits = new bool[5];
		private int[] spotbrightcount= new int[5];


		public event EventHandler<EventArgsHit> Hit;
		public event EventHandler<EventArgsHit> Reset;
		public event EventHandler Recalibrate;

		/// <summary>
		/// Pipeline stage that pbLive shows, cycled by clicking lblDisplayMode.
		/// </summary>
		private enum DisplayMode { Original,Grayscale, Thresholded,HolesFilled};
		private DisplayMode displaymode = DisplayMode.HolesFilled;


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VASTCameraID { get; set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string VASTServer { get; set; }

		/// <summary>
		/// Points share the coordinates of the topLeft given to addFrame; detection reads the first
		/// five and each must fall inside the crop.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Point> TargetLocations { get; set; }


		private int lane = 0;
		private bool missing = false;


		/// <summary>
		/// Read and written by both the detect task and UI handlers without a lock.
		/// </summary>
		public int threshold = 0;

		private IContainer components = null;
		private TableLayoutPanel tableLayoutPanel1;
		private Label lblLane;
		private PictureBox pbLive;
		private PictureBox pbLast;
		private Panel panel1;
		private Button btnRecalibrate;
		private Button btnWb;
		private Label lblDisplayMode;

		/// <summary>
		/// The detect loop starts immediately, so frames can be queued as soon as the control
		/// exists.
		/// </summary>
		public Target() {
			InitializeComponent();

			frameQueue = new ConcurrentQueue<FrameAndTime>();
			waitEvent = new AutoResetEvent(false);

			StartDetect();

		}



		private void StartDetect() {
			detectTask = new Task(() => { doDetect(); });
			detectTask.Start();
		}

		/// <summary>
		/// The attribute lets the AccessViolationException catch below receive faults from native
		/// image code on .NET Framework.
		/// </summary>
		[HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
		private void doDetect() {
			// Colour copy of the frame behind the latest hit, kept past its iteration so Reset can
			// send it.
			Bitmap lastHitPic = null;

			while (!Disposing && !IsDisposed) {
				bool hit = false;
				FrameAndTime fat = null;
				Bitmap show = null;
				Bitmap frame = null;
				if (frameQueue.TryDequeue(out fat)) {
					try {
						// Colour copy used for event pictures, because fat.Frame is replaced by
						// the mask below.
						frame = fat.Frame.CopyToNewBPP(PixelFormat.Format32bppRgb);

						if (displaymode == DisplayMode.Original) show = frame.CopyToNewBPP(PixelFormat.Format32bppRgb);

						using (var image = fat.Frame.ToImage<Bgr, byte>().Convert<Gray, byte>()) {
							if (displaymode == DisplayMode.Grayscale) show = image.ToBitmap();

							// A threshold of 0 or less means Otsu chooses one from this frame, and
							// later frames are cut at it. Writing 0 anywhere recalibrates.
							if (threshold <= 0) {
								using (var tth = new Image<Gray, byte>(image.Width, image.Height))
									threshold = (int)CvInvoke.Threshold(image, tth, 0, 255, ThresholdType.Otsu);
							}

							using (var thresholded = new Image<Gray, byte>(image.Width, image.Height)) {
								CvInvoke.Threshold(image, thresholded, threshold, 255, ThresholdType.Binary);

								if (displaymode == DisplayMode.Thresholded) show = thresholded.ToBitmap();

								// Inverting before the closing and again after it turns the
								// closing into an opening of the bright areas. A bright region
								// survives only where a kernelSize by kernelSize square fits inside it, so small
								// specks drop out.
								CvInvoke.BitwiseNot(thresholded, thresholded);


								// Set to 15% of the frame height and forced odd so the centre
								// anchor is exact: a height of 100 gives 15, and a height of 120
								// gives 18, then 19.
								var kernelSize = (int)Math.Ceiling(fat.Frame.Height * 0.15);
								if (kernelSize % 2 == 0) kernelSize++;

								var kernel = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(kernelSize, kernelSize), new Point(-1, -1));
								using (var holesFilled = new Image<Gray, byte>(thresholded.Width, thresholded.Height)) {
									CvInvoke.MorphologyEx(thresholded, holesFilled, MorphOp.Close, kernel, new Point(-1, -1), 1, BorderType.Default, default);

									CvInvoke.BitwiseNot(holesFilled, holesFilled);
									if (displaymode == DisplayMode.HolesFilled) show = holesFilled.ToBitmap();

									// From here on, detection reads the white/black mask and not
									// the camera image, which is released.
									var queued = fat.Frame;
									fat.Frame = holesFilled.ToBitmap();
									queued.Dispose();

								}
							}
						}


						// Skips the first frame and the three seconds after a reset.
						if (prevFat != null && (DateTime.Now - lastReset).TotalSeconds > 3) {

							int nmbrBlack = 0;
							for (var i = 0; i < 5; i++) {
								var tl = TargetLocations[i];
								// Maps the point into this crop: with TopLeft (200,50), a location
								// (230,80) is read at pixel (30,30).
								var x = tl.X - fat.TopLeft.X;
								var y = tl.Y - fat.TopLeft.Y;

								Color color = fat.Frame.GetPixel(x, y);
								// The mask holds only 0 or 255, so a white pixel has brightness
								// exactly 1.
								if (color.GetBrightness() == 1f) {
									spotbrightcount[i]++;
									// Equality fires on the third consecutive white frame only;
									// hits[i] also blocks a repeat until Reset.
									if (spotbrightcount[i] == 3) {
										if (!hits[i]) {
											hit = true;
											hits[i] = true;

											// The first hit fixes StartTime, so for it PrevHitTime
											// equals StartTime.
											if (LastStart == null) LastStart = fat.Time;
											EventArgsHit eah = new EventArgsHit { Lane = lane, TargetNumber = i + 1, Time = fat.Time };
											// For example, "01001" when spots 2 and 5 are hit.
											eah.Hits = string.Join("", hits.Select(h => h ? "1" : "0"));
											eah.Picture = frame.CopyToNewBPP(PixelFormat.Format32bppRgb);
											eah.VASTServer = VASTServer;
											eah.VASTCameraID = VASTCameraID;
											eah.StartTime = LastStart.Value;
											eah.LastHitTime = fat.Time;
											eah.PrevHitTime = LastHit ?? LastStart.Value;
											LastHit = fat.Time;

											
											OnHit(eah);
											// Handlers get a copy that is disposed as soon as they
											// return, so any handler that keeps it must copy it.
											eah.Picture.Dispose();
											if (lastHitPic != null && lastHitPic != frame) {
												lastHitPic.Dispose();
											}
											// The frame copy now belongs to lastHitPic, so the
											// finally block skips it.
											lastHitPic = frame;

											

										}
									}
								}
								color = fat.Frame.GetPixel(x, y);
								// A non-white spot restarts its run of white frames and counts
								// toward the all-black test.
								if (color.GetBrightness() != 1f) { 
									nmbrBlack++;
									spotbrightcount[i] = 0;
								}
							}
							// All five spots black at once after a hit ends the series: Reset
							// carries the last hit's picture and times, then per-series state
							// clears, a three-second pause starts and the threshold is chosen
							// again.
							if (nmbrBlack == 5 && hits.Contains(true)) {
								EventArgsHit eah = new EventArgsHit { Lane = lane, TargetNumber = 0, Time = fat.Time };
								eah.Hits = string.Join("", hits.Select(h => h ? "1" : "0"));
								eah.Picture = lastHitPic.CopyToNewBPP(PixelFormat.Format32bppRgb);
								eah.VASTServer = VASTServer;
								eah.VASTCameraID = VASTCameraID;
								eah.StartTime = LastStart.Value;
								// MinValue appears only if no hit time was recorded.
								eah.LastHitTime = LastHit ?? DateTime.MinValue;
								eah.PrevHitTime = LastHit ?? LastStart.Value;
								OnReset(eah);
								eah.Picture.Dispose();
								lastHitPic.Dispose();
								lastHitPic = null;
								LastStart = null;
								LastHit = null;
								hits = new bool[5];
								lastReset = DateTime.Now;
								threshold = 0;

							}
						}

						// Only its TopLeft and non-null state are used later, since the UI step
						// may dispose its Frame.
						prevFat = fat;

						// Runs on the UI thread. It reveals the buttons, swaps the live picture
						// and on a hit shows a copy of the mask in pbLast, disposing each replaced
						// image.
						Action act = new Action(() => {
							if (!btnRecalibrate.Visible) btnRecalibrate.Visible=true;
							if (!btnWb.Visible) btnWb.Visible = true;

							var tmp = pbLive.Image;
							pbLive.Image = show ?? fat.Frame;
							if (tmp != null) tmp.Dispose();

							if (hit) {
								tmp = pbLast.Image;
								pbLast.Image = fat.Frame.CopyToNewBPP(PixelFormat.Format32bppRgb);
								if (tmp != null) tmp.Dispose();
								
							} 

							// A separate stage image was shown, so the mask is finished; otherwise
							// pbLive now owns it until the next swap.
							if (show != null) fat.Frame.Dispose();

						});

						if (pbLive.InvokeRequired) {
							// Invoke waits for the UI thread, so this frame's images are handed
							// over before the loop continues.
							this.pbLive.Invoke(new MethodInvoker(act));
						} else {
							act();
						}

					} catch (AccessViolationException ave) {
						log.ErrorFormat("AccessViolationException in detect: {0}", ave);
					} catch (Exception ex) {
						log.ErrorFormat("Exception in detect: {0}", ex);
					} finally {
						// The copy outlives this frame only as the last hit's picture.
						if (frame != lastHitPic) frame?.Dispose();
					}
				} else {
					if (stopOnEmpty) return;
					// The one-second timeout lets the loop notice disposal even when no frames
					// arrive.
					waitEvent.WaitOne(1000);
				}
			}
		}


		#region "Task Controlling"
		/// <summary>
		/// Makes the loop exit at its first empty queue and blocks the caller until the queued
		/// frames are processed.
		/// </summary>
		internal void RunToEmptyQueue() {
			this.stopOnEmpty = true;
			if (detectTask.IsFaulted) StartDetect();
			detectTask.Wait();
		}

		#region "EventHandlers"


		/// <summary>
		/// Copies the delegate before the null check. Handlers run on the detect task, not the UI
		/// thread.
		/// </summary>
		private void OnHit(EventArgsHit eventArgsHit) {
			EventHandler<EventArgsHit> handler = Hit;

			if (handler != null) {
				handler(this, eventArgsHit);
			}
		}


		private void OnReset(EventArgsHit eventArgsHit) {
			EventHandler<EventArgsHit> handler = Reset;

			if (handler != null) {
				handler(this, eventArgsHit);
			}
		}



		#endregion

		#endregion


		#region "UI"
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Lane {
			get {
				return lane;
			}
			set {
				lane = value;
				lblLane.Text = this.descString();
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Missing {
			get {
				return missing;
			}
			set {
				missing = value;
				lblLane.Text = this.descString();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Failed { get; internal set; }


		private string descString() {
			return lane.ToString();
		}

		#endregion
		/// <summary>
		/// Copies the caller's bitmap so the caller may dispose or reuse it; topLeft places the
		/// crop within the TargetLocations coordinates.
		/// </summary>
		internal void addFrame(Bitmap bitmap, DateTime dt, Point topLeft) {

			var bmp = bitmap.CopyToNewBPP(PixelFormat.Format32bppRgb);

			FrameAndTime fat = new FrameAndTime { Frame = bmp, Time = dt,TopLeft=topLeft };
			frameQueue.Enqueue(fat);

			if (detectTask.IsFaulted) StartDetect();
			waitEvent.Set();

		}

		private void pbLive_Paint(object sender, PaintEventArgs e) {

			// Called only for its out values, which give the letterbox gaps.
			TranslateZoomMousePosition(pbLive, pbLive.Image, new Point() , out diffWidth, out diffHeight);


			if (prevFat != null) {
				// A 640x480 image in a 289x49 box gives diffWidth 111.8, so xRatio = 65.3/640 and
				// yRatio = 49/480, both about 0.102.
				var xRatio = (pbLive.Width - diffWidth * 2) / pbLive.Image.Width;
				var yRatio = (pbLive.Height - diffHeight * 2) / pbLive.Image.Height;
				using (Pen pen = new Pen(Color.Red, 1f))
					foreach(Point tl in TargetLocations) {
						int x = (int)((tl.X - prevFat.TopLeft.X) * xRatio);
						int y = (int)((tl.Y - prevFat.TopLeft.Y) * yRatio);
						// Draws a 40-pixel red cross centred on each target location.
						e.Graphics.DrawLine(pen, (float)(x + diffWidth - 20), (float)(y + diffHeight), (float)(x + diffWidth + 20), (float)(y + diffHeight));
						e.Graphics.DrawLine(pen, (float)(x + diffWidth), (float)(y + diffHeight - 20), (float)(x + diffWidth), (float)(y + diffHeight + 20));
					}
			}
		}

		/// <summary>
		/// Maps a control point to image pixels under Zoom and reports the gap on the padded axis.
		/// On a null image or zero size it returns the point unchanged with zero gaps.
		/// </summary>
		protected Point TranslateZoomMousePosition(Control cont, Image img, Point coordinates, out double diffWidth, out double diffHeight) {
			diffWidth = 0;
			diffHeight = 0;

			if (img == null) return coordinates;
			if (cont.Width == 0 || cont.Height == 0 || img.Width == 0 || img.Height == 0) return coordinates;


			float imageRatio = (float)img.Width / img.Height;             // image W:H ratio
			float containerRatio = (float)cont.Width / cont.Height;       // container W:H ratio

			float x = coordinates.X;
			float y = coordinates.Y;

			// An image wider than the box fills its width, leaving equal bands above and below.
			if (imageRatio > containerRatio) {
				// Horizontal image
				float scale = (float)img.Width / cont.Width;
				x *= scale;
				//adjust for vertical compression gaps
				float realHeight = (float)cont.Width / img.Width * img.Height;
				diffHeight = cont.Height - realHeight;
				diffHeight = diffHeight / 2;
				y = y - (float)diffHeight;
				y = y / ((float)cont.Width / img.Width);
			} else {
				// Portrait or square image
				float scale = (float)img.Height / cont.Height;
				y *= scale;
				//adjust for horizontal compression gaps
				float realWidth = (float)cont.Height / img.Height * img.Width;
				diffWidth = cont.Width - realWidth;
				diffWidth = diffWidth / 2;
				x = x - (float)diffWidth;
				x = x / ((float)cont.Height / img.Height);
			}

			return new Point((int)x, (int)y);
		}

		private void Target_Resize(object sender, EventArgs e) {
			TranslateZoomMousePosition(pbLive, pbLive.Image, new Point(), out diffWidth, out diffHeight);
		}

		private void recalibrate_Click(object sender, EventArgs e) {
			threshold = 0;
		}

		private void btnRecalibrate_Click(object sender, EventArgs e) {
			// Raised with null args; the recalibration itself is left to subscribers.
			Recalibrate?.Invoke(this, null);
		}

		/// <summary>
		/// Re-chooses the threshold only when no hit series is open.
		/// </summary>
		internal void BalanceIfUnhit() {
			if (LastStart == null) {
				threshold = 0;
			}
		}

		private void btnWb_Click(object sender, EventArgs e) {
			threshold = 0;
		}

		private void lblDisplayMode_Click(object sender, EventArgs e) {
			var allValues = Enum.GetValues(typeof(DisplayMode)).Cast<DisplayMode>().ToList();
			// Steps to the next value, and past the last it wraps to default(DisplayMode):
			// HolesFilled, then Original, Grayscale, Thresholded, HolesFilled.
			displaymode = allValues
				.SkipWhile(x => x != displaymode)
				.Skip(1)
				.Take(1).FirstOrDefault();

			switch (displaymode) {
				case DisplayMode.HolesFilled:
					lblDisplayMode.Text = "F";
					break;
				case DisplayMode.Grayscale:
					lblDisplayMode.Text = "G";
					break;
				case DisplayMode.Thresholded:
					lblDisplayMode.Text = "T";
					break;
				case DisplayMode.Original:
					lblDisplayMode.Text = "O";
					break;
				default:
					break;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: controls in column 0, the live view in column 1 and the last hit in
		/// column 2, with both buttons hidden until the first frame is processed.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Target));
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.pbLive = new PictureBox();
			this.panel1 = new Panel();
			this.lblDisplayMode = new Label();
			this.btnWb = new Button();
			this.lblLane = new Label();
			this.btnRecalibrate = new Button();
			this.pbLast = new PictureBox();
			this.tableLayoutPanel1.SuspendLayout();
			((ISupportInitialize)(this.pbLive)).BeginInit();
			this.panel1.SuspendLayout();
			((ISupportInitialize)(this.pbLast)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.pbLive, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pbLast, 2, 0);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new Size(670, 57);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// pbLive
			// 
			this.pbLive.Dock = DockStyle.Fill;
			this.pbLive.Image = ((Image)(resources.GetObject("pbLive.Image")));
			this.pbLive.InitialImage = ((Image)(resources.GetObject("pbLive.InitialImage")));
			this.pbLive.Location = new Point(81, 4);
			this.pbLive.MinimumSize = new Size(10, 10);
			this.pbLive.Name = "pbLive";
			this.pbLive.Size = new Size(289, 49);
			this.pbLive.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbLive.TabIndex = 1;
			this.pbLive.TabStop = false;
			this.pbLive.Paint += new PaintEventHandler(this.pbLive_Paint);
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panel1.Controls.Add(this.lblDisplayMode);
			this.panel1.Controls.Add(this.btnWb);
			this.panel1.Controls.Add(this.lblLane);
			this.panel1.Controls.Add(this.btnRecalibrate);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(1, 1);
			this.panel1.Margin = new Padding(0);
			this.panel1.MinimumSize = new Size(76, 10);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(76, 55);
			this.panel1.TabIndex = 3;
			// 
			// lblDisplayMode
			// 
			this.lblDisplayMode.AutoSize = true;
			this.lblDisplayMode.Font = new Font("Consolas", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblDisplayMode.Location = new Point(3, 28);
			this.lblDisplayMode.MinimumSize = new Size(34, 24);
			this.lblDisplayMode.Name = "lblDisplayMode";
			this.lblDisplayMode.Size = new Size(34, 24);
			this.lblDisplayMode.TabIndex = 3;
			this.lblDisplayMode.Text = "P";
			this.lblDisplayMode.TextAlign = ContentAlignment.MiddleRight;
			this.lblDisplayMode.Click += new EventHandler(this.lblDisplayMode_Click);
			// 
			// btnWb
			// 
			this.btnWb.AutoSize = true;
			this.btnWb.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnWb.Location = new Point(40, 30);
			this.btnWb.Margin = new Padding(0);
			this.btnWb.Name = "btnWb";
			this.btnWb.Size = new Size(28, 25);
			this.btnWb.TabIndex = 2;
			this.btnWb.Text = "W";
			this.btnWb.UseVisualStyleBackColor = true;
			this.btnWb.Visible = false;
			this.btnWb.Click += new EventHandler(this.btnWb_Click);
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
			this.lblLane.TextAlign = ContentAlignment.MiddleRight;
			// 
			// btnRecalibrate
			// 
			this.btnRecalibrate.AutoSize = true;
			this.btnRecalibrate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnRecalibrate.Location = new Point(40, 4);
			this.btnRecalibrate.Margin = new Padding(0);
			this.btnRecalibrate.Name = "btnRecalibrate";
			this.btnRecalibrate.Size = new Size(25, 25);
			this.btnRecalibrate.TabIndex = 1;
			this.btnRecalibrate.Text = "C";
			this.btnRecalibrate.UseVisualStyleBackColor = true;
			this.btnRecalibrate.Visible = false;
			this.btnRecalibrate.Click += new EventHandler(this.btnRecalibrate_Click);
			// 
			// pbLast
			// 
			this.pbLast.Dock = DockStyle.Fill;
			this.pbLast.Image = ((Image)(resources.GetObject("pbLast.Image")));
			this.pbLast.InitialImage = ((Image)(resources.GetObject("pbLast.InitialImage")));
			this.pbLast.Location = new Point(377, 4);
			this.pbLast.MinimumSize = new Size(10, 10);
			this.pbLast.Name = "pbLast";
			this.pbLast.Size = new Size(289, 49);
			this.pbLast.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbLast.TabIndex = 2;
			this.pbLast.TabStop = false;
			// 
			// Target
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.tableLayoutPanel1);
			this.MinimumSize = new Size(10, 10);
			this.Name = "Target";
			this.Size = new Size(670, 57);
			this.Resize += new EventHandler(this.Target_Resize);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((ISupportInitialize)(this.pbLive)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)(this.pbLast)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

}
