/*
 * Stores hit records and their PNG images in a SQLite file under the common application data
 * folder, through one static connection shared by all methods. Init must run first: it creates the
 * file and Hits table when missing, reads the schema version from the Settings table and applies
 * each upgrade step in order. Add inserts a hit and, for target 0, assigns a new shooting group to
 * the lane's ungrouped rows. The query methods read rows back as HitData or return stored image
 * bytes.
 */
using GALRAZO.Data;
using System.Data.SQLite;

namespace GALRAZO.Datastore
{
    public class SQLiteDS
    {

        #region Init
        /// <summary>
        /// Set by Init and shared by every method; Init returns early once the connection exists.
        /// </summary>
        private static string dbPath;
        private static string dbFile;
        private static SQLiteConnection dbConnection;

        /// <summary>
        /// Schema version read from the Settings table; 0 also means the table is missing.
        /// </summary>
        private static int DBVersion = 0;

        /// <summary>
        /// Returns at once when already connected, so only the first call creates or upgrades the
        /// database.
        /// </summary>
        public static void Init()
        {
            if(dbConnection != null)
                return;

            dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GALRAZO");
            if (!Directory.Exists(dbPath))
                Directory.CreateDirectory(dbPath);

            dbFile = Path.Combine(dbPath, "GALRAZO.sqlite");
            // A new file gets only the first Hits table; checkUpgrade then adds the rest, so new
            // and old databases end at the same schema.
            if (!File.Exists(dbFile))
            {
                SQLiteConnection.CreateFile(dbFile);
                connect();
                createMainTable();
            }

            DBVersion = getDBVersion();
            checkUpgrade();
            // getDBVersion has already opened the connection, so this call keeps it.
            connect();
        }

        /// <summary>
        /// Steps fall through: a version 0 database runs all three in order and ends at 3, while
        /// version 1 runs only the last two. Each step records its version right after its changes,
        /// so a rerun starts after the last recorded step.
        /// </summary>
        private static void checkUpgrade()
        {
            if (DBVersion == 0)

            {
                createSettingsTable();
                new SQLiteCommand("ALTER TABLE Hits ADD COLUMN VASTServer TEXT;", dbConnection).ExecuteNonQuery();
                new SQLiteCommand("ALTER TABLE Hits ADD COLUMN VASTCameraID INT;", dbConnection).ExecuteNonQuery();

                setDBSetting("VERSION", 1, null);
                DBVersion = 1;
            }
            if (DBVersion == 1)
            {
                // Replaces the NULL VAST values on rows from before those columns existed with
                // empty text and 0.
                new SQLiteCommand($"UPDATE Hits SET VASTServer = coalesce(VASTServer,''), VASTCameraID = coalesce(VASTCameraID,0);", dbConnection).ExecuteNonQuery();
                setDBSetting("VERSION", 2, null);
                DBVersion = 2;
            }
            if (DBVersion == 2)
            {
                new SQLiteCommand($"ALTER TABLE Hits ADD COLUMN StartTime DATETIME", dbConnection).ExecuteNonQuery();
                setDBSetting("VERSION", 3, null);
                DBVersion = 3;
            }
        }


