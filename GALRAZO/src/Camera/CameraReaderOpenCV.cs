/*
 * Reads frames from a video source through Emgu CV's VideoCapture on a background task and raises
 * Log, CameraConnected and Frame events. Start opens the source, decides from the frame count
 * whether it is a file, and launches a read loop plus a watchdog task. Stop sets the flags that
 * end both loops and disposes the capture. Settings.Connected is shared by the loop, the watchdog
 * and Stop; the loop and watchdog change it under a lock on the Settings object. Frames are
 * thinned to about maxFps before being raised, and files are paced at their own frame rate and
 * stamped with times relative to FileStartTime.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using log4net;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GALRAZO.Camera
{
    public class CameraReaderOpenCV : ICameraReader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CameraReaderOpenCV));

        public bool Exiting { get; set; }
        public event EventHandler<EventArgsLog> Log;
        public event EventHandler<EventArgsCameraConnected> CameraConnected;
        public event EventHandler<EventArgsFrame> Frame;

        private VideoCapture capture;
        private Task reader;
        private Task watchDog;
        public CameraSettings Settings { get; set; }

        /// <summary>
        /// Set by Stop or at end of file; together with Exiting it ends both the read loop and the
        /// watchdog.
        /// </summary>
        private bool stopping = false;

        public double Fps { get; set; }
        public DateTime LastFrame { get; set; }
        public DateTime FileStartTime { get; set; }
        /// <summary>
        /// Files are paced, stamped from FileStartTime and stopped at their end; live streams are
        /// reopened instead.
        /// </summary>
        private bool isFile;
        private double framerate;
        private int framecount;
        /// <summary>
        /// Counts every frame read, not just the ones raised, and is reset to 0 only when a live
        /// stream is reopened.
        /// </summary>
        private int currentFrame;
        /// <summary>
        /// MinValue until the first frame is raised, so the first frame always passes the throttle.
        /// </summary>
        private DateTime lastPush = DateTime.MinValue;
        /// <summary>
        /// Target rate of raised frames: 1000 / 3 in integer division gives a 333 ms interval.
        /// </summary>
        private int maxFps = 3;


        /// <summary>
        /// Waits up to 5 seconds for the read loop before disposing the capture, then reports a
        /// disconnect if one was connected. A loop still in a read disposes it once the read
        /// returns.
        /// </summary>
        public void Stop()
        {
            Exiting = true;
            OnLog(this, new EventArgsLog() { Text= $"Emgu Stopping {Settings.Url}" });

            stopping = true;
            // If reader is null because Start could not open the source, the else branch still
            // disposes any capture that was created.
            if (reader != null && !reader.Wait(5000))
            {
                OnLog(this, new EventArgsLog() { Text = "Could not stop after 5 seconds, closing anyway" });
                reader.ContinueWith(t => capture.Dispose());
            }
            else if (capture != null)
                capture.Dispose();

            // Only a connected reader raises the disconnect, so a second Stop, or one after the
            // watchdog already cleared the flag, raises nothing.
            if (Settings.Connected)
            {
                Settings.Connected = false;
                OnCameraConnected(this, new EventArgsCameraConnected() { Connected = Settings.Connected, Reader = this });
            }

        }

        /// <summary>
        /// Opens the source synchronously and returns with no task when it cannot; otherwise the
        /// read loop runs on a new task. Exceptions while opening are logged, not thrown. Settings
        /// must be set before calling.
        /// </summary>
        public void Start()
        {
            Settings.Connected = false;
            // Kept across restarts, so file frame times keep the first start as their base.
            if (FileStartTime == DateTime.MinValue)
                FileStartTime = DateTime.Now;

            OnLog(this, new EventArgsLog() { Text = $"Emgu Starting {Settings.Url}" });
            try
            {
                log.InfoFormat("Starting reading from {0}", Settings.Url);
                capture = new VideoCapture(Settings.Url);


                if (capture == null || !capture.IsOpened)
                {
                    OnLog(this, new EventArgsLog() { Text = $"Emgu Could not connect to {Settings.Url}" });
                    return;
                }

                // A count of 0 or int.MinValue after the cast marks a live stream; any other
                // value, negative included, marks a file.
                framecount = (int)Math.Floor(capture.Get(CapProp.FrameCount));
                isFile = framecount != int.MinValue && framecount != 0;
                // Used both to pace files and to turn a frame index into a time offset.
                framerate = capture.Get(CapProp.Fps);

                // Stop waits on this task, not on the watchdog started inside it.
                reader = new Task(() =>
                {
                    // Acts only on live streams: once more than a second passes with no frame
                    // while connected, it reports a disconnect. It only clears the flag; the read
                    // loop does the reconnecting, and its next frame raises Connected again.
                    watchDog = Task.Factory.StartNew(() =>
                    {
                        while (!stopping && !Exiting)
                        {
                            if (!isFile)
                            {
                                lock (Settings)
                                {
                                    if (Settings.Connected && (DateTime.Now - this.LastFrame).TotalSeconds > 1)
                                    {
                                        OnLog(this, new EventArgsLog() { Text = $"Emgu No frame from {Settings.Url}, reconnecting" });
                                        Settings.Connected = false;
                                        OnCameraConnected(this, new EventArgsCameraConnected() { Connected = false, Reader = this });
                                    }
                                }
                            }
                            // Checks about once per second, so a stall is reported between roughly
                            // 1 and 2 seconds after the last frame.
                            Thread.Sleep(1001);
                        }
                    });


                    while (!stopping && !Exiting)
                    {

                        // A fresh Mat each pass, disposed by the empty branch or after the frame
                        // is handled.
                        Mat mat = new Mat();
                        capture.Read(mat);

                        if (mat is null || mat.IsEmpty)
                        {
                            mat?.Dispose();
                            if (isFile)
                            {
                                OnLog(this, new EventArgsLog() { Text = $"Emgu End of file, stopping" });
                                // Setting stopping first ends this loop at once. Stop runs on
                                // another task because it waits on this very task, which would
                                // otherwise wait on itself for the full 5 seconds.
                                stopping = true;
                                Task.Factory.StartNew(() => { this.Stop(); });
                            }
                            else
                            {

                                // A live stream with no frame is reopened at the same Url; a
                                // failed reopen is retried after 1 ms.
                                log.InfoFormat("No frame from {0}, reconnecting", Settings.Url);
                                capture.Dispose();
                                log.InfoFormat("Starting reading from {0}", Settings.Url);
                                capture = new VideoCapture(Settings.Url);
                                if (capture == null || !capture.IsOpened)
                                {
                                    OnLog(this, new EventArgsLog() { Text = $"Emgu Could not connect to {Settings.Url}" });
                                    Thread.Sleep(1);
                                    continue;
                                }
                                // The reopened capture is probed again, so isFile and framerate
                                // follow what the new capture reports.
                                framecount = (int)Math.Floor(capture.Get(CapProp.FrameCount));
                                isFile = framecount != int.MinValue && framecount != 0;
                                framerate = capture.Get(CapProp.Fps);
                                currentFrame = 0;
                                // Resetting LastFrame keeps the watchdog from reporting a stall
                                // for the time spent reconnecting.
                                LastFrame = DateTime.Now;
                                Thread.Sleep(1);
                            }
                        }
                        else
                        {
                            
                            LastFrame = DateTime.Now;

                            // The lock keeps the watchdog from clearing Connected between this
                            // check and the set, so the event fires once per change.
                            lock (Settings)
                            {
                                if (!Settings.Connected)
                                {
                                    OnLog(this, new EventArgsLog() { Text = $"Emgu Connected {Settings.Url}" });
                                    Settings.Connected = true;
                                    OnCameraConnected(this, new EventArgsCameraConnected() { Connected = true, Reader = this });
                                }
                            }
                            
                            // Counted before throttling, so the file time below tracks the real
                            // position in the file.
                            currentFrame++;

                            // The first frame is always passed on. A file passes every
                            // framerate/maxFps-th frame, for example every 10th at 30 fps, and every
                            // frame below 6 fps. Any source also passes a frame once 333 ms have
                            // gone by.
                            if (lastPush == DateTime.MinValue || (isFile && currentFrame % Math.Max(1, (int)(framerate / maxFps)) == 0) || (DateTime.Now - lastPush).TotalMilliseconds > 1000 / maxFps)
                            {
                                lastPush = DateTime.Now;
                                // Subscribers get the clone, and both bitmaps are disposed as soon
                                // as OnFrame returns, so handlers must copy whatever they keep.
                                using (var converted = mat.ToBitmap())
                                using (var bitmap = (System.Drawing.Bitmap)converted.Clone())
                                {
                                    try
                                    {
                                        // Example: frame 300 at 30 fps is stamped FileStartTime
                                        // plus 10 s; live frames get the wall clock. Handler
                                        // exceptions are logged so the loop goes on.
                                        OnFrame(this, new EventArgsFrame() { Bitmap = bitmap, Time = isFile ? FileStartTime.AddSeconds(currentFrame / framerate) : DateTime.Now });
                                    }
                                    catch (Exception e)
                                    {
                                        OnLog(this, new EventArgsLog() { Text = e.Message });
                                    }
                                }
                            }
                            mat.Dispose();
                            if (isFile)
                            {
                                // Paces file playback near its own rate: at 25 fps each frame
                                // waits a further 40 ms after processing.
                                Thread.Sleep((int)(1000 / framerate));
                            }
                        }

                    }

                });
                reader.Start();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Could not start reading: {0}", ex);
                // Message, stack trace and inner message are joined without separators into one
                // log text.
                OnLog(this, new EventArgsLog() { Text = ex.Message + ex.StackTrace + ex.InnerException?.Message });
            }
        }

        /// <summary>
        /// These helpers raise the events on the calling thread, which for frames and connection
        /// changes is the read or watchdog task.
        /// </summary>
        private void OnLog(object sender, EventArgsLog e)
        {
            Log?.Invoke(sender, e);
        }
        private void OnCameraConnected(object sender, EventArgsCameraConnected e)
        {
            CameraConnected?.Invoke(sender, e);
        }
        private void OnFrame(object sender, EventArgsFrame e)
        {
            Frame?.Invoke(sender, e);
        }
    }
}
