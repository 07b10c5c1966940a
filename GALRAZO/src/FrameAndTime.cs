/*
 * Holds an optional bitmap frame with its time and top-left point.
 */
namespace GALRAZO
{
    public class FrameAndTime
    {
        public Bitmap? Frame { get; set; }

        public DateTime Time { get; set; }

        public Point TopLeft { get; set; }
    }
}