        /// <summary>
        /// Returns 0 when the Settings table is absent or has no VERSION row; opens the connection
        /// as a side effect.
        /// </summary>
        private static int getDBVersion()
        {
            connect();
            using (var c = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name='Settings';", dbConnection))
            using (var rdr = c.ExecuteReader())
                if (!rdr.Read())
                    return 0;

            using (var c =  new SQLiteCommand("SELECT intValue FROM Settings WHERE settingName = 'VERSION';", dbConnection))
            using (var rdr = c.ExecuteReader())
                if (rdr.Read())
                    return rdr.GetFieldValue<int>(0);

            return 0;
        }


        private static void createMainTable()
        {
            var c = new SQLiteCommand("CREATE TABLE Hits (UID INTEGER PRIMARY KEY, Lane INT, Time DateTime, HitStatus TEXT, TargetNumber INT, Image BLOB, ShootingGroup INT)", dbConnection);
            c.ExecuteNonQuery();
        }

        private static void createSettingsTable()
        {
            var c = new SQLiteCommand("CREATE TABLE Settings (settingName TEXT PRIMARY KEY, intValue INT, textValue TEXT)", dbConnection);
            c.ExecuteNonQuery();
        }

        /// <summary>
        /// Replaces any existing row by delete then insert. The ? placeholders take the values in
        /// the order they are added, not by the names given.
        /// </summary>
        private static void setDBSetting(string name, int intValue, string textValue)
        {
            var c = new SQLiteCommand($"DELETE FROM Settings WHERE settingName = ?", dbConnection);
            c.Parameters.AddWithValue("settingName", name);
            c.ExecuteNonQuery();

            c = new SQLiteCommand($"INSERT INTO Settings (settingName, intValue, textValue) VALUES (?,?,?)", dbConnection);
            c.Parameters.AddWithValue("settingName", name);
            c.Parameters.AddWithValue("intValue", intValue);
            c.Parameters.AddWithValue("textValue", textValue);
            c.ExecuteNonQuery();
        }


        #endregion

        #region Non Async functions


             /// <summary>
             /// Opens the shared connection on first use; later calls keep the existing one.
             /// </summary>
             private static void connect()
        {
            if (dbConnection == null)
            {
                dbConnection = new SQLiteConnection($"Data Source=\"{ dbFile}\";Version=3;");
                dbConnection.Open();
            }
        }

        /// <summary>
        /// Uses dbConnection directly, so Init must have run. ShootingGroup is inserted as 0 and
        /// set later only when a target 0 row arrives.
        /// </summary>
        public static void Add(DateTime time, int lane, string hits, Bitmap bitmap, int targetNumber, string VASTServer, int VASTCameraID, DateTime starttime)
        {
            
            var c = new SQLiteCommand("INSERT INTO Hits (Lane, Time, HitStatus, TargetNumber, Image, ShootingGroup, VASTServer, VASTCameraID, StartTime) VALUES (?,?,?,?,?,0,?,?,?)", dbConnection);
            c.Parameters.AddWithValue("Lane", lane);
            c.Parameters.AddWithValue("Time", time);
            c.Parameters.AddWithValue("HitStatus", hits);
            c.Parameters.AddWithValue("TargetNumber", targetNumber);
            c.Parameters.AddWithValue("Image", GetPngData(bitmap));
            c.Parameters.AddWithValue("VASTServer", VASTServer);
            c.Parameters.AddWithValue("VASTCameraID", VASTCameraID);
            c.Parameters.AddWithValue("StartTime", starttime);
            c.ExecuteNonQuery();

            // A target 0 row closes a group: every row of this lane still in group 0, this one
            // included, gets one more than the highest group in the table. Example: with groups up
            // to 7, the lane's pending rows all become group 8.
            if (targetNumber == 0)
            {
                c = new SQLiteCommand($"UPDATE Hits SET ShootingGroup=(SELECT MAX(ShootingGroup) FROM Hits)+1 WHERE Lane = ? AND ShootingGroup=0", dbConnection);
                c.Parameters.AddWithValue("Lane", lane);
                c.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Encodes the image as PNG in memory; MemoryStream.ToArray still works after Close, so the
        /// order is allowed.
        /// </summary>
        private static byte[] GetPngData(Bitmap img)
        {
            byte[] data = new byte[0];
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Close();
                data = ms.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Returns only target 0 rows, the ones that close a group, with Time strictly between date
        /// and one day later, oldest first.
        /// </summary>
        public static List<HitData> GetResults(DateTime date)
        {
            using var c = new SQLiteCommand($"SELECT UID, Lane, Time, HitStatus, TargetNumber, ShootingGroup, VASTServer, VASTCameraID, StartTime FROM Hits WHERE Time > ? AND Time < ? AND TargetNumber = 0 ORDER BY Time ASC", dbConnection);
            c.Parameters.AddWithValue("date", date);
            c.Parameters.AddWithValue("dateto", date.AddDays(1));

            using var rdr = c.ExecuteReader();
            var r = new List<HitData>();

            while (rdr.Read())
            {
                var h = new HitData();
                h.UID = rdr.GetFieldValue<Int64>(0);
                h.Lane = rdr.GetFieldValue<int>(1);
                h.Time = rdr.GetFieldValue<DateTime>(2);
                h.HitStatus = rdr.GetFieldValue<string>(3);
                h.TargetNumber = rdr.GetFieldValue<int>(4);
                h.ShootingGroup = rdr.GetFieldValue<int>(5);
                // Rows from before the upgrades may hold NULL in the added columns; these fall
                // back to empty text, 0 and the hit Time.
                h.VASTServer = rdr.GetFieldValue<object>(6) == DBNull.Value ? "" : rdr.GetFieldValue<string>(6);
                h.VASTCameraID = rdr.GetFieldValue<int?>(7) ?? 0;
                h.Start = rdr.GetFieldValue<object>(8) == DBNull.Value ? h.Time : rdr.GetFieldValue<DateTime>(8);
                r.Add(h);
            }
            return r;
        }

        /// <summary>
        /// Returns every row of one shooting group, the closing target 0 row included, ordered by
        /// time.
        /// </summary>
        public static List<HitData> GetResultsForShootingGroup(int sg)
        {
            using var c = new SQLiteCommand($"SELECT UID, Lane, Time, HitStatus, TargetNumber, ShootingGroup, VASTServer, VASTCameraID, StartTime FROM Hits WHERE ShootingGroup = ? ORDER BY Time ASC", dbConnection);
            c.Parameters.AddWithValue("ShootingGroup", sg);

            using var rdr = c.ExecuteReader();
            var r = new List<HitData>();

            while (rdr.Read())
            {
                var h = new HitData();
                h.UID = rdr.GetFieldValue<Int64>(0);
                h.Lane = rdr.GetFieldValue<int>(1);
                h.Time = rdr.GetFieldValue<DateTime>(2);
                h.HitStatus = rdr.GetFieldValue<string>(3);
                h.TargetNumber = rdr.GetFieldValue<int>(4);
                h.ShootingGroup = rdr.GetFieldValue<int>(5);
                h.VASTServer = rdr.GetFieldValue<object>(6) == DBNull.Value ? "" : rdr.GetFieldValue<string>(6);
                h.VASTCameraID = rdr.GetFieldValue<int?>(7) ?? 0;
                h.Start = rdr.GetFieldValue<object>(8) == DBNull.Value ? h.Time : rdr.GetFieldValue<DateTime>(8);
                r.Add(h);
            }
            return r;
        }

        /// <summary>
        /// ExecuteScalar gives null when no row has the UID, so the result is null then.
        /// </summary>
        public static byte[] GetPictureData(int id)
        {
            var c = new SQLiteCommand($"SELECT Image FROM Hits WHERE UID = ?", dbConnection);
            c.Parameters.AddWithValue("UID", id);
            return (byte[])c.ExecuteScalar();
        }


        /// <summary>
        /// With shooting above 0 it returns the image of the shooting-th nonzero-target row through
        /// OFFSET shooting-1, so shooting 2 gives OFFSET 1. With shooting 0 it returns the target 0
        /// row, binding 0 as the TargetNumber.
        /// </summary>
        public static byte[] GetPictureData(int lane, DateTime? start, int shooting)
        {
            string sql = "SELECT Image FROM Hits WHERE Lane = ? AND coalesce(StartTime, Time) like ? AND TargetNumber != 0 LIMIT 1 OFFSET ?";
            if (shooting == 0)
            {
                sql = "SELECT Image FROM Hits WHERE Lane = ? AND coalesce(StartTime, Time) like ? AND TargetNumber = ?";
                shooting = 1;
            }


            var c = new SQLiteCommand(sql, dbConnection);
            c.Parameters.AddWithValue("Lane", lane);
            // Matches StartTime, or Time where StartTime is NULL as the readers do, by its text to
            // the second, with any trailing fraction allowed by the % wildcard. start must have a
            // value.
            c.Parameters.AddWithValue("StartTime", start.Value.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss'%'"));
            c.Parameters.AddWithValue("num", shooting - 1);


            return (byte[])c.ExecuteScalar();
        }

        /// <summary>
        /// Returns the first row with that UID, or null when there is none; the loop returns on its
        /// first read.
        /// </summary>
        public static HitData? GetData(int id)
        {
            using var c = new SQLiteCommand($"SELECT UID, Lane, Time, HitStatus, TargetNumber, ShootingGroup, VASTServer, VASTCameraID, StartTime FROM Hits WHERE UID = ?", dbConnection);
            c.Parameters.AddWithValue("UID", id);
            using var rdr = c.ExecuteReader();

            while (rdr.Read())
            {
                var h = new HitData();
                h.UID = rdr.GetFieldValue<Int64>(0);
                h.Lane = rdr.GetFieldValue<int>(1);
                h.Time = rdr.GetFieldValue<DateTime>(2);
                h.HitStatus = rdr.GetFieldValue<string>(3);
                h.TargetNumber = rdr.GetFieldValue<int>(4);
                h.ShootingGroup = rdr.GetFieldValue<int>(5);
                h.VASTServer = rdr.GetFieldValue<object>(6) == DBNull.Value ? "" : rdr.GetFieldValue<string>(6);
                h.VASTCameraID = rdr.GetFieldValue<int?>(7) ?? 0;
                h.Start = rdr.GetFieldValue<object>(8) == DBNull.Value ? h.Time : rdr.GetFieldValue<DateTime>(8);
                return h;
            }
            return null;
        }
        #endregion


    }
}
