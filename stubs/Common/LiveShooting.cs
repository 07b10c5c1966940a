// Stand-in for the maker's Common library, which is not served: one live shooting transaction.
using System;

namespace Common
{
    public class LiveShooting
    {
        public string Flaps { get; set; }
        public int Lane { get; set; }
        public int Number { get; set; }
        public bool Done { get; set; }
        public DateTime Time { get; set; }
        public string ActionTime { get; set; }
        public string UsedTime { get; set; }
        public int Shots { get; set; }
        public string ShotOrder { get; set; }
    }
}
