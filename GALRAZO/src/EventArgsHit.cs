namespace GALRAZO
{
    /// <summary>
    /// One hit (TargetNumber 1-5) or reset (TargetNumber 0) on a lane. Hits holds one digit per
    /// target, "1" for hit. Picture is disposed after the handlers return.
    /// </summary>
    public class EventArgsHit : EventArgs
    {
        public int Lane { get; set; }
        public int TargetNumber { get; set; }
        public DateTime Time { get; set; }
        public string Hits { get; set; }
        public Bitmap Picture { get; set; }
        public string VASTServer { get; set; }
        public int VASTCameraID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastHitTime { get; set; }
        public DateTime PrevHitTime { get; set; }
    }
}
