/*
 * Carries a connection change and the reader that raised it.
 */
using System;

namespace GALRAZO.Camera
{
    public class EventArgsCameraConnected : EventArgs
    {
        public bool Connected {get;set;}
        public ICameraReader Reader { get;set;}
    }
}
