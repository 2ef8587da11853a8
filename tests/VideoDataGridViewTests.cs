/*
 * Checks VideoDataGridView in the window that Program.CreateMainForm builds, with real pointer and
 * key events from xdotool: right drags that fill a rectangle or repeat a selected block, the red
 * and blue outlines painted during a drag, Delete, Ctrl+C to text and HTML, and Ctrl+V of HTML
 * tables and of text into unbound and bound grids. Each test sets up cells inside Ui.Run, then
 * Ui.RunShown shows the form and awaits the body, so the grid has real screen positions before
 * Ui.RightDrag and Ui.Keys aim at them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VideoScript;
using Xunit;

public class VideoDataGridViewTests
{
    /// <summary>
    /// The program's window, and its grid with columns A to D.
    /// </summary>
    static Form ScriptWindow(out VideoDataGridView grid)
    {
        Form form = Program.CreateMainForm();
        // CreateMainForm adds the grid as the form's only control, so it is Controls[0].
        grid = (VideoDataGridView)form.Controls[0];
        return form;
    }

    [Fact]
    public void RightDragFromOneCellFillsTheRectangleWithItsValue()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            // Rows added after this take int cells in column B, so the fill is expected to turn
            // the text "7" into the int 7 there while columns A and C keep the string.
            grid.Columns[1].CellTemplate.ValueType = typeof(int);
            grid.Rows.Add(8);
            grid[0, 1].Value = "7";
            grid[2, 2].Value = "kept";
            grid[2, 2].ReadOnly = true;
            grid[3, 6].Value = "up";
            Ui.RunShown(form, async delegate
            {
                // From (0,1) to (2,3) fills the 3 × 3 block of columns 0 to 2 and rows 1 to 3,
                // except the read-only (2,2); row 4 and column 3 lie outside and stay empty.
                await Ui.RightDrag(grid, 0, 1, 2, 3);
                // From (3,6) to (2,5) runs up and left, so the rectangle is columns 2 to 3, rows 5
                // to 6, filled from the source at its lower right.
                await Ui.RightDrag(grid, 3, 6, 2, 5);

                Assert.Equal("7", grid[0, 1].Value);
                for (int row = 1; row <= 3; row++)
                {
                    Assert.Equal(7, grid[1, row].Value);
                    if (row > 1)
                        Assert.Equal("7", grid[0, row].Value);
                }
                Assert.Equal("7", grid[2, 1].Value);
                Assert.Equal("kept", grid[2, 2].Value);
                Assert.Equal("7", grid[2, 3].Value);
                Assert.Null(grid[0, 4].Value);
                Assert.Null(grid[3, 3].Value);
                // Dragged up and left.
                Assert.Equal("up", grid[2, 5].Value);
                Assert.Equal("up", grid[3, 5].Value);
                Assert.Equal("up", grid[2, 6].Value);
            });
        });
    }

    [Fact]
    public void RightDragFromABlockRepeatsItsRowsOrColumns()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            grid.Rows.Add(12);
            grid.Columns.Add("E", "E");
            grid.Columns.Add("F", "F");
            grid.Columns.Add("G", "G");
            foreach (DataGridViewColumn column in grid.Columns)
                column.Width = 60;
            grid[2, 4].Value = "a";
            grid[3, 4].Value = "b";
            grid[2, 5].Value = "c";
            grid[3, 5].Value = "d";
            Ui.RunShown(form, async delegate
            {
                string[] directions = { "down", "up", "right", "left" };
                // Drag ends for each direction: down to row 9, up to row 0, right to column 6 and
                // left to column 0; the 2 × 2 block at columns 2 to 3, rows 4 to 5 is reselected
                // so every drag starts from the same block.
                int[,] ends = { { 2, 9 }, { 2, 0 }, { 6, 4 }, { 0, 4 } };
                for (int i = 0; i < 4; i++)
                {
                    grid.ClearSelection();
                    grid[2, 4].Selected = grid[3, 4].Selected = grid[2, 5].Selected = grid[3, 5].Selected = true;
                    await Ui.RightDrag(grid, 2, 4, ends[i, 0], ends[i, 1]);
                    Assert.True(grid[2, 4].Value.Equals("a"), directions[i]);
                }

                // Down, the block repeats as a b, c d from row 6; up, the pattern keeps its period
                // of two, so row 3, just above row 4, takes row 5's c d and row 0 ends on a b.
                Assert.Equal(new[] { "a b", "c d", "a b", "c d" }, new[] { Row(grid, 6), Row(grid, 7), Row(grid, 8), Row(grid, 9) });
                Assert.Equal(new[] { "a b", "c d", "a b", "c d" }, new[] { Row(grid, 0), Row(grid, 1), Row(grid, 2), Row(grid, 3) });
                // Right gives columns 4 to 6 a, b, a; left, column 1 takes column 3's b and column
                // 0 takes column 2's a.
                Assert.Equal(new object[] { "a", "b", "a", "c", "d", "c" }, new[] { grid[4, 4].Value, grid[5, 4].Value, grid[6, 4].Value, grid[4, 5].Value, grid[5, 5].Value, grid[6, 5].Value });
                Assert.Equal(new object[] { "a", "b", "c", "d" }, new[] { grid[0, 4].Value, grid[1, 4].Value, grid[0, 5].Value, grid[1, 5].Value });
                // Row 10 lies past the down drag's end at row 9.
                Assert.Null(grid[2, 10].Value);
            });
        });
    }

    static string Row(DataGridView grid, int row)
    {
        // A null cell joins as an empty string, so an empty row reads as a single space.
        return grid[2, row].Value + " " + grid[3, row].Value;
    }

    [Fact]
    public void RightDragPaintsTheTargetAndSourceOutlinesUntilTheDrop()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            grid.Rows.Add(6);
            bool redWhileDragging = false, blueWhileDragging = false;
            // The picture is taken during DragOver, which the right drag is expected to raise, so
            // the outlines are seen mid-drag; after the drop neither colour may remain.
            grid.DragOver += delegate
            {
                redWhileDragging |= Shows(grid, Color.Red);
                blueWhileDragging |= Shows(grid, Color.Blue);
            };
            Ui.RunShown(form, async delegate
            {
                await Ui.RightDrag(grid, 0, 0, 2, 3);

                Assert.True(redWhileDragging);
                Assert.True(blueWhileDragging);
                Assert.False(Shows(grid, Color.Red));
                Assert.False(Shows(grid, Color.Blue));
            });
        });
    }

    /// <summary>
    /// Compares whole ARGB values, so only the exact colour counts, not shades of it; the scan
    /// stops at the first match.
    /// </summary>
    static bool Shows(Control control, Color color)
    {
        using (Bitmap picture = new Bitmap(control.Width, control.Height))
        {
            control.DrawToBitmap(picture, new Rectangle(0, 0, control.Width, control.Height));
            for (int x = 0; x < picture.Width; x++)
                for (int y = 0; y < picture.Height; y++)
                    if (picture.GetPixel(x, y).ToArgb() == color.ToArgb())
                        return true;
        }
        return false;
    }

    [Fact]
    public void DeleteResetsTheSelectedCells()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            grid.Rows.Add(3);
            grid[0, 0].Value = "x";
            grid[1, 0].Value = "y";
            grid[0, 1].Value = "z";
            grid[1, 1].Value = "locked";
            grid[1, 1].ReadOnly = true;
            Ui.RunShown(form, async delegate
            {
                grid.ClearSelection();
                // Three cells are selected, one of them read-only; Delete must clear only the two
                // editable ones and leave the unselected (0,1) alone.
                grid[0, 0].Selected = grid[1, 0].Selected = grid[1, 1].Selected = true;
                await Ui.Keys(grid, "Delete");

                Assert.Null(grid[0, 0].Value);
                Assert.Null(grid[1, 0].Value);
                Assert.Equal("z", grid[0, 1].Value);
                Assert.Equal("locked", grid[1, 1].Value);
            });
        });
    }

    [Fact]
    public void CtrlCPutsTheSelectedCellsOnTheClipboard()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            grid.Rows.Add(3);
            grid[0, 1].Value = "x";
            grid[1, 1].Value = "y";
            Ui.RunShown(form, async delegate
            {
                Clipboard.SetText("before");
                // Setting CurrentCell selects (0,1), and (1,1) joins it, so the copy is one row of
                // two cells: tab-separated text and an HTML table holding both.
                grid.CurrentCell = grid[0, 1];
                grid[1, 1].Selected = true;
                await Ui.Keys(grid, "ctrl+c");

                Assert.Equal("x\ty", Clipboard.GetText());
                Assert.Contains("<TD>y</TD>", (string)Clipboard.GetData("HTML Format"), StringComparison.OrdinalIgnoreCase);

                // With no cell selected, or copying switched off, the clipboard keeps its text.
                grid.ClearSelection();
                await Ui.Keys(grid, "ctrl+c");
                grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
                grid[0, 1].Selected = true;
                await Ui.Keys(grid, "ctrl+c");
                Assert.Equal("x\ty", Clipboard.GetText());
            });
        });
    }

    [Fact]
    public void CtrlVPastesAnHtmlTableAddingRows()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            grid.Columns[2].CellTemplate.ValueType = typeof(int);
            grid.Rows.Add(3);
            grid[1, 2].Value = "locked";
            grid[1, 2].ReadOnly = true;
            Ui.RunShown(form, async delegate
            {
                DataObject data = new DataObject();
                // Pasted at (0,2): the th row is not pasted, &nbsp; becomes a space, "over" is
                // refused by the read-only (1,2), 5 becomes an int in column C and the fifth cell,
                // with no column left, is dropped; the second row goes to a newly added row 3,
                // where br gives one CRLF, p gives two and "five" leaves the int cell null.
                data.SetData("HTML Format", "<html><body><table><tr><th>Head</th></tr>"
                    + "<TR class=a><td>a&nbsp;b</td><td>over</td><td>5</td><td>d</td><td>past</td></tr>"
                    + "<tr><td style=x>one<br>two</td><td><p>para</td><td>five</td></tr></table></body></html>");
                Clipboard.SetDataObject(data);
                grid.CurrentCell = grid[0, 2];
                await Ui.Keys(grid, "ctrl+v");

                Assert.Equal(5, grid.Rows.Count);
                Assert.Null(grid[0, 1].Value);
                Assert.Equal(new object[] { "a b", "locked", 5, "d" }, new[] { grid[0, 2].Value, grid[1, 2].Value, grid[2, 2].Value, grid[3, 2].Value });
                Assert.Equal(new object[] { "one\r\ntwo", "\r\n\r\npara", null }, new[] { grid[0, 3].Value, grid[1, 3].Value, grid[2, 3].Value });
                // The paste happens with Ctrl held, when the CellBeginEdit handler from
                // CreateMainForm cancels any edit, so no cell editor may stay open.
                Assert.False(grid.IsCurrentCellInEditMode);

                // Rows and cells whose closing tags are left out end where the next one starts.
                data = new DataObject();
                data.SetData("HTML Format", "<table><tr><td>e<td>f<tr><td>g</table>");
                Clipboard.SetDataObject(data);
                grid.CurrentCell = grid[0, 0];
                await Ui.Keys(grid, "ctrl+v");
                // (1,1) stays null because the second pasted row has one cell only.
                Assert.Equal(new object[] { "e", "f", "g", null }, new[] { grid[0, 0].Value, grid[1, 0].Value, grid[0, 1].Value, grid[1, 1].Value });

                // With no current cell there is nowhere to paste.
                grid.CurrentCell = null;
                await Ui.Keys(grid, "ctrl+v");
                // Nothing changes: no current cell is set and no row is added.
                Assert.Null(grid.CurrentCell);
                Assert.Equal(5, grid.Rows.Count);
            });
        });
    }

    [Fact]
    public void CtrlVPastesTextIntoABoundGridAddingItemsThroughItsBindingSource()
    {
        Ui.Run(delegate
        {
            VideoDataGridView grid;
            Form form = ScriptWindow(out grid);
            DataTable table = new DataTable();
            table.Columns.Add("Scene", typeof(string));
            table.Columns.Add("Seconds", typeof(int));
            table.Rows.Add("first", 1);
            // A bound DataGridView cannot add rows to itself, so the paste must add them through
            // the BindingSource; tabs split cells and newlines split rows.
            BindingSource source = new BindingSource(table, null);
            grid.Columns.Clear();
            grid.DataSource = source;
            Ui.RunShown(form, async delegate
            {
                Clipboard.SetText("open\t10\nclose\tlong\tdropped");
                grid.CurrentCell = grid[0, 0];
                await Ui.Keys(grid, "ctrl+v");

                Assert.Equal(2, source.Count);
                DataRowView first = (DataRowView)source[0], added = (DataRowView)source[1];
                // The first line overwrites row 0; the second adds one item, where "long" is no
                // int and leaves Seconds DBNull and "dropped" has no third column to go to.
                Assert.Equal(new object[] { "open", 10, "close", DBNull.Value }, new[] { first[0], first[1], added[0], added[1] });

                // Lines that end in CRLF, the last one too, as copied tables do.
                Clipboard.SetText("x\r\ny\r\n");
                grid.CurrentCell = grid[0, 0];
                await Ui.Keys(grid, "ctrl+v");
                // The empty text after the final CRLF adds no item, so the count stays 2 and x and
                // y overwrite the two rows.
                Assert.Equal(2, source.Count);
                Assert.Equal(new object[] { "x", "y" }, new[] { first[0], added[0] });
            });
        });
    }
}
