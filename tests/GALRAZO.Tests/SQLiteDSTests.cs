/*
 * Tests the static SQLite datastore against its real database file in the common application data
 * folder. Two tests write hits under a random lane and day so they don't mix with rows from
 * earlier runs, then read pictures and results back. The third test moves any existing database
 * aside and builds an old-layout Hits table by hand. It then lets Init upgrade that table and
 * checks the rows, the picture and the stored VERSION setting before putting the original file
 * back. Before and after swapping files, it closes and clears the datastore's private static
 * connection through reflection, so the file is not held open.
 */
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using GALRAZO.Datastore;

namespace GALRAZO.Tests
{
    public class SQLiteDSTests
    {
        /// <summary>
        /// The upgrade test replaces this file, so it relies on the datastore reading the same
        /// path.
        /// </summary>
        static readonly string dbFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GALRAZO", "GALRAZO.sqlite");

        /// <summary>
        /// A lane number and a day that no other run uses.
        /// </summary>
        static (int, DateTime) freshSeries()
        {
            var random = new Random();
            // Lane 1000–99999 and a day from 2001-01-01 plus 0–3649 days, at 10:00. Collisions
            // with earlier runs are unlikely but still possible.
            return (random.Next(1000, 100000), new DateTime(2001, 1, 1).AddDays(random.Next(0, 3650)).AddHours(10));
        }

        [Fact]
        public void AStoredSeriesGivesItsResetPictureAndOnePerHit()
        {
            SQLiteDS.Init();
            var (lane, start) = freshSeries();
            using (var picture = new Bitmap(4, 4))
            {
                // Arguments are time, lane, hits, picture, target number, VAST server, camera ID
                // and series start. A target number of 0 marks the reset.
                SQLiteDS.Add(start, lane, "10000", picture, 1, "", 0, start);
                SQLiteDS.Add(start.AddSeconds(5), lane, "10001", picture, 5, "", 0, start);
                SQLiteDS.Add(start.AddSeconds(9), lane, "10001", picture, 0, "", 0, start);
            }

            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 0));
            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 1));
            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 2));
            // Three stored rows give pictures at indexes 0 to 2, and index 3 has none.
            Assert.Null(SQLiteDS.GetPictureData(lane, start, 3));
        }

        [Fact]
        public void AResetClosesTheLanesGroupAndIsTheDaysResult()
        {
            SQLiteDS.Init();
            var (lane, start) = freshSeries();
            using (var picture = new Bitmap(4, 4))
            {
                SQLiteDS.Add(start.AddSeconds(2), lane, "01000", picture, 2, "vast", 4, start);
                SQLiteDS.Add(start.AddSeconds(8), lane, "01000", picture, 0, "vast", 4, start);
                // A later hit with its own start time opens a new series. The test expects it to
                // stay out of both the day's result for this lane and the closed group.
                SQLiteDS.Add(start.AddSeconds(30), lane, "00100", picture, 3, "vast", 4, start.AddSeconds(30));
            }

            // Single expects GetResults to return exactly one row for the lane, which is the reset
            // at +8 s.
            var result = SQLiteDS.GetResults(start.Date).Single(r => r.Lane == lane);
            // Object arrays are compared element by element, so one assert checks all six fields
            // together.
            Assert.Equal(new object[] { 0, "01000", "vast", 4, start.AddSeconds(8), start }, new object[] { result.TargetNumber, result.HitStatus, result.VASTServer, result.VASTCameraID, result.Time, result.Start });
            Assert.NotEqual(0, result.ShootingGroup);
            // The group holds the hit and then its reset, in time order.
            Assert.Equal(new[] { 2, 0 }, SQLiteDS.GetResultsForShootingGroup(result.ShootingGroup).Select(r => r.TargetNumber));
        }

        [Fact]
        public void AVersion0DatabaseIsUpgradedAndKeepsItsRowsAndPictures()
        {
            // Static field, so GetValue and SetValue take null as the instance.
            var connection = typeof(SQLiteDS).GetField("dbConnection", BindingFlags.NonPublic | BindingFlags.Static);
            void close()
            {
                ((SQLiteConnection)connection.GetValue(null))?.Dispose();
                connection.SetValue(null, null);
            }
            close();
            var backup = dbFile + ".bak";
            if (File.Exists(dbFile))
                File.Move(dbFile, backup);
            try
            {
                var time = new DateTime(2020, 5, 5, 9, 30, 0);
                Directory.CreateDirectory(Path.GetDirectoryName(dbFile));
                SQLiteConnection.CreateFile(dbFile);
                using (var old = new SQLiteConnection($"Data Source=\"{dbFile}\";Version=3;"))
                {
                    old.Open();
                    // This table has no VAST columns and no start column. After the upgrade these
                    // read back as "", 0 and the row's own Time.
                    new SQLiteCommand("CREATE TABLE Hits (UID INTEGER PRIMARY KEY, Lane INT, Time DateTime, HitStatus TEXT, TargetNumber INT, Image BLOB, ShootingGroup INT)", old).ExecuteNonQuery();
                    // The one-byte blob x'00' is read back as picture index 0.
                    var insert = new SQLiteCommand("INSERT INTO Hits (Lane, Time, HitStatus, TargetNumber, Image, ShootingGroup) VALUES (6, ?, '11111', 0, x'00', 1)", old);
                    insert.Parameters.AddWithValue("Time", time);
                    insert.ExecuteNonQuery();
                }

                SQLiteDS.Init();

                var row = SQLiteDS.GetResults(time.Date).Single();
                Assert.Equal(new object[] { 6, "11111", 1, "", 0, time }, new object[] { row.Lane, row.HitStatus, row.ShootingGroup, row.VASTServer, row.VASTCameraID, row.Start });
                Assert.Equal(new byte[] { 0 }, SQLiteDS.GetPictureData(row.Lane, row.Start, 0));
                using (var check = new SQLiteConnection($"Data Source=\"{dbFile}\";Version=3;"))
                {
                    check.Open();
                    // Init is expected to have raised the stored version to 3.
                    Assert.Equal(3L, Convert.ToInt64(new SQLiteCommand("SELECT intValue FROM Settings WHERE settingName = 'VERSION'", check).ExecuteScalar()));
                }
            }
            finally
            {
                // The connection is closed before the delete, because an open connection could
                // keep the file in use.
                close();
                File.Delete(dbFile);
                if (File.Exists(backup))
                    File.Move(backup, dbFile);
            }
        }
    }
}
