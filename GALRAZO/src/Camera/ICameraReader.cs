/*
 * Defines what the application expects from a camera source: start and stop control, shared
 * settings and timing state, and events for log messages, connection changes and frames.
 */
namespace GALRAZO.Camera
{
    public interface ICameraReader
    {
        public event EventHandler<EventArgsCameraConnected> CameraConnected;

        bool Exiting { get; set; }
        public double Fps { get; set; }
        public event EventHandler<EventArgsFrame> Frame;
        public event EventHandler<EventArgsLog> Log;
        CameraSettings Settings { get; set; }
        DateTime FileStartTime { get; set; }
        DateTime LastFrame { get; set; }

        void Stop();
        void Start();
    }
}
