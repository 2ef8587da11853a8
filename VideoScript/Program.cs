using System;
using System.Windows.Forms;

namespace VideoScript
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(CreateMainForm());
        }

        /// <summary>
        /// The VideoScript window: an unbound VideoDataGridView with a few text columns filling it.
        /// </summary>
        public static Form CreateMainForm()
        {
            Form form = new Form();
            form.Text = "VideoScript";
            VideoDataGridView grid = new VideoDataGridView();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add("A", "A");
            grid.Columns.Add("B", "B");
            grid.Columns.Add("C", "C");
            grid.Columns.Add("D", "D");
            // Mono's grid starts editing the current cell on Ctrl+C and Ctrl+V as on a plain letter,
            // and its edit box then copies or pastes its own text after the grid's Ctrl+C and Ctrl+V;
            // so no key pressed with Ctrl starts an edit here.
            grid.CellBeginEdit += delegate(object sender, DataGridViewCellCancelEventArgs e)
            {
                e.Cancel = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            };
            form.Controls.Add(grid);
            return form;
        }
    }
}
