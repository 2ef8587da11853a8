using System;
using System.Windows.Forms;

namespace VideoScript
{
    static class Program
    {
        /// <summary>
        /// Opens the VideoScript window: an unbound VideoDataGridView with a few text columns.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "VideoScript";
            VideoDataGridView grid = new VideoDataGridView();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add("A", "A");
            grid.Columns.Add("B", "B");
            grid.Columns.Add("C", "C");
            grid.Columns.Add("D", "D");
            form.Controls.Add(grid);
            Application.Run(form);
        }
    }
}
