/*
 * Shows the day's hit records, loaded from SQLiteDS when the control is built, in a read-only
 * grid. The user can narrow the rows by lane and bib and jump to the row nearest a chosen time.
 * Records are kept in data, the full list with the newest start first, and in filteredData, the
 * rows shown or the same list. Both lists are replaced rather than edited in place, under
 * datalock. AddLine merges a new hit into data and then reruns the lane/bib filter, which calls
 * refreshdatasource to rebind the grid on the UI thread. Double-clicking a row opens a ViewImages
 * window for that record.
 */
using System.ComponentModel;
using GALRAZO.Datastore;
using GALRAZO.Data;

namespace GALRAZO
{
    public partial class FilteredEventTable : UserControl
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Main));

        private List<HitData>? data;
        private List<HitData>? filteredData;
        private readonly object datalock = new object();
        private readonly BindingSource source = new();

        private ViewImages viewImages = new();

        public FilteredEventTable()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the columns are looked up by the
            // names set there.
            dataGridView1.Columns["Bib"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridView1.Columns["Lane"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            SQLiteDS.Init();

            lock (datalock)
            {
                // Rows are sorted newest start first, and AddLine keeps that order.
                data = SQLiteDS.GetResults(DateTime.Today).OrderByDescending(x => x.Start).ToList();
                // With no filter set, filteredData is the same list object as data.
                filteredData = data;
                source.DataSource = filteredData;
                dataGridView1.DataSource = source;
            }
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Start and Time show only the time of day, and a null or DateTime.MinValue value
                // shows as blank.
                if (dataGridView1.Columns[e.ColumnIndex].DataPropertyName == "Start" || dataGridView1.Columns[e.ColumnIndex].DataPropertyName == "Time")
                {
                    var time = e.Value as DateTime?;
                    if (time == null || time.Value == DateTime.MinValue)
                        e.Value = "";
                    else
                        e.Value = time.Value.ToLongTimeString();
                }
                else if (dataGridView1.Columns[e.ColumnIndex].DataPropertyName == "HitStatus")
                {
                    // Each 0 in the hit status becomes a filled dot and each 1 a hollow one, so
                    // "01" shows as "●◌".
                    e.Value = (e.Value ?? "").ToString().Replace("0", "●").Replace("1", "◌");
                }

                // Rows with a TargetNumber above zero are coloured yellow in every column, and any
                // error here falls to the catch below.
                if (filteredData[e.RowIndex].TargetNumber > 0)
                {
                    e.CellStyle.BackColor = Color.Yellow;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error in cell format: {0} ex: {1}", e, ex);
            }
        }

        internal void AddLine(EventArgsHit e)
        {
            try
            {
                lock (datalock)
                {
                    // A copy is changed, since the grid may be reading the list it shows.
                    data = data.ToList();
                    // Bib is set to 0, which the bib filter lets through whatever bib is chosen.
                    var row = new HitData()
                    {
                        Bib = 0,
                        HitStatus = e.Hits,
                        Lane = e.Lane,
                        TargetNumber = e.TargetNumber,
                        Start = e.StartTime,
                        Time = e.Time,
                        VASTCameraID = e.VASTCameraID,
                        VASTServer = e.VASTServer,
                    };

                    // The newest row in the same lane that already has a TargetNumber above zero
                    // is swapped for the new row. The new row goes in at that row's index, pushing
                    // the old row to idx+1 before it is removed. With no such row, the new row
                    // goes on top.
                    var replaced = data.Where(d => d != null && d.Lane == e.Lane && d.TargetNumber > 0).OrderByDescending(d => d.Start ?? DateTime.MinValue).FirstOrDefault();
                    if (replaced is not null)
                    {
                        var idx = data.IndexOf(replaced);
                        data.Insert(idx, row);
                        data.Remove(replaced);
                    }
                    else
                    {
                        data.Insert(0, row);
                    }

                    // Re-sorting restores newest-first order, since the new row's Start may not
                    // belong where it was placed.
                    data = data.OrderByDescending(x => x.Start).ToList();
                }

                // Reruns the filter with the current lane and bib, so the grid gets the new list.
                numericUpDown_ValueChanged(null, null);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error in add to filtered table {0}", ex);
            }
        }

        private void refreshdatasource()
        {
            // AddLine may be called off the UI thread, so the call is passed to the grid's thread
            // with Invoke, which waits for it to finish.
            if (dataGridView1.InvokeRequired)
            {
                dataGridView1.Invoke(new MethodInvoker(() => refreshdatasource()));
                return;
            }

            lock (datalock)
            {
                // Mono keeps the current row when the list is swapped, even past the end of a
                // shorter one.
                source.Position = Math.Min(source.Position, filteredData.Count - 1);
                // For example, position 7 with 3 filtered rows becomes 2, and an empty list gives
                // -1.
                source.DataSource = filteredData;
                source.ResetBindings(false);
            }
        }

        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            lock (datalock)
            {
                // Only the picker's hour, minute and second are used, put on today's date, so
                // 14:05:30 becomes today at 14:05:30.
                var dt = DateTime.Today.AddHours(dateTimePicker1.Value.Hour).AddMinutes(dateTimePicker1.Value.Minute).AddSeconds(dateTimePicker1.Value.Second);
                // Picks the row whose Start is nearest that time, before or after; on a tie the
                // earlier row in the list wins. Row is null only when filteredData is empty.
                var row = filteredData.OrderBy(x => Math.Abs((x.Start - dt).Value.TotalMilliseconds)).FirstOrDefault();
                if (row is null)
                {
                    return;
                }

                var rowIDX = filteredData.IndexOf(row);
                // Setting CurrentCell selects that row and scrolls it into view.
                dataGridView1.CurrentCell = dataGridView1.Rows[rowIDX].Cells[0];
            }
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            lock (datalock)
            {
                var lane = (int) nudLane.Value;
                var bib = (int) nudBib.Value;
                // A value of 0 in either box means that field is not filtered.
                if (lane == 0 && bib == 0)
                {
                    filteredData = data;
                }
                else
                {
                    // Rows with Bib 0 pass any bib filter, so lane 3 with bib 12 keeps the lane-3
                    // rows whose Bib is 12 or 0.
                    filteredData = data.Where(x => (lane == 0 || lane == x.Lane) && (bib == 0 || bib == x.Bib || x.Bib == 0)).ToList();
                }
            }
            refreshdatasource();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            nudLane.Value = 0;
            nudBib.Value = 0;
            // Setting lane and bib to 0 clears the filter through their ValueChanged handlers. The
            // explicit call below jumps to 23:00 even if the picker already showed that time.
            dateTimePicker1.Value = DateTime.Today.AddHours(23).AddMinutes(00).AddSeconds(00);
            dateTimePicker1_ValueChanged(null, null);
        }

        private void nudLane_Validating(object sender, CancelEventArgs e)
        {
            // An emptied box is set back to "0" on leaving, which the filter treats as no filter.
            if (nudLane.Text == "")
            {
                nudLane.Text = "0";
            }
        }

        private void nudBib_Validating(object sender, CancelEventArgs e)
        {
            if (nudBib.Text == "")
            {
                nudBib.Text = "0";
            }
        }

        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on the header row come with row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            // ViewImages_FormClosed sets the field to null when the window closes, so a new window
            // is made here.
            if (viewImages == null)
            {
                viewImages = new();
            }

            viewImages.Show();
            viewImages.FormClosed += ViewImages_FormClosed;
            viewImages.BringToFront();

            // filteredData is the list bound to the grid, so the row index points into it.
            viewImages.Display(filteredData![e.RowIndex]);
        }

        private void ViewImages_FormClosed(object? sender, FormClosedEventArgs e)
        {
            viewImages = null!;
        }
    }
}
