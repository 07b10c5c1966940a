/*
 * Carries one log message text from a reader to its subscribers.
 */
using System;

namespace GALRAZO.Camera
{
    public class EventArgsLog : EventArgs
    {
        public string Text { get; set; }
    }
}
