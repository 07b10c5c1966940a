/*
 * Replays intervals of camera footage from an NVR. Update records when a reader goes disconnected
 * (pending) and, once it reports connected again, closes that interval and moves it to ready. A
 * background task takes ready intervals in order, exports and downloads them from the NVR into a
 * temp file, and plays the file through a camera reader. It crops each frame per lane into Target
 * objects, whose Hit and Reset events are raised again from here. ReplayDone reports the camera
 * URL each time an interval leaves ready.
 */
namespace GALRAZO {
    using GALRAZO.Camera;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// One interval for one camera. To stays DateTime.MinValue while the entry is pending.
    /// </summary>
    class Replay {
        public DateTime To { get; set; }
        public DateTime From { get; set; }
        public CameraSettings Settings { get; set; }
    }
    public class Replayer {

        private static readonly ILog log = LogManager.GetLogger(typeof(Replayer));

        private Task workTask;
        private List<Replay> pending = new List<Replay>();
        private List<Replay> ready = new List<Replay>();

        private List<Target> targets = new List<Target>();

        public bool Exiting { get; set; }
        public event EventHandler<EventArgsHit> Hit;
        public event EventHandler<EventArgsHit> Reset;
        public event EventHandler<EventArgsT <string>> ReplayDone;


        public string NVRIp { get; set; }
        public string NVRUser { get; set; }
        public string NVRPass { get; set; }

        /// <summary>
        /// Deep copy of the settings of the replay being processed, whose Url is replaced by the
        /// temp file path. It is null between jobs.
        /// </summary>
        private CameraSettings currentSettings;

