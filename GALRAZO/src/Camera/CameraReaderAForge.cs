/*
 * Reads an MJPEG camera feed through AForge and republishes it as events. Start opens the stream
 * and arms a five-second check that logs if no frame has arrived by then. The frame handler marks
 * the camera connected on its first frame, updates Settings.Fps, raises Frame and then disposes
 * the bitmap. Stop sets Exiting so that late frames are ignored, then blocks until the stream has
 * halted.
 */
using AForge.Video;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace GALRAZO.Camera
{
    public class CameraReaderAForge : ICameraReader
    {
        MJPEGStream stream;
        int frameCount;

        public bool Exiting { get; set; }
        public event EventHandler<EventArgsLog> Log;
        public event EventHandler<EventArgsCameraConnected> CameraConnected;
        public event EventHandler<EventArgsFrame> Frame;
        public CameraSettings Settings { get; set; }
        public double Fps { get; set; }
        public DateTime FileStartTime { get; set; }
        public DateTime LastFrame { get; set; }

        public void Stop()
        {
            Exiting = true;
            OnLog(this, new EventArgsLog() { Text = $"AForge Stopping {Settings.Url}" });
            if (stream != null)
            {
                stream.Stop();
                stream.WaitForStop();
            }
            Settings.Connected = false;
            OnCameraConnected(this, new EventArgsCameraConnected() { Connected = false, Reader = this });
        }

        public void Start()
        {
            OnLog(this, new EventArgsLog() { Text = $"AForge Starting {Settings.Url}" });
            stream = new MJPEGStream(Settings.Url);
            stream.NewFrame += stream_NewFrame;
            stream.Start();
            // Runs once on a pool thread and only logs; it neither stops nor restarts the stream.
            Task t = new Task(new Action(() => {
                int wait = 5;
                Thread.Sleep(wait * 1000);
                if(!Settings.Connected)
                {
                    OnLog(this, new EventArgsLog() { Text = $"AForge No frame from {Settings.Url} in {wait} seconds" });
                }
            }));
            t.Start();

        }

        private void stream_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // Frames still delivered after Stop has set Exiting are dropped without raising any
            // events.
            if (Exiting)
                return;
            if(Settings.Connected == false)
            {
                OnLog(this, new EventArgsLog() { Text = $"AForge Connected {Settings.Url}" });
                Settings.Connected = true;
                OnCameraConnected(this, new EventArgsCameraConnected() { Connected = true, Reader = this });
            }
            frameCount++;
            // frameCount is always 1 here because it is reset just below, so Fps is 1000 divided
            // by the milliseconds since the previous frame finished; a 40 ms gap gives 25.
            Fps = (frameCount * 1000) / (DateTime.Now - LastFrame).TotalMilliseconds;
            Settings.Fps = Fps;
            frameCount = 0;

            Bitmap image = eventArgs.Frame;
            try
            {
                OnFrame(this, new EventArgsFrame() { Bitmap = image, Time = DateTime.Now });
            }
            catch (Exception ex)
            {
                OnLog(this, new EventArgsLog() { Text = ex.Message });
            }
            finally
            {
                // The bitmap is disposed as soon as the Frame handlers return, so a handler that
                // keeps the image must copy it first.
                image.Dispose();
            }
            // This is taken after the handlers have run, so the next interval includes their time.
            LastFrame = DateTime.Now;

        }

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
