/*
 * Extends the Windows Forms grid with spreadsheet-style editing: a right-button drag from a cell
 * or a selection fills a range by copying, Delete clears the selected cells, and Ctrl+C and Ctrl+V
 * copy and paste blocks of cells. OnMouseDown records the source range in the private index fields
 * and starts the drag. OnDragOver moves the range's end cell as the pointer moves, and
 * OnCellPainting draws outlines from the same fields. OnDragDrop writes the values and sets every
 * field back to -1, so the fields hold state only for the life of one drag. Paste reads HTML table
 * markup from the clipboard when there is some, and otherwise tab-separated text, then writes it
 * from the current cell down and to the right, adding rows where it can.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace VideoScript
{
    /// <summary>
    /// A Data Grid View used for spreadsheet-like datagridview cells.
    /// Supportd features like drag-and-drop, auto-fill and more
    /// </summary>
    public class VideoDataGridView : DataGridView
    {
        /// <summary>
        /// Top-left cell of the fill source: the clicked cell, or the smallest row and column among
        /// the selected cells. It is -1 when no fill is under way.
        /// </summary>
        private int m_AutoFillRowStartIndex;
        private int m_AutoFillColumnStartIndex;
        /// <summary>
        /// Cell the fill reaches. It starts at the source's far corner, and OnDragOver moves it to
        /// the cell under the pointer.
        /// </summary>
        private int m_AutoFillRowEndIndex;
        private int m_AutoFillColumnEndIndex;
        /// <summary>
        /// True when the drag started from more than one selected cell. OnDragDrop and
        /// OnCellPainting then treat the source as a block to repeat, not as a single value to
        /// copy.
        /// </summary>
        private bool m_AutoFillMultipleCells;
        /// <summary>
        /// Bottom-right corner of a multi-cell source, from the largest selected row and column.
        /// The constructor leaves these two at 0, not -1, and the maximum search in OnMouseDown
        /// still works because cell indices are never below 0.
        /// </summary>
        private int m_AutoFillRowStartIndex2;
        private int m_AutoFillColumnStartIndex2;

        public VideoDataGridView()
        {
            // Delete, Ctrl+C and Ctrl+V are handled at PreviewKeyDown, which comes before the
            // grid's own KeyDown handling.
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(VideoDataGridView_PreviewKeyDown);
            // AllowDrop must be on for OnDragOver and OnDragDrop to be raised for the fill drag
            // that OnMouseDown starts on this same grid.
            this.AllowDrop = true;
            // Start and end at -1 mean no fill is under way, and both OnDragOver and
            // OnCellPainting test for that.
            m_AutoFillRowStartIndex = -1;
            m_AutoFillColumnStartIndex = -1;
            m_AutoFillRowEndIndex = -1;
            m_AutoFillColumnEndIndex = -1;
        }

        /// <summary>
        /// A right-button press on a cell records the fill source and runs the whole fill drag. Any
        /// other press clears the fill state.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The hit test gives the cell under the press; its row and column are -1 when the
            // press is off the cells.
            DataGridView.HitTestInfo hit = this.HitTest(e.X, e.Y);

            if (hit.Type == DataGridViewHitTestType.Cell && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // With several cells selected, the source is their bounding box, wherever the
                // right click lands. For example, cells at (column 1, row 2) and (column 2, row 3)
                // give a start of (1, 2) and a far corner of (2, 3).
                if (this.SelectedCells.Count > 1)
                {

                    m_AutoFillMultipleCells = true;

                    // The minimum search starts from the current start fields, which the resets
                    // here and in OnDragDrop set to -1.
                    foreach (DataGridViewCell cell in this.SelectedCells)
                    {
                        //min -> start location
                        if (m_AutoFillRowStartIndex == -1 || cell.RowIndex <= m_AutoFillRowStartIndex)
                            m_AutoFillRowStartIndex = cell.RowIndex;

                        //max
                        if (m_AutoFillRowStartIndex2 == -1 || cell.RowIndex >= m_AutoFillRowStartIndex2)
                            m_AutoFillRowStartIndex2 = cell.RowIndex;

                        //min -> start location
                        if (m_AutoFillColumnStartIndex == -1 || cell.ColumnIndex <= m_AutoFillColumnStartIndex)
                            m_AutoFillColumnStartIndex = cell.ColumnIndex;

                        //max
                        if (m_AutoFillColumnStartIndex2 == -1 || cell.ColumnIndex >= m_AutoFillColumnStartIndex2)
                            m_AutoFillColumnStartIndex2 = cell.ColumnIndex;

                        // The end starts at the far corner, so before the pointer moves, the fill
                        // range is just the selection.
                        m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;
                        m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;
                    }
                }
                else
                {
                    // A single clicked cell is both the source and the first end.
                    m_AutoFillMultipleCells = false;
                    m_AutoFillRowStartIndex = hit.RowIndex;
                    m_AutoFillColumnStartIndex = hit.ColumnIndex;

                    m_AutoFillRowEndIndex = hit.RowIndex;
                    m_AutoFillColumnEndIndex = hit.ColumnIndex;
                }

                // The dragged object is the top-left cell of the selection, or the clicked cell.
                // OnDragDrop reads values from the stored indices and does not use this object.
                // A drag that is cancelled or dropped where nothing takes it gives None and meets
                // no OnDragDrop, so its state is reset here for the next drag.
                if (DoDragDrop(this[m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex], DragDropEffects.Copy) == DragDropEffects.None)
                {
                    // Cancelled drag: clear every field and repaint, so the outline drawn during
                    // the drag disappears.
                    m_AutoFillMultipleCells = false;
                    m_AutoFillRowStartIndex = m_AutoFillColumnStartIndex = m_AutoFillRowEndIndex = m_AutoFillColumnEndIndex = -1;
                    m_AutoFillRowStartIndex2 = m_AutoFillColumnStartIndex2 = -1;
                    this.Invalidate();
                }
            }
            else
            {
                // Left clicks, and clicks off the cells, clear any leftover fill state so that no
                // outline is painted.
                m_AutoFillMultipleCells = false;
                m_AutoFillRowStartIndex = -1;
                m_AutoFillColumnStartIndex = -1;

                m_AutoFillRowEndIndex = -1;
                m_AutoFillColumnEndIndex = -1;

                m_AutoFillColumnStartIndex2 = -1;
                m_AutoFillRowStartIndex2 = -1;
            }
            // DoDragDrop returns only when the drag ends, so after a right click the base handling
            // runs once the fill has been applied or cancelled.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Moves the end cell while a fill drag is over the grid. The drag is offered as a copy
        /// only while a fill source is recorded.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1)
            {
                drgevent.Effect = DragDropEffects.Copy;

                // Drag coordinates are in screen space and must be turned into client coordinates
                // before the hit test.
                Point cp = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                int colNum = this.HitTest(cp.X, cp.Y).ColumnIndex;
                int rowNum = this.HitTest(cp.X, cp.Y).RowIndex;

                // Over headers or empty space the hit test gives -1, and the end keeps the last
                // cell it reached.
                if (colNum != -1 && rowNum != -1)
                {
                    // The grid's last row is never used as an end; a pointer over it counts as the
                    // row above.
                    if (rowNum == this.RowCount - 1)
                    {
                        rowNum--;
                    }

                    // A single source fills the whole rectangle between start and pointer, in any
                    // direction.
                    if (m_AutoFillMultipleCells == false)
                    {
                        m_AutoFillColumnEndIndex = colNum;
                        m_AutoFillRowEndIndex = rowNum;
                    }
                    else
                    {
                        m_AutoFillColumnEndIndex = colNum;
                        m_AutoFillRowEndIndex = rowNum;

                        // When the pointer is left or right of the block's columns, the fill runs
                        // sideways, so the row end is pinned to the block's last row. A diagonal
                        // position is treated the same way.
                        if (colNum > m_AutoFillColumnStartIndex2 || colNum < m_AutoFillColumnStartIndex)
                            m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;
                        else if (rowNum > m_AutoFillRowStartIndex2 || colNum < m_AutoFillRowStartIndex)
                            m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;


                        // A pointer within the block's rows or columns pins that axis to the far
                        // corner. For example, with block rows 2 to 3, columns 1 to 2, and the
                        // pointer at column 2, row 6, the column end becomes 2 and the row end
                        // stays 6, so the drop fills rows 4 to 6 downward.
                        if (rowNum >= m_AutoFillRowStartIndex && rowNum <= m_AutoFillRowStartIndex2)
                            m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;

                        if (colNum >= m_AutoFillColumnStartIndex && colNum <= m_AutoFillColumnStartIndex2)
                            m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;
                    }
                }

                // The grid repaints on every drag-over so OnCellPainting redraws the outline at
                // the new end.
                this.Invalidate();
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Applies the fill recorded during the drag, then clears the state whether or not anything
        /// was written.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (!m_AutoFillMultipleCells)
            {
                if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                {
                    int rowStart;
                    int rowEnd;
                    int colStart;
                    int colEnd;

                    // The single source value is read once and copied into every other cell of the
                    // rectangle.
                    object data = this[m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex].Value;


                    // Start and end may come in either order, so the rectangle is normalised to
                    // ascending bounds. For example, start (column 3, row 5) and end (column 1,
                    // row 2) fill columns 1 to 3, rows 2 to 5.
                    if (m_AutoFillColumnStartIndex > m_AutoFillColumnEndIndex)
                    {
                        colStart = m_AutoFillColumnEndIndex;
                        colEnd = m_AutoFillColumnStartIndex;
                    }
                    else
                    {
                        colStart = m_AutoFillColumnStartIndex;
                        colEnd = m_AutoFillColumnEndIndex;
                    }

                    if (m_AutoFillRowStartIndex > m_AutoFillRowEndIndex)
                    {
                        rowStart = m_AutoFillRowEndIndex;
                        rowEnd = m_AutoFillRowStartIndex;
                    }
                    else
                    {
                        rowStart = m_AutoFillRowStartIndex;
                        rowEnd = m_AutoFillRowEndIndex;
                    }

                    for (int rowIndex = rowStart; rowIndex <= rowEnd; rowIndex++)
                    {
                        for (int cellIndex = colStart; cellIndex <= colEnd; cellIndex++)
                        {
                            // The source cell itself is left untouched.
                            if (rowIndex == m_AutoFillRowStartIndex && cellIndex == m_AutoFillColumnStartIndex)
                                continue;

                            // Each value is converted to the target cell's ValueType. A conversion
                            // that throws, such as text into a numeric column or null into a value
                            // type, leaves that cell as it was, and so do read-only cells.
                            try
                            {
                                if (!this[cellIndex, rowIndex].ReadOnly)
                                    this[cellIndex, rowIndex].Value = Convert.ChangeType(data, this[cellIndex, rowIndex].ValueType);
                            }
                            catch { }
                        }
                    }
                }
            }
            else
            {
                // For a block, only one of four directions runs, tested in the order down, up,
                // right, left. An end inside the block writes nothing.
                if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                {
                    if (m_AutoFillRowEndIndex > m_AutoFillRowStartIndex2)
                    {
                        // Rows below the block take source rows in turn from the block's top. For
                        // block rows 2 to 3 filled down to row 7, rows 4 to 7 read rows 2, 3, 4
                        // and 3. Row 4 already holds row 2's copy by then, so the block repeats.
                        int rowDiff = m_AutoFillRowStartIndex2 - m_AutoFillRowStartIndex + 1; //number of rows to cycle through
                        int rowCounter = 0;
                        for (int rowIndex = m_AutoFillRowStartIndex2 + 1; rowIndex <= m_AutoFillRowEndIndex; rowIndex++)
                        {
                            for (int cellIndex = m_AutoFillColumnStartIndex; cellIndex <= m_AutoFillColumnStartIndex2; cellIndex++)
                            {
                                // Each column of the block is copied only within its own column.
                                object data = this[cellIndex, m_AutoFillRowStartIndex + rowCounter].Value;

                                try
                                {
                                    if (!this[cellIndex, rowIndex].ReadOnly)
                                        this[cellIndex, rowIndex].Value = Convert.ChangeType(data, this[cellIndex, rowIndex].ValueType);
                                }
                                catch { }
                            }

                            if (rowCounter >= rowDiff)
                                rowCounter = 0;

                            rowCounter++;
                        }
                    }
                    else if (m_AutoFillRowEndIndex < m_AutoFillRowStartIndex)
                    {
                        // Filling upward walks away from the block and takes source rows from its
                        // bottom up. For block rows 5 to 6 filled to row 1, rows 4, 3, 2 and 1
                        // read rows 6, 5, 4 and 5, and row 4 holds row 6's copy by then.
                        int rowDiff = m_AutoFillRowStartIndex2 - m_AutoFillRowStartIndex + 1; //number of rows to cycle through
                        int rowCounter = 0;
                        for (int rowIndex = m_AutoFillRowStartIndex - 1; rowIndex >= m_AutoFillRowEndIndex; rowIndex--)
                        {
                            for (int cellIndex = m_AutoFillColumnStartIndex; cellIndex <= m_AutoFillColumnStartIndex2; cellIndex++)
                            {
                                object data = this[cellIndex, m_AutoFillRowStartIndex2 - rowCounter].Value;

                                try
                                {
                                    if (!this[cellIndex, rowIndex].ReadOnly)
                                        this[cellIndex, rowIndex].Value = Convert.ChangeType(data, this[cellIndex, rowIndex].ValueType);
                                }
                                catch { }
                            }

                            if (rowCounter >= rowDiff)
                                rowCounter = 0;

                            rowCounter++;
                        }
                    }
                    else if (m_AutoFillColumnEndIndex > m_AutoFillColumnStartIndex2)
                    {
                        // Columns to the right of the block repeat its columns in the same way,
                        // each row copying only within itself.
                        int colDiff = m_AutoFillColumnStartIndex2 - m_AutoFillColumnStartIndex + 1; //number of columns to cycle through
                        int colCounter = 0;
                        for (int colIndex = m_AutoFillColumnStartIndex2 + 1; colIndex <= m_AutoFillColumnEndIndex; colIndex++)
                        {
                            for (int rowIndex = m_AutoFillRowStartIndex; rowIndex <= m_AutoFillRowStartIndex2; rowIndex++)
                            {
                                object data = this[m_AutoFillColumnStartIndex + colCounter, rowIndex].Value;

                                try
                                {
                                    if (!this[colIndex, rowIndex].ReadOnly)
                                        this[colIndex, rowIndex].Value = Convert.ChangeType(data, this[colIndex, rowIndex].ValueType);
                                }
                                catch { }
                            }

                            if (colCounter >= colDiff)
                                colCounter = 0;

                            colCounter++;
                        }
                    }
                    else if (m_AutoFillColumnEndIndex < m_AutoFillColumnStartIndex)
                    {
                        // Columns to the left of the block take source columns from its right edge
                        // leftward, mirroring the upward fill.
                        int colDiff = m_AutoFillColumnStartIndex2 - m_AutoFillColumnStartIndex + 1; //number of columns to cycle through
                        int colCounter = 0;
                        for (int colIndex = m_AutoFillColumnStartIndex - 1; colIndex >= m_AutoFillColumnEndIndex; colIndex--)
                        {
                            for (int rowIndex = m_AutoFillRowStartIndex; rowIndex <= m_AutoFillRowStartIndex2; rowIndex++)
                            {
                                object data = this[m_AutoFillColumnStartIndex2 - colCounter, rowIndex].Value;

                                try
                                {
                                    if (!this[colIndex, rowIndex].ReadOnly)
                                        this[colIndex, rowIndex].Value = Convert.ChangeType(data, this[colIndex, rowIndex].ValueType);
                                }
                                catch { }
                            }

                            if (colCounter >= colDiff)
                                colCounter = 0;

                            colCounter++;
                        }
                    }
                }
            }

            // All seven fields go back to -1, so the next right click starts fresh and
            // OnCellPainting stops drawing.
            m_AutoFillMultipleCells = false;
            m_AutoFillRowStartIndex = -1;
            m_AutoFillColumnStartIndex = -1;
            m_AutoFillRowEndIndex = -1;
            m_AutoFillColumnEndIndex = -1;
            m_AutoFillColumnStartIndex2 = -1;
            m_AutoFillRowStartIndex2 = -1;

            this.Invalidate();

            // EndEdit commits the current cell's pending edit.
            EndEdit();

            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Called for each cell painted. While a fill is recorded, it draws a red outline around
        /// the whole range from start to end and a blue one around the source.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (!m_AutoFillMultipleCells)
            {
                if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                {
                    Pen p = new Pen(Color.Red, 1F);
                    Pen p2 = new Pen(Color.Blue, 2F);

                    // Rectangles are in client coordinates. A cell that is not displayed gives an
                    // empty rectangle, so the outline matches the range only while both corner
                    // cells are on screen.
                    Rectangle start = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex, false);
                    Rectangle end = this.GetCellDisplayRectangle(m_AutoFillColumnEndIndex, m_AutoFillRowEndIndex, false);
                    int xDist;
                    int yDist;
                    int startX;

                    // The box spans from the left corner cell's left edge to the right corner
                    // cell's right edge. For example, a start at X 100 with width 50 and an end at
                    // X 200 with width 60 give X 100 and width 160.
                    if (end.X > start.X)
                    {
                        xDist = end.X - start.X + end.Width;
                        startX = start.X;
                    }
                    else
                    {
                        xDist = start.X - end.X + start.Width;
                        startX = end.X;
                    }

                    int startY;
                    // The height is worked out the same way from the Y values.
                    if (end.Y > start.Y)
                    {
                        yDist = end.Y - start.Y + end.Height;
                        startY = start.Y;
                    }
                    else
                    {
                        yDist = start.Y - end.Y + start.Height;
                        startY = end.Y;
                    }

                    Rectangle rect = new Rectangle(startX, startY, xDist, yDist);

                    // A red 1-pixel outline marks the full range, and a blue 2-pixel one marks the
                    // source cell.
                    e.Graphics.DrawRectangle(p, rect);
                    e.Graphics.DrawRectangle(p2, start);
                    // The pens are created and disposed on every cell paint.
                    p.Dispose();
                    p2.Dispose();
                }
            }
            else
            {
                if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                {
                    Pen p = new Pen(Color.Red, 1F);
                    Pen p2 = new Pen(Color.Blue, 2F);

                    Rectangle start = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex, false);
                    // For a block, the source outline runs from the start cell's top-left corner
                    // to the far corner cell's bottom-right corner.
                    Rectangle startEnd = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex2, m_AutoFillRowStartIndex2, false);
                    Rectangle end = this.GetCellDisplayRectangle(m_AutoFillColumnEndIndex, m_AutoFillRowEndIndex, false);
                    int xDist;
                    int yDist;
                    int startX;

                    if (end.X > start.X)
                    {
                        xDist = end.X - start.X + end.Width;
                        startX = start.X;
                    }
                    else
                    {
                        xDist = start.X - end.X + start.Width;
                        startX = end.X;
                    }

                    int startY;
                    if (end.Y > start.Y)
                    {
                        yDist = end.Y - start.Y + end.Height;
                        startY = start.Y;
                    }
                    else
                    {
                        yDist = start.Y - end.Y + start.Height;
                        startY = end.Y;
                    }

                    Rectangle rect = new Rectangle(startX, startY, xDist, yDist);

                    e.Graphics.DrawRectangle(p, rect);
                    e.Graphics.DrawRectangle(p2, new Rectangle(start.X, start.Y, startEnd.X - start.X + startEnd.Width, startEnd.Y - start.Y + startEnd.Height));
                    p.Dispose();
                    p2.Dispose();
                }
            }

            base.OnCellPainting(e);
        }

        /// <summary>
        /// Handles Delete, Ctrl+C and Ctrl+V. Nothing here stops the key from reaching the grid's
        /// normal key handling afterwards.
        /// </summary>
        private void VideoDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (SelectedCells.Count > 0)
                {
                    foreach (DataGridViewCell cell in SelectedCells)
                    {
                        // Delete resets each selected cell to the value the column gives a new
                        // row, not necessarily to null. Read-only cells keep their values.
                        if (!cell.ReadOnly)
                            cell.Value = cell.DefaultNewRowValue;
                    }
                }
            }

            if (e.Control && e.KeyCode == Keys.C && ClipboardCopyMode != DataGridViewClipboardCopyMode.Disable)
            {
                // GetClipboardContent builds the formats the grid offers for the current
                // selection, following ClipboardCopyMode. With no cell selected it gives none,
                // and the clipboard keeps what it had.
                DataObject d = this.GetClipboardContent();

                if (d != null)
                    Clipboard.SetDataObject(d);
            }
            // With no current cell there is nowhere to paste.
            if (e.Control && e.KeyCode == Keys.V && CurrentCell != null)
            {
                // HTML is tried first because it carries the table layout. The clipboard's HTML
                // text has a header before the markup, and the tag searches skip over it.
                string clipboard = Clipboard.GetData("HTML Format") as string;
                List<List<string>> rows = new List<List<string>>();

                if (clipboard != null)
                {
                    // Row and cell opening tags are matched with any attributes and in any case.
                    // Only td cells are taken, so th header cells are not pasted.
                    System.Text.RegularExpressions.Regex rowTag = new System.Text.RegularExpressions.Regex(@"<( )*tr([^>])*>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex cellTag = new System.Text.RegularExpressions.Regex(@"<( )*td([^>])*>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    System.Text.RegularExpressions.Match match = rowTag.Match(clipboard);
                    // A failed Match has an empty Value, which ends each loop.
                    while (!String.IsNullOrEmpty(match.Value))
                    {
                        int rowStart = match.Index + match.Length;
                        int rowEnd = clipboard.IndexOf("</tr>", rowStart, StringComparison.InvariantCultureIgnoreCase);
                        // A row whose </tr> is left out ends where the next row starts, else at
                        // </table> or the end of the text.
                        System.Text.RegularExpressions.Match nextRow = match.NextMatch();
                        if (rowEnd == -1 || (nextRow.Success && nextRow.Index < rowEnd))
                            rowEnd = nextRow.Success ? nextRow.Index : clipboard.IndexOf("</table>", rowStart, StringComparison.InvariantCultureIgnoreCase);
                        if (rowEnd == -1)
                            rowEnd = clipboard.Length;
                        // Cells are searched only between the row's start and end, so one row's
                        // cells never spill into the next.
                        System.Text.RegularExpressions.Match cellMatch = cellTag.Match(clipboard, rowStart, rowEnd - rowStart);
                        List<string> vals = new List<string>();

                        while (!String.IsNullOrEmpty(cellMatch.Value))
                        {
                            int cellStart = cellMatch.Index + cellMatch.Length;
                            // The search for the closing td tag is also bounded by the row end.
                            int cellEnd = clipboard.IndexOf("</td>", cellStart, rowEnd - cellStart, StringComparison.InvariantCultureIgnoreCase);
                            // A cell whose </td> is left out ends where the next cell or its row
                            // starts.
                            System.Text.RegularExpressions.Match nextCell = cellMatch.NextMatch();
                            if (cellEnd == -1 || (nextCell.Success && nextCell.Index < cellEnd))
                                cellEnd = nextCell.Success ? nextCell.Index : rowEnd;
                            string val = clipboard.Substring(cellStart, cellEnd - cellStart);

                            // br and li tags become one line break, and opening div and p tags
                            // become two. Other tags are not removed and stay in the value.
                            val = System.Text.RegularExpressions.Regex.Replace(val, @"<( )*br( )*>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            val = System.Text.RegularExpressions.Regex.Replace(val, @"<( )*li( )*>", "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            val = System.Text.RegularExpressions.Regex.Replace(val, @"<( )*div([^>])*>", "\r\n\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            val = System.Text.RegularExpressions.Regex.Replace(val, @"<( )*p([^>])*>", "\r\n\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                            // The non-breaking space entity is replaced before decoding so it
                            // becomes a plain space rather than a non-breaking one. HtmlDecode
                            // then turns the other entities into characters.
                            val = val.Replace("&nbsp;", " ");
                            val = System.Net.WebUtility.HtmlDecode(val);

                            vals.Add(val);

                            cellMatch = cellMatch.NextMatch();
                        }

                        // Rows with no td cells, such as header-only rows, add nothing.
                        if (vals.Count > 0)
                            rows.Add(vals);

                        match = match.NextMatch();
                    }
                }
                else
                {
                    // Without HTML, the plain text is read. GetText gives an empty string when
                    // there is no text, which becomes one row holding one empty value.
                    string text = Clipboard.GetText();
                    // Plain text is split into lines on LF, a CR before each LF going with it, and
                    // into cells on tabs. The line break that ends the last line opens no line.
                    if (text.EndsWith("\n"))
                        text = text.Substring(0, text.Length - 1);
                    string[] lines = text.Split('\n');

                    foreach (string line in lines)
                    {
                        // For example, a TAB b CR LF c TAB d CR LF gives the rows a, b and c, d.
                        List<string> vals = new List<string>(line.TrimEnd('\r').Split('\t'));
                        if (vals.Count > 0)
                            rows.Add(vals);
                    }
                }

                // Pasting starts at the current cell, and each further line goes into the next row
                // down.
                int rowPos = CurrentCell.RowIndex;

                // Rows are added so the pasted block ends above the grid's last row. With 10 rows,
                // current row 8 and 3 lines, diff is 8 + 3 - 10 + 1 = 2: the grid grows to 12
                // rows, the lines go to rows 8 to 10, and row 11 stays last.
                if (rowPos + rows.Count > Rows.Count - 1)
                {
                    int diff = rowPos + rows.Count - Rows.Count + 1;
                    // Rows.Add is used only for an unbound grid. A bound grid gets new items from
                    // its BindingSource, and any other data source gets none, so the paste stops
                    // at the last row.
                    if (DataSource == null)
                    {
                        Rows.Add(diff);
                    }
                    else
                    {
                        try
                        {
                            BindingSource src = DataSource as BindingSource;
                            if (src != null)
                            {
                                // CancelEdit drops a pending edit on the current item before
                                // AddNew adds items. Failures while adding are swallowed, and the
                                // paste goes on with the rows that exist.
                                src.CancelEdit();
                                for (int i = 0; i < diff; i++)
                                {
                                    src.AddNew();
                                }
                            }
                        }
                        catch { }
                    }
                }

                foreach (List<string> line in rows)
                {
                    // Every line starts again at the current cell's column, and values past the
                    // last column are dropped.
                    int cellPos = CurrentCell.ColumnIndex;

                    foreach (string toInsert in line)
                    {
                        try
                        {
                            if (cellPos < Columns.Count)
                            {
                                DataGridViewCell cell = this[cellPos, rowPos];
                                // Values go through Convert.ChangeType as in the fill, so text
                                // that does not convert, or a read-only cell, leaves the cell
                                // unchanged while the column still advances.
                                if (!cell.ReadOnly)
                                    cell.Value = Convert.ChangeType(toInsert, cell.ValueType);
                            }
                        }
                        catch { }

                        cellPos++;
                    }

                    rowPos++;

                    // Stops once the grid runs out of rows, which is how a paste into a grid that
                    // could not grow is cut short.
                    if (rowPos >= Rows.Count)
                        break;
                }
            }


        }
    }

}