        /// <summary>
        /// Runs until Exiting is set and polls every 2 s when idle. A replay stays in ready while
        /// it is processed, so IsInQueue reports the camera until ReplayDone. After an exception
        /// the entry is still in ready and is picked up again 2 s later, with new targets.
        /// </summary>
        public Replayer() {
            this.workTask = Task.Factory.StartNew(() => {
                while (!Exiting) {
                    string temp = null;
                    Replay replay = null;
                    try {
                        lock (ready) {
                            // Update appends entries, so entries are processed oldest first.
                            replay = ready.FirstOrDefault();

                        }
                        if (replay != null) {
                            // Example: From 10:00:00.8 and To 10:00:02.5 is 1.7 s, so the entry is
                            // dropped and ReplayDone still fires.
                            if ((replay.To - replay.From).TotalSeconds < 2.0) // NVR only timestamps to second, rounds down
                            {
                                log.WarnFormat("Too short interval for replay skipping - {1} from {2} for {3}seconds", NVRIp, replay.Settings.Url, replay.From, (int)(replay.To - replay.From).TotalSeconds);
                                lock (ready) {
                                    ready.Remove(replay);
                                }
                                ReplayDone?.Invoke(this, new EventArgsT<string>(replay.Settings.Url));
                                continue;
                            }
                            // The copy's Url is overwritten further down, while the original keeps
                            // the camera URL that IsInQueue, Update and ReplayDone match on.
                            this.currentSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<CameraSettings>(Newtonsoft.Json.JsonConvert.SerializeObject(replay.Settings)); // clone to avoid setting things in reader causing problems in target directly
 
                            log.InfoFormat("Authenticating with NVR at {0}", NVRIp);
                            // Logs in again before every job, so settings changed between jobs
                            // take effect.
                            NVRReader.NVRReader.Login(NVRIp, NVRUser, NVRPass);

                            log.InfoFormat("Starting job on NVR at {0} - {1} from {2} for {3}seconds", NVRIp, currentSettings.Url, replay.From, (int)(replay.To - replay.From).TotalSeconds);
                            // The duration is truncated to whole seconds: 3.9 s exports 3 s.
                            string jobToken = NVRReader.NVRReader.StartExport(currentSettings.Url, replay.From, (int)(replay.To - replay.From).TotalSeconds);
                            // Polls every 500 ms until CheckJob reports completion; an exception
                            // from the NVR calls goes to the catch below.
                            while (!NVRReader.NVRReader.CheckJob(jobToken)) {
                                Thread.Sleep(500);
                            }
                            log.InfoFormat("Job finished, downloading");
                            byte[] h264Bytes = NVRReader.NVRReader.DownloadJob(jobToken);

                            // temp is assigned before the write, so the finally block deletes the
                            // file even if the write or the playback fails.
                            temp = Path.GetTempFileName();
                            System.IO.File.WriteAllBytes(temp, h264Bytes);
                            log.InfoFormat("Download complete, replaying");

                            // create targets
                            this.addCamera(currentSettings);

                            // Targets were built from the camera's settings before this swap, so
                            // the reader now plays the downloaded file.
                            this.currentSettings.Url = temp;
                            var reader = CameraFactory.getReader(this.currentSettings);
                            reader.FileStartTime = replay.From;
                            reader.Settings = this.currentSettings;

                            reader.Log += cameraReader_Log;
                            reader.Frame += cameraReader_Frame;

                            // Only a CameraConnected event with Connected false releases this
                            // wait, which marks the end of playback.
                            var wait = new ManualResetEvent(false);
                            reader.CameraConnected += (s, v) => {
                                if (!v.Connected) {
                                    wait.Set();
                                }
                            };
                            reader.Start();

                            wait.WaitOne();
                            log.InfoFormat("Replay done, waiting for detect to finish");

                            // Lets each target process the frames still queued from playback
                            // before the targets are discarded.
                            foreach (var target in this.targets) {
                                target.RunToEmptyQueue();
                            }
                            this.targets.Clear();

                            log.InfoFormat("Detect done");
                            lock (ready) {
                                ready.Remove(replay);
                            }
                            ReplayDone?.Invoke(this, new EventArgsT <string>(replay.Settings.Url));
                        } else {
                            Thread.Sleep(2000);
                        }

                    } catch (Exception ex) {
                        log.ErrorFormat("Error in replayer {0}", ex);
                        Thread.Sleep(2000);
                    } finally {
                        // Also runs on the skip path through continue, where temp is still null.
                        this.currentSettings = null;
                        this.targets.Clear();
                        if (temp != null) {
                            File.Delete(temp);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Lanes are walked from last to first. targets is indexed by lane minus FirstLane because
        /// addCamera appends them from FirstLane upward: with FirstLane 3 and LastLane 5, lane 5
        /// maps to targets[2]. TargetLocations is indexed by the lane number itself.
        /// </summary>
        private void cameraReader_Frame(object sender, EventArgsFrame e) {
            var settings = this.currentSettings;
            for (int lane = settings.LastLane; lane >= settings.FirstLane; lane--) {
                var t = this.targets[lane - settings.FirstLane];
                if (t.Failed) {
                    continue;
                }
                var leftPoint = settings.TargetLocations[lane].First();
                var rightPoint = settings.TargetLocations[lane].Last();

                // Example: target points 102 px apart give width 134 and height 34. The crop
                // starts 16 px left of the first point's X and is centred on the Y of the third
                // location point.
                double diff = rightPoint.X - leftPoint.X;
                // compensate for background by extending target rendering area by background width and height, this is hardcoded and needs to changed if background is changed
                double width = diff / 102.0 * 134.0; // primatimes width is 134
                double height = width / 134.0 * 34.0; // primatimes height is 34
                double xOffset = width / 134.0 * 16.0; // primatimes offset is 16

                // clone and add to target
                try {
                    // Example: left point X 200 and width 134 give xOffset 16, so the crop starts
                    // at x 184. The double-to-int casts truncate. A rectangle outside the bitmap
                    // makes Clone throw, which is caught below.
                    var rect = new System.Drawing.Rectangle((int)(leftPoint.X - xOffset), (int)(settings.TargetLocations[lane][2].Y - height / 2.0), (int)width, (int)height);

                    var crop = e.Bitmap.Clone(rect, e.Bitmap.PixelFormat);
                    // Copies the crop into a new bitmap. Both bitmaps are disposed here, the copy
                    // right after addFrame returns.
                    var cloned = new System.Drawing.Bitmap(crop);
                    crop.Dispose();

                    t.addFrame(cloned, e.Time, new System.Drawing.Point(rect.Left, rect.Top));
                    cloned.Dispose();
                } catch (Exception ex) {
                    AddLogLine(string.Format("Error reading data for lane {0}, have viewing window changed? {1}\r\nRECALIBRATE", lane, ex));
                    // Once failed, this lane is skipped for every later frame of this replay.
                    t.Failed = true;
                }
            }
        }

        private void cameraReader_Log(object sender, EventArgsLog e) {
            // Uses local wall-clock time, not the frame time.
            var data = string.Format("{0} {1}", DateTime.Now.ToLongTimeString(), e.Text);
            AddLogLine(data);
        }

        private void AddLogLine(string txt) {
            log.InfoFormat("Replayer {0}", txt);
        }

        private void addCamera(CameraSettings settings) {
            // One Target per lane, FirstLane through LastLane inclusive, added in ascending order
            // as cameraReader_Frame expects.
            for (int lane = settings.FirstLane; lane <= settings.LastLane; lane++) {
                var target = new Target();
                target.Lane = lane;
                target.Dock = DockStyle.Fill;
                target.MinimumSize = new System.Drawing.Size(0, 0);
                target.VASTServer = settings.VASTServer;
                target.VASTCameraID = settings.VASTCameraID;
                target.TargetLocations = settings.TargetLocations[lane];

                target.Hit += t_Hit;
                target.Reset += t_Reset;
                this.targets.Add(target);
            }
        }

        private void t_Hit(object sender, EventArgsHit e) {
            var line = string.Format("{0} Lane {1} hit on target {2}", e.Time.ToString("HH:mm:ss"), e.Lane, e.TargetNumber);
            AddLogLine(line);
            // Raised again with the Replayer as sender.
            Hit?.Invoke(this, e);
        }

        private void t_Reset(object sender, EventArgsHit e) {
            var line = string.Format("{0} Lane {1} reset hits: {2}", e.Time.ToString("HH:mm:ss"), e.Lane, e.Hits);
            AddLogLine(line);
            Reset?.Invoke(this, e);
        }

        internal void Update(ICameraReader reader) {
            // With no NVR address configured, nothing is queued.
            if (string.IsNullOrEmpty(NVRIp)) {
                AddLogLine("No NVR IP configured, cannot replay");
                return;
            }
            // Locks ready before pending, in the same order as IsInQueue, so the two methods
            // cannot deadlock each other.
            lock (ready) {
                lock (pending) {
                    if (!reader.Settings.Connected) {
                        // started replay, put in pending
                        pending.Add(new Replay { Settings = reader.Settings, From = reader.LastFrame, To = DateTime.MinValue });
                        return;
                    } else {
                        // stopped replay, move from pending to ready
                        Replay r = pending.Where(x => x.Settings.Url == reader.Settings.Url).FirstOrDefault();
                        if (r != null) {
                            pending.Remove(r);
                            r.To = reader.LastFrame;
                            ready.Add(r);
                        }
                    }

                }
            }
        }

        public bool IsInQueue(ICameraReader cam) {
            lock (ready) {
                lock (pending) {
                    // True while the camera has an entry in either list, including the entry the
                    // worker is processing.
                    return ready.Any(x => x.Settings.Url == cam.Settings.Url) || pending.Any(x => x.Settings.Url == cam.Settings.Url);
                }
            }
        }
    }

}
