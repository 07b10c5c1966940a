using GALRAZO.Datastore;

namespace GALRAZO.Tests
{
    public class SQLiteDSTests
    {
        [Fact]
        public void AStoredSeriesGivesItsResetPictureAndOnePerHit()
        {
            SQLiteDS.Init();
            var lane = new Random().Next(1000, 100000);
            var start = DateTime.Now.AddDays(-1);
            using (var picture = new Bitmap(4, 4))
            {
                SQLiteDS.Add(start, lane, "10000", picture, 1, "", 0, start);
                SQLiteDS.Add(start.AddSeconds(5), lane, "10001", picture, 5, "", 0, start);
                SQLiteDS.Add(start.AddSeconds(9), lane, "10001", picture, 0, "", 0, start);
            }

            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 0));
            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 1));
            Assert.NotNull(SQLiteDS.GetPictureData(lane, start, 2));
            Assert.Null(SQLiteDS.GetPictureData(lane, start, 3));
        }
    }
}
