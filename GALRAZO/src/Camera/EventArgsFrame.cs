/*
 * Carries a frame bitmap, valid only during the handler, and its time.
 */
using System;

namespace GALRAZO.Camera
{
    public class EventArgsFrame : EventArgs
    {
        public Bitmap Bitmap { get; set; }
        public DateTime Time { get; set; }
    }
}
