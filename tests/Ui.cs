using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

// The tests share one X display, its pointer and its clipboard, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives forms as a user would under Xvfb: a real message loop, and the pointer and keyboard
/// moved by xdotool.
/// </summary>
static class Ui
{
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    /// <summary>
    /// One thread holds every window, as in the programs: Mono's X11 driver sends
    /// Application.Exit's quit to the thread that first opened a window.
    /// </summary>
    static Ui()
    {
        Thread thread = new Thread(delegate()
        {
            foreach (Action action in work.GetConsumingEnumerable())
                action();
        });
        thread.IsBackground = true;
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>
    /// Runs the body on the window thread and rethrows what it threw.
    /// </summary>
    public static void Run(Action body)
    {
        Exception error = null;
        using (ManualResetEventSlim done = new ManualResetEventSlim())
        {
            work.Add(delegate
            {
                try { body(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            Assert.True(done.Wait(60000), "the window thread is still busy");
        }
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    /// <summary>
    /// Shows the form at the top left of the screen, runs its message loop and, once it is shown,
    /// the body; then closes it and rethrows what the body threw. Called on the window thread.
    /// </summary>
    public static void RunShown(Form form, Func<Task> body)
    {
        Exception error = null;
        form.StartPosition = FormStartPosition.Manual;
        form.Location = new Point(0, 0);
        form.Size = new Size(800, 500);
        form.Shown += async delegate
        {
            try { await body(); }
            catch (Exception e) { error = e; }
            form.Close();
        };
        Application.Run(form);
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    /// <summary>
    /// Runs xdotool with the arguments and lets the loop handle what it caused.
    /// </summary>
    public static Task Xdotool(string arguments)
    {
        return Task.Run(delegate
        {
            using (Process process = Process.Start("xdotool", arguments))
                process.WaitForExit();
            Thread.Sleep(200);
        });
    }

    public static Point CellCenter(DataGridView grid, int column, int row)
    {
        Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
        return grid.PointToScreen(new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
    }

    /// <summary>
    /// Presses the right button on one cell, moves over to another and lets go there. A left
    /// click on the grid's empty corner comes first: after a drop, Mono now and then loses the
    /// next press.
    /// </summary>
    public static Task RightDrag(DataGridView grid, int fromColumn, int fromRow, int toColumn, int toRow)
    {
        Point from = CellCenter(grid, fromColumn, fromRow);
        Point to = CellCenter(grid, toColumn, toRow);
        Point empty = grid.PointToScreen(new Point(grid.Width - 10, grid.Height - 10));
        string moves = string.Format("mousemove {2} {3} click 1 sleep 0.2 mousemove {0} {1} sleep 0.2 mousedown 3 sleep 0.3", from.X, from.Y, empty.X, empty.Y);
        for (int step = 1; step <= 5; step++)
            moves += string.Format(" mousemove {0} {1} sleep 0.1", from.X + (to.X - from.X) * step / 5, from.Y + (to.Y - from.Y) * step / 5);
        return Xdotool(moves + " sleep 0.2 mouseup 3 sleep 0.3");
    }

    /// <summary>
    /// Types a key into the control under the pointer, as xdotool names it (Delete, ctrl+c),
    /// holding the modifiers a while as a hand does.
    /// </summary>
    public static Task Keys(Control control, string keys)
    {
        Point center = control.PointToScreen(new Point(control.Width / 2, control.Height / 2));
        string[] parts = keys.Split('+');
        string press = "", release = "";
        for (int i = 0; i < parts.Length - 1; i++)
        {
            press += " keydown " + parts[i] + " sleep 0.2";
            release += " sleep 0.2 keyup " + parts[i];
        }
        control.Focus();
        return Xdotool(string.Format("mousemove {0} {1}{2} key {3}{4}", center.X, center.Y, press, parts[parts.Length - 1], release));
    }

    /// <summary>
    /// Handles the calling thread's messages, timer ticks among them, for the given time.
    /// </summary>
    public static void Pump(int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }
}
