namespace GALRAZO
{
    /// <summary>
    /// A small input dialog: the text, a box, OK and Cancel.
    /// </summary>
    public static class Prompt
    {
        /// <summary>
        /// Returns what was typed, or null when the dialog is cancelled.
        /// </summary>
        public static string ShowDialog(string text, string caption)
        {
            using (var form = new Form())
            {
                form.Text = caption;
                form.ClientSize = new Size(300, 95);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                var label = new Label { Text = text, Left = 10, Top = 10, Width = 280 };
                var textBox = new TextBox { Left = 10, Top = 32, Width = 280 };
                var ok = new Button { Text = "OK", Left = 134, Top = 62, Width = 75, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 215, Top = 62, Width = 75, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? textBox.Text : null;
            }
        }
    }
}
