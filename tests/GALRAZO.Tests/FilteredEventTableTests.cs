/*
 * Fills a FilteredEventTable with eight hits, two each on lanes 1 to 4. It then sets the private
 * lane NumericUpDown and checks which rows the private grid shows. Both controls are reached by
 * reflection through their field names.
 */
using System.Reflection;
using System.Windows.Forms;

namespace GALRAZO.Tests
{
    public class FilteredEventTableTests
    {
        /// <summary>
        /// Reads a private field by name; a renamed field makes GetField return null and the test
        /// fail.
        /// </summary>
        static T field<T>(FilteredEventTable table, string name) => (T)typeof(FilteredEventTable).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);

        [Fact]
        public void TheLaneFilterShrinksTheTableUnderTheSelectedRowAndClearingItShowsAllAgain()
        {
            using (var form = new Form())
            {
                var table = new FilteredEventTable { Dock = DockStyle.Fill };
                form.Controls.Add(table);
                form.Show();
                var start = DateTime.Now;
                foreach (var lane in new[] { 1, 2, 3, 4, 1, 2, 3, 4 })
                {
                    start = start.AddSeconds(1);
                    table.AddLine(new EventArgsHit { Lane = lane, TargetNumber = 0, Hits = "10100", StartTime = start, Time = start });
                }
                var grid = field<DataGridView>(table, "dataGridView1");
                var lanes = field<NumericUpDown>(table, "nudLane");
                var all = grid.Rows.Count;
                // The last row is selected before filtering, so the filter has to rebuild the grid
                // under a selection.
                grid.CurrentCell = grid.Rows[all - 1].Cells[0];

                lanes.Value = 1;
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.Equal(1, row.Cells["Lane"].Value));
                // No hit is on lane 5, so the grid must end up empty.
                lanes.Value = 5;
                Assert.Equal(0, grid.Rows.Count);
                // Setting the filter back to 0 must show all eight rows again.
                lanes.Value = 0;
                Assert.Equal(all, grid.Rows.Count);
            }
        }
    }
}
