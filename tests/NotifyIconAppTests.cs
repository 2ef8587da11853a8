/*
 * Drives NotifyIconApp on the Ui window thread and checks it from outside. Private fields such as
 * notifyIcon, iconTimer, iconArray and mainIcon are read by reflection, menu items are found by
 * caption and clicked with PerformClick, and timer ticks come from pumping messages with Ui.Pump.
 * Messages sent to companion programs are caught by opening named pipe listeners on their channels
 * before the action. The ShellExecute call is checked through the file named by SHELL32_STUB_LOG.
 * Each test builds and disposes its own app.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Saturn;
using Xunit;

public class NotifyIconAppTests
{
    /// <summary>
    /// A misspelt name makes GetField return null and the call throw NullReferenceException; a
    /// wrong T throws InvalidCastException, so a renamed or retyped field fails the test instead of
    /// passing unnoticed.
    /// </summary>
    static T Field<T>(NotifyIconApp app, string name)
    {
        return (T)typeof(NotifyIconApp).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
    }

    static ContextMenuStrip Menu(NotifyIconApp app)
    {
        return Field<NotifyIcon>(app, "notifyIcon").ContextMenuStrip;
    }

    /// <summary>
    /// The menu item with the caption, found through the submenus.
    /// </summary>
    static ToolStripItem Item(ToolStrip strip, string text)
    {
        // Depth first in menu order: each item is checked before its submenu, so the first caption
        // match wins and a duplicate caption deeper down is never reached; null when nothing
        // matches.
        foreach (ToolStripItem item in strip.Items)
        {
            if (item.Text == text)
                return item;
            ToolStripMenuItem parent = item as ToolStripMenuItem;
            ToolStripItem found = parent != null && parent.HasDropDownItems ? Item(parent.DropDown, text) : null;
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Opens a listener on the channel now; its task gives the first message that arrives.
    /// </summary>
    static Task<string> Listen(string channel)
    {
        // The server pipe is created here, before the task runs, so the channel already exists
        // when Listen returns; MsgSender waits only 200 ms to connect and drops the message if
        // nobody is listening.
        NamedPipeServerStream pipe = new NamedPipeServerStream(channel, PipeDirection.In);
        return Task.Run(delegate
        {
            using (pipe)
            using (StreamReader reader = new StreamReader(pipe))
            {
                pipe.WaitForConnection();
                // ReadToEnd returns when the client closes its end, which MsgSender does after one
                // write, so the result is one whole message.
                return reader.ReadToEnd();
            }
        });
    }

    [Fact]
    public void DisplaySetsTheIconAndItsTextAndBuildsTheMenu()
    {
        Ui.Run(delegate
        {
            using (NotifyIconApp app = new NotifyIconApp())
            {
                app.Display();

                NotifyIcon icon = Field<NotifyIcon>(app, "notifyIcon");
                Assert.NotNull(icon.Icon);
                Assert.Equal("System Tray Utility Application Demonstration Program", icon.Text);
                ToolStripItemCollection items = icon.ContextMenuStrip.Items;
                Assert.Equal(new[] { "VideoScriptor®", "-", "SpyWhacker®", "Fish Tank", "Cool Videos", "Cool Websites", "Skins", "-", "Exit Application" },
                    items.Cast<ToolStripItem>().Select(item => item is ToolStripSeparator ? "-" : item.Text));
                // Separators take indexes too, so indexes 3 to 6 are Fish Tank, Cool Videos, Cool
                // Websites and Skins, with 4, 8, 5 and 5 submenu items.
                Assert.Equal(new[] { 4, 8, 5, 5 }, new[] { 3, 4, 5, 6 }.Select(i => ((ToolStripMenuItem)items[i]).DropDownItems.Count));
                Assert.Equal(new[] { "Cool Mobile Apps", "Hottest Bands", "Meet Women", "FREE TV Time", "StationBreak" },
                    ((ToolStripMenuItem)items[5]).DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
                Assert.Equal(new[] { "Glass", "Chrome", "Carbon", "System Plus", "BlackOut" },
                    ((ToolStripMenuItem)items[6]).DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
            }
        });
    }

    [Fact]
    public void AWebItemOpensItsAddressThroughShellExecute()
    {
        Ui.Run(delegate
        {
            string log = Path.GetTempFileName();
            // Environment variables are process-wide, so the finally clears this one even when the
            // click throws, keeping it away from other tests.
            Environment.SetEnvironmentVariable("SHELL32_STUB_LOG", log);
            try
            {
                using (NotifyIconApp app = new NotifyIconApp())
                {
                    app.Display();
                    Item(Menu(app), "SpyWhacker®").PerformClick();
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("SHELL32_STUB_LOG", null);
            }

            // One line is expected: the operation, the address and 3, the value of
            // Win32.ShowCommands.SW_SHOWMAXIMIZED.
            Assert.Equal("open http://www.malware-cleaner.example/ 3", File.ReadAllText(log).Trim());
            File.Delete(log);
        });
    }

    /// <summary>
    /// PNG bytes let two paints be compared as arrays; the test relies on equal pixels encoding to
    /// equal bytes.
    /// </summary>
    static byte[] Picture(ToolStrip strip)
    {
        using (Bitmap picture = new Bitmap(strip.Width, strip.Height))
        using (MemoryStream png = new MemoryStream())
        {
            strip.DrawToBitmap(picture, new Rectangle(0, 0, strip.Width, strip.Height));
            picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            return png.ToArray();
        }
    }

    [Fact]
    public void ASkinPickedFromTheMenuRepaintsIt()
    {
        Ui.Run(delegate
        {
            using (NotifyIconApp app = new NotifyIconApp())
            {
                app.Display();
                ContextMenuStrip menu = Menu(app);
                // The menu as first shown is the baseline: it must differ from Glass and match
                // BlackOut afterwards, so the starting skin is expected to look like BlackOut.
                byte[] blackOut = Picture(menu);

                Item(menu, "Glass").PerformClick();
                byte[] glass = Picture(menu);
                Item(menu, "BlackOut").PerformClick();

                Assert.NotEqual(blackOut, glass);
                // Coming back to BlackOut must restore the exact pixels, so a skin change leaves
                // nothing behind from the skin before.
                Assert.Equal(blackOut, Picture(menu));
            }
        });
    }

    /// <summary>
    /// Handles the thread's messages until the animation timer has stopped.
    /// </summary>
    static void PumpUntilStopped(NotifyIconApp app)
    {
        // Polls in 20 ms slices for up to 10 s; if the timer is still on then, the Assert fails
        // instead of the test hanging.
        System.Windows.Forms.Timer timer = Field<System.Windows.Forms.Timer>(app, "iconTimer");
        Stopwatch watch = Stopwatch.StartNew();
        while (timer.Enabled && watch.ElapsedMilliseconds < 10000)
            Ui.Pump(20);
        Assert.False(timer.Enabled);
    }

    [Fact]
    public void AnimateShowsTheFramesAndMenuItemsStopIt()
    {
        Ui.Run(delegate
        {
            using (NotifyIconApp app = new NotifyIconApp())
            {
                app.Display();
                NotifyIcon icon = Field<NotifyIcon>(app, "notifyIcon");
                ContextMenuStrip menu = Menu(app);
                System.Windows.Forms.Timer timer = Field<System.Windows.Forms.Timer>(app, "iconTimer");
                List<SystemTrayNotificationEventType> events = new List<SystemTrayNotificationEventType>();
                List<Icon> shown = new List<Icon>();
                app.OnStatusChanged += delegate(object sender, SystemTrayNotificationEventArgs e)
                {
                    events.Add(e.EventType);
                    shown.Add(icon.Icon);
                };

                // Two loops: the events below expect StartingAnimation, eight IconChanged and
                // StopingAnimation, and since shown.Skip(2) must equal iconArray twice over,
                // iconArray holds four frames, 2 × 4 = 8.
                app.Animate(2, 50);
                PumpUntilStopped(app);

                Icon[] frames = Field<Icon[]>(app, "iconArray");
                Assert.Equal(new[] { SystemTrayNotificationEventType.StartingAnimation }
                    .Concat(Enumerable.Repeat(SystemTrayNotificationEventType.IconChanged, 8))
                    .Concat(new[] { SystemTrayNotificationEventType.StopingAnimation }), events);
                // Each event sees the frame before the one it announces.
                Assert.Equal(frames.Concat(frames), shown.Skip(2));
                // After the last frame the icon is set back to the very mainIcon object.
                Assert.Same(Field<Icon>(app, "mainIcon"), icon.Icon);
                Assert.NotNull(icon.Icon);
                Assert.Equal("Animate Tray", menu.Items[0].Text);

                // Clicking the first item starts an open-ended animation: after 400 ms the timer
                // is still running and the caption offers to stop it; a second click stops it.
                menu.Items[0].PerformClick();
                Ui.Pump(400);
                Assert.True(timer.Enabled);
                Assert.Equal("Stop Tray Animation", menu.Items[0].Text);
                menu.Items[0].PerformClick();
                PumpUntilStopped(app);

                // A count of -1 is also expected to run until stopped, with the caption "Stop
                // Animation".
                app.Animate(-1);
                Ui.Pump(300);
                Assert.True(timer.Enabled);
                Assert.Equal("Stop Animation", menu.Items[0].Text);
                menu.Items[0].PerformClick();
                PumpUntilStopped(app);
                Assert.Equal("Animate Tray", menu.Items[0].Text);

                events.Clear();
                // A count of 0 starts nothing, neither the timer nor any event; Animate(1, 20) is
                // then expected to set a 200 ms interval.
                app.Animate(0);
                Assert.False(timer.Enabled);
                Assert.Empty(events);
                app.Animate(1, 20);
                Assert.Equal(200, timer.Interval);
                PumpUntilStopped(app);
            }
        });
    }

    [Fact]
    public void VisibilityAndKeepAnimationAliveReportChangesOnly()
    {
        Ui.Run(delegate
        {
            using (NotifyIconApp app = new NotifyIconApp())
            {
                app.Display();
                List<SystemTrayNotificationEventType> events = new List<SystemTrayNotificationEventType>();
                app.OnStatusChanged += delegate(object sender, SystemTrayNotificationEventArgs e) { events.Add(e.EventType); };

                // Each value is set twice, yet only the four changes may be reported, so a
                // repeated assignment must raise nothing.
                app.Visibility = false;
                app.Visibility = false;
                Assert.False(app.Visibility);
                app.Visibility = true;
                app.Visibility = true;
                app.KeepAnimationAlive = true;
                app.KeepAnimationAlive = true;
                app.KeepAnimationAlive = false;
                app.KeepAnimationAlive = false;

                Assert.Equal(new[] {
                    SystemTrayNotificationEventType.Hiding, SystemTrayNotificationEventType.Showing,
                    SystemTrayNotificationEventType.StartingAnimation, SystemTrayNotificationEventType.StopingAnimation }, events.ToArray());
            }
        });
    }

    [Fact]
    public void AddFishReachesTheFishTankChannel()
    {
        Ui.Run(delegate
        {
            using (NotifyIconApp app = new NotifyIconApp())
            {
                app.Display();
                // Listening starts before the click so the fishtank channel exists when the
                // message is sent.
                Task<string> fishTank = Listen("fishtank");

                Item(Menu(app), "Add Fish").PerformClick();

                // The 5 s bound makes a lost message fail the test instead of holding the window
                // thread.
                Assert.True(fishTank.Wait(5000));
                Assert.Equal("addfish", fishTank.Result);
            }
        });
    }

    [Fact]
    public void ExitEndsTheLoopAndDisposeTellsTheCompanionsToClose()
    {
        Ui.Run(delegate
        {
            NotifyIconApp app = new NotifyIconApp();
            app.Display();
            NotifyIcon icon = Field<NotifyIcon>(app, "notifyIcon");
            List<SystemTrayNotificationEventType> events = new List<SystemTrayNotificationEventType>();
            app.OnStatusChanged += delegate(object sender, SystemTrayNotificationEventArgs e) { events.Add(e.EventType); };
            // Application.Run blocks this thread, so the click is queued on a WinForms timer whose
            // tick fires inside the loop and ends it.
            System.Windows.Forms.Timer click = new System.Windows.Forms.Timer();
            click.Interval = 100;
            click.Tick += delegate
            {
                click.Stop();
                Item(Menu(app), "Exit Application").PerformClick();
            };
            click.Start();

            // Only the click ends the loop; its message on "Videoscript" finds nobody listening.
            Application.Run();
            Assert.False(icon.Visible);

            // Both listeners open before Dispose, which is expected to send close to the fishtank
            // and snow channels and raise Disposing as its only event.
            Task<string> fishTank = Listen("fishtank");
            Task<string> snow = Listen("snow");
            app.Dispose();
            Assert.True(Task.WaitAll(new Task[] { fishTank, snow }, 5000));
            Assert.Equal("close", fishTank.Result);
            Assert.Equal("close", snow.Result);
            Assert.Equal(new[] { SystemTrayNotificationEventType.Disposing }, events.ToArray());
        });
    }
}
