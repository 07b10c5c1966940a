/*
 * One Hits row as the datastore reads it; Start falls back to Time when none was stored, and the
 * VAST fields to empty text and zero.
 */
namespace GALRAZO.Data
{
    public class HitData
    {
        public long UID { get; set; }
        public int Lane { get; set; }
        public DateTime Time { get; set; }
        public int TargetNumber { get; set; }

        public string HitStatus { get; set; }

        public int ShootingGroup { get; set; }

        public string VASTServer { get; set; }
        public int VASTCameraID { get; set; }
        public int Bib { get; set; }

        public DateTime? Start { get; set; }
    }
}
