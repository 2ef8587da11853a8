/*
 * Runs a tray icon with a skinned context menu whose items start helper programs from the
 * application folder, open web addresses through the shell, or send text commands over MsgSender
 * channels. Display must be called once after construction. It hooks the status event, builds the
 * menu through LoadDefaultContextMenu, attaches the menu to the vtExtender renderer and applies
 * the BlackOut skin, and all later skin and refresh calls rely on that. Every menu click goes to
 * DefaultMenuHandler, which chooses its action by the item's visible Text. Animate starts a
 * WinForms timer whose TimerProc steps the icon through four embedded frames and raises
 * OnStatusChanged as the animation starts, changes and stops, while several methods swap top-level
 * menu items by position to show that state.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using vtExtender;
using MsgStuff;

namespace Saturn
{
    /// <summary>
    /// Owns the NotifyIcon, its context menu and the animation timer; Dispose releases all three,
    /// which this class creates itself.
    /// </summary>
    public class NotifyIconApp : IDisposable
    {
        /// <summary>
        /// Raised with a SystemTrayNotificationEventArgs naming the transition: Showing, Hiding,
        /// StartingAnimation, IconChanged, StopingAnimation or Disposing. Every raiser in this
        /// class invokes it directly without a null check, so it needs a subscriber first, and
        /// Display adds one.
        /// </summary>
        public delegate void StatusChanged(object sender, SystemTrayNotificationEventArgs e);
        public event StatusChanged OnStatusChanged;

        /// <summary>
        /// The submenu items are held in fields and created in LoadDefaultContextMenu; the
        /// top-level items there are locals and are reached later only by their position in
        /// BaseMenu.
        /// </summary>
        private ToolStripMenuItem mnuSkins;
        private ToolStripMenuItem mnuGlass;
        private ToolStripMenuItem mnuChrome;
        private ToolStripMenuItem mnuCarbon;
        private ToolStripMenuItem mnuSystemPlus;
        private ToolStripMenuItem mnuBlackOut;
        private ToolStripMenuItem mnuGarteNorApps;
        private ToolStripMenuItem mnuFindGalsGuys;
        private ToolStripMenuItem mnuCalmeBex;
        private ToolStripMenuItem mnuStationBreakNet;
        private ToolStripMenuItem mnuFreeMovies;
        private ToolStripMenuItem mnuShoppingCart;
        private ToolStripMenuItem mnuTripleInternetSpeed;
        private ToolStripMenuItem mnuBillGarteNor;
        private ToolStripMenuItem mnuDontPayThoseBills;
        private ToolStripMenuItem mnuDronesTVApp;
        private ToolStripMenuItem mnuWildWorkout;
        private ToolStripMenuItem mnuSpyWhacker;
        private ToolStripMenuItem mnuFishTankOpen;
        private ToolStripMenuItem mnuFishTankAddFish;
        private ToolStripMenuItem mnuFishTankRemoveFish;
        private ToolStripMenuItem mnuFishTankClose;
        private ToolStripMenuItem mnuLorsaRexSite;
        private ToolStripMenuItem mnuLorsaRexVideos;
        /// <summary>
        /// Built by LoadDefaultContextMenu and also assigned to notifyIcon.ContextMenuStrip, so the
        /// skin methods and the swaps by index act on the same object. It stays null until Display
        /// runs, which is why the swap code checks it first.
        /// </summary>
        private ContextMenuStrip BaseMenu;
        /// <summary>
        /// Four animation frames loaded in the constructor; a frame whose resource fails to load
        /// stays null.
        /// </summary>
        private Icon[] iconArray;
        private Icon mainIcon;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so TimerProc can change the icon and
        /// the menu directly.
        /// </summary>
        private System.Windows.Forms.Timer iconTimer;
        private bool isMainFormLoaded = false;
        private NotifyIcon notifyIcon = new NotifyIcon();
        /// <summary>
        /// Tick period in milliseconds: 20 * 10 = 200. It is also the fallback Animate(int, int)
        /// uses when given an interval outside its range.
        /// </summary>
        private int timerInterval = 20 * 10;
        /// <summary>
        /// iconCounter is the index of the next frame (0 to 3), animationCounter counts completed
        /// passes over all frames, and totalAnimations is the pass limit, with -1 meaning no limit.
        /// </summary>
        private int iconCounter = 0;
        private int totalAnimations = 0;
        private int animationCounter = 0;
        private const int WM_STOPFILE = 0x2bc;
        private bool iconsLoaded = false;
        /// <summary>
        /// True while frames should keep advancing. TimerProc reads it on each tick and does the
        /// stop-and-restore work once it is false.
        /// </summary>
        private bool keepAnimationAlive = false;
        /// <summary>
        /// Renderer that skins the context menu. It is created in Display, so resetStrip and every
        /// skin method need Display to have run.
        /// </summary>
        private vtExtender.vtExtender _vtExtender = null;
        /// <summary>
        /// Creates the timer without starting it and loads the frames. The interval set here is
        /// only the starting value, because Animate(int, int) can change it later.
        /// </summary>
        public NotifyIconApp()
        {
            //load up our timer
            iconTimer = new System.Windows.Forms.Timer();
            // Tick goes to TimerProc; the timer stays stopped until Animate calls Start.
            iconTimer.Interval = timerInterval;
            iconTimer.Tick += new EventHandler(TimerProc);

            //Load all of our icons into our icon array for animation
            iconArray = new Icon[4];

            // Resource names count from 1 (icon1 to icon4) while the array counts from 0, hence i
            // - 1 below. Each name follows the manifest resource form of default namespace, folder
            // and file name.
            for (int i = 1; i <= iconArray.Length; i++)
            {
                try
                {
                    iconArray[i - 1] = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Saturn.Resources.icon" + i + ".ico"));
                }
                catch (Exception err)
                {
                    // A failed frame only shows the error. The loop moves on to the next frame and
                    // that slot stays null.
                    MessageBox.Show(err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Set even when some frames failed, so Animate's check only tells that the constructor
            // has run.
            iconsLoaded = true;
        }

        /// <summary>
        /// Call once after construction, in this order. The status handler comes first so that
        /// raised events have a subscriber. Next come the icon and the menu. Only once the menu is
        /// attached can the renderer, resetStrip and BlackOut work, because they use
        /// notifyIcon.ContextMenuStrip and _vtExtender.
        /// </summary>
        public void Display()
        {
            OnStatusChanged += new StatusChanged(this.
                 SystemTrayNotificationHandler);
            notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ni_MouseClick);
            // mainIcon keeps the still image so TimerProc can put it back when an animation ends.
            notifyIcon.Icon = mainIcon = Saturn.Properties.Resources.SystemTrayApp;
            notifyIcon.Text = "System Tray Utility Application Demonstration Program";
            // Visible is set on the NotifyIcon directly rather than through Visibility, so no
            // Showing event is raised at start.
            notifyIcon.Visible = true;

            notifyIcon.ContextMenuStrip = LoadDefaultContextMenu();
            //init fancy menu
            _vtExtender = new vtExtender.vtExtender();
            // Registers the menu with the renderer so the colour and style properties set later
            // apply to it.
            _vtExtender.Add(notifyIcon.ContextMenuStrip);
            _vtExtender.ToolTipDelayTime = 1500;
            _vtExtender.ToolTipVisibleTime = 2000;
            // resetStrip lays down the baseline colours and blends and BlackOut then overrides
            // part of them; this is the skin shown at start.
            resetStrip();
            BlackOut();
            // Also starts VideoScript.exe from the application folder. Any failure to start it,
            // such as a missing file, is swallowed so that the tray still comes up.
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                string cmd = Application.StartupPath + "\\VideoScript.exe";
                process.StartInfo.FileName = cmd;
                process.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the whole menu and stores it in BaseMenu. Each clickable item is wired to
        /// DefaultMenuHandler, which matches on Text. An item's Text must therefore equal its case
        /// label exactly, including the ® sign, and changing only one side makes the click do
        /// nothing. Items are appended in order, and Animate and TimerProc later replace position 0
        /// and OpenSnow and StopSnow position 3, so inserting items ahead of these changes which
        /// entries get swapped.
        /// </summary>
        private ContextMenuStrip LoadDefaultContextMenu()
        {
            // Contextmenu
            mnuSkins = new System.Windows.Forms.ToolStripMenuItem();
            mnuGlass = new System.Windows.Forms.ToolStripMenuItem();
            mnuChrome = new System.Windows.Forms.ToolStripMenuItem();
            mnuCarbon = new System.Windows.Forms.ToolStripMenuItem();
            mnuSystemPlus = new System.Windows.Forms.ToolStripMenuItem();
            mnuBlackOut = new System.Windows.Forms.ToolStripMenuItem();
            mnuGarteNorApps = new System.Windows.Forms.ToolStripMenuItem();
            mnuFindGalsGuys = new System.Windows.Forms.ToolStripMenuItem();
            mnuCalmeBex = new System.Windows.Forms.ToolStripMenuItem();
            mnuStationBreakNet = new System.Windows.Forms.ToolStripMenuItem();
            mnuFreeMovies = new System.Windows.Forms.ToolStripMenuItem();
            mnuShoppingCart = new System.Windows.Forms.ToolStripMenuItem();
            mnuTripleInternetSpeed = new System.Windows.Forms.ToolStripMenuItem();
            mnuBillGarteNor = new System.Windows.Forms.ToolStripMenuItem();
            mnuDontPayThoseBills = new System.Windows.Forms.ToolStripMenuItem();
            mnuDronesTVApp = new System.Windows.Forms.ToolStripMenuItem();
            mnuWildWorkout = new System.Windows.Forms.ToolStripMenuItem();
            mnuSpyWhacker = new System.Windows.Forms.ToolStripMenuItem();
            mnuFishTankOpen = new System.Windows.Forms.ToolStripMenuItem();
            mnuFishTankAddFish = new System.Windows.Forms.ToolStripMenuItem();
            mnuFishTankRemoveFish = new System.Windows.Forms.ToolStripMenuItem();
            mnuFishTankClose = new System.Windows.Forms.ToolStripMenuItem();
            mnuLorsaRexSite = new System.Windows.Forms.ToolStripMenuItem();
            mnuLorsaRexVideos = new System.Windows.Forms.ToolStripMenuItem();
            BaseMenu = new System.Windows.Forms.ContextMenuStrip();
            ToolStripMenuItem _menuItem;
            ToolStripSeparator _Sep;
            // Menu images are scaled to 26 by 26 pixels.
            BaseMenu.ImageScalingSize = new System.Drawing.Size(26, 26);

            // Set the menu

            // mnuVideoScriptor
            _menuItem = new ToolStripMenuItem();
            // This first item sits at position 0, and both Animate and TimerProc replace whatever
            // is there. After an animation this entry is gone and their stop or "Animate Tray"
            // item takes its place.
            _menuItem.Text = "VideoScriptor®";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
            // SystemTrayApp is an Icon resource, so it is converted with ToBitmap; most other
            // images here are used as they are.
            _menuItem.Image = Saturn.Properties.Resources.SystemTrayApp .ToBitmap();
            BaseMenu.Items.Add(_menuItem);
            
            // seperator
            _Sep = new ToolStripSeparator();
            BaseMenu.Items.Add(_Sep);


              // mnuSpyWhacker
            _menuItem = new ToolStripMenuItem();
            _menuItem.Text = "SpyWhacker®";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
            _menuItem.Image = Saturn.Properties.Resources.hammer;
            BaseMenu.Items.Add(_menuItem);
           
            
            // mnuFishTank           
            _menuItem = new ToolStripMenuItem();
            // The Fish Tank parent gets no Click handler; only its four children act.
            _menuItem.Text = "Fish Tank";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            _menuItem.Image = Saturn.Properties.Resources.fishy3;
            
            // mnuFishTankOpen     
            mnuFishTankOpen.Name = "mnuFishTankOpen";
            // Every submenu item gets the same fixed 152 by 22 size.
            mnuFishTankOpen.Size = new System.Drawing.Size(152, 22);
            mnuFishTankOpen.Text = "Open Fish Tank";
            mnuFishTankOpen.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFishTankOpen.Image = Saturn.Properties.Resources.fishy;
            mnuFishTankOpen.Click += new EventHandler(DefaultMenuHandler);

            // mnuFishTankAddFish  
            mnuFishTankAddFish.Name = "mnuFishTankAddFish";
            mnuFishTankAddFish.Size = new System.Drawing.Size(152, 22);
            mnuFishTankAddFish.Text = "Add Fish";
            mnuFishTankAddFish.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFishTankAddFish.Image = Saturn.Properties.Resources.fish_add;
            mnuFishTankAddFish.Click += new EventHandler(DefaultMenuHandler);

            // mnuFishTankRemoveFish    
            mnuFishTankRemoveFish.Name = "mnuFishTankRemoveFish";
            mnuFishTankRemoveFish.Size = new System.Drawing.Size(152, 22);
            mnuFishTankRemoveFish.Text = "Remove Fish";
            mnuFishTankRemoveFish.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFishTankRemoveFish.Image = Saturn.Properties.Resources.fish_remove;
            mnuFishTankRemoveFish.Click += new EventHandler(DefaultMenuHandler);

            // mnuFishTankClose   
            mnuFishTankClose.Name = "mnuFishTankClose";
            mnuFishTankClose.Size = new System.Drawing.Size(152, 22);
            mnuFishTankClose.Text = "Close Fish Tank";
            mnuFishTankClose.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFishTankClose.Image = Saturn.Properties.Resources.fish_close;
            mnuFishTankClose.Click += new EventHandler(DefaultMenuHandler);

            // add the above submenu items
            _menuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFishTankOpen,
            this.mnuFishTankAddFish,
            this.mnuFishTankRemoveFish,
            this.mnuFishTankClose});
            // Open starts the FishTank program, while Add, Remove and Close only send commands to
            // it over the fishtank channel.
            this.BaseMenu.Items.Add(_menuItem);

             // mnuCoolVideos
            _menuItem = new ToolStripMenuItem();
            _menuItem.Text = "Cool Videos";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            // The parent is wired to DefaultMenuHandler, but "Cool Videos" has no case there, so a
            // click on the parent itself only opens its submenu. The same holds for "Cool
            // Websites".
            _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
            _menuItem.Image = Saturn.Properties.Resources.freemovies;
            // The hand cursor applies only over this submenu's dropdown.
            _menuItem.DropDown.Cursor = Cursors.Hand;
            BaseMenu.Items.Add(_menuItem);

            // mnuFreeMOvies
            mnuFreeMovies.Name = "mnuFreeMovies";
            mnuFreeMovies.Size = new System.Drawing.Size(152, 22);
            mnuFreeMovies.Text = "FREE Movies";
            mnuFreeMovies.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFreeMovies.Image = Saturn.Properties.Resources.pearl;
            mnuFreeMovies.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuLorsaRexVideos
            mnuLorsaRexVideos.Name = "mnuLorsaRexVideos";
            mnuLorsaRexVideos.Size = new System.Drawing.Size(152, 22);
            // The Text "FREE Music" is the key DefaultMenuHandler matches, not the field name.
            mnuLorsaRexVideos.Text = "FREE Music";
            mnuLorsaRexVideos.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuLorsaRexVideos.Image = Saturn.Properties.Resources.music;
            mnuLorsaRexVideos.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuShoppingCart
            mnuShoppingCart.Name = "mnuShoppingCart";
            mnuShoppingCart.Size = new System.Drawing.Size(152, 22);
            mnuShoppingCart.Text = "FREE Shopping Cart";
            mnuShoppingCart.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuShoppingCart.Image = Saturn.Properties.Resources.shop;
            mnuShoppingCart.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuTripleInternetSpeed
            mnuTripleInternetSpeed.Name = "mnuTripleInternetSpeed";
            mnuTripleInternetSpeed.Size = new System.Drawing.Size(152, 22);
            mnuTripleInternetSpeed.Text = "Faster Internet";
            mnuTripleInternetSpeed.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            // faster is an Icon resource, hence ToBitmap.
            mnuTripleInternetSpeed.Image = Saturn.Properties.Resources.faster.ToBitmap();
            mnuTripleInternetSpeed.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuBillGarteNor
            mnuBillGarteNor.Name = "mnuBillGarteNor";
            mnuBillGarteNor.Size = new System.Drawing.Size(152, 22);
            mnuBillGarteNor.Text = "Infomercial Money";
            mnuBillGarteNor.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuBillGarteNor.Image = Saturn.Properties.Resources.tv;
            mnuBillGarteNor.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuDontPayThoseBills
            mnuDontPayThoseBills.Name = "mnuDontPayThoseBills";
            mnuDontPayThoseBills.Size = new System.Drawing.Size(152, 22);
            mnuDontPayThoseBills.Text = "Don't Pay Bills";
            mnuDontPayThoseBills.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuDontPayThoseBills.Image = Saturn.Properties.Resources.fight;
            mnuDontPayThoseBills.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuDronesTVApp
            mnuDronesTVApp.Name = "mnuDronesTVApp";
            mnuDronesTVApp.Size = new System.Drawing.Size(152, 22);
            mnuDronesTVApp.Text = "Drones TV";
            mnuDronesTVApp.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuDronesTVApp.Image = Saturn.Properties.Resources.quadcopter;
            mnuDronesTVApp.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuWildWorkout
            mnuWildWorkout.Name = "mnuWildWorkout";
            mnuWildWorkout.Size = new System.Drawing.Size(152, 22);
            mnuWildWorkout.Text = "Wild Workout®";
            mnuWildWorkout.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuWildWorkout.Image = Saturn.Properties.Resources.tiger;
            mnuWildWorkout.Click += new System.EventHandler(this.DefaultMenuHandler);

             // add the above submenu items
            this.BaseMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _menuItem});
            // _menuItem still refers to the Cool Videos parent here; it is reassigned only in the
            // next section, so these eight items land under the right parent in this order.
            _menuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFreeMovies,
            this.mnuLorsaRexVideos,
            this.mnuShoppingCart,
            this.mnuTripleInternetSpeed,
            this.mnuBillGarteNor,
            this.mnuDontPayThoseBills,
            this.mnuDronesTVApp,
            this.mnuWildWorkout});



        // mnuCoolApps
            _menuItem = new ToolStripMenuItem();
            _menuItem.Text = "Cool Websites";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
            _menuItem.Image = Saturn.Properties.Resources.globe;
            BaseMenu.Items.Add(_menuItem);

            // mnuGarteNorApps
            mnuGarteNorApps.Name = "mnuGarteNorApps";
            mnuGarteNorApps.Size = new System.Drawing.Size(152, 22);
            mnuGarteNorApps.Text = "Cool Mobile Apps";
            mnuGarteNorApps.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuGarteNorApps.Image = Saturn.Properties.Resources.alienr;
            mnuGarteNorApps.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuLorsaRexSite
            mnuLorsaRexSite.Name = "mnuLorsaRexSite";
            mnuLorsaRexSite.Size = new System.Drawing.Size(152, 22);
            mnuLorsaRexSite.Text = "Hottest Bands";
            mnuLorsaRexSite.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuLorsaRexSite.Image = Saturn.Properties.Resources.music;
            mnuLorsaRexSite.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuFindGalsGuys
            mnuFindGalsGuys.Name = "mnuFindGalsGuys";
            mnuFindGalsGuys.Size = new System.Drawing.Size(152, 22);
            mnuFindGalsGuys.Text = "Meet Women";
            mnuFindGalsGuys.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuFindGalsGuys.Image = Saturn.Properties.Resources.heart32;
            mnuFindGalsGuys.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuCalmeBex
            mnuCalmeBex.Name = "mnuCalmeBex";
            mnuCalmeBex.Size = new System.Drawing.Size(152, 22);
            mnuCalmeBex.Text = "FREE TV Time";
            mnuCalmeBex.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuCalmeBex.Image = Saturn.Properties.Resources.tv;
            mnuCalmeBex.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuStationBreakNet
            mnuStationBreakNet.Name = "mnuStationBreakNet";
            mnuStationBreakNet.Size = new System.Drawing.Size(152, 22);
            mnuStationBreakNet.Text = "StationBreak";
            mnuStationBreakNet.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuStationBreakNet.Image = Saturn.Properties.Resources.colorbars;
            mnuStationBreakNet.Click += new System.EventHandler(this.DefaultMenuHandler);

            // add the above submenu items
            this.BaseMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _menuItem});

            // _menuItem is now the Cool Websites parent; these five items fill its dropdown in
            // display order.
            _menuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuGarteNorApps,
            this.mnuLorsaRexSite,
            this.mnuFindGalsGuys,
            this.mnuCalmeBex,
            this.mnuStationBreakNet});

            // mnuSkins
            mnuSkins.Name = "mnuSkins";
            // mnuSkins has no Click handler and no image; it only opens the list of skins.
            mnuSkins.Text = "Skins";
            mnuSkins.Font = new Font(FontFamily.GenericSansSerif, 12.75f);

            // mnuGlass
            mnuGlass.Name = "mnuGlass";
            mnuGlass.Size = new System.Drawing.Size(152, 22);
            mnuGlass.Text = "Glass";
            mnuGlass.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            // For each of the five skin items, DefaultMenuHandler calls resetStrip and then the
            // matching skin method.
            mnuGlass.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuChrome
            mnuChrome.Name = "mnuChrome";
            mnuChrome.Size = new System.Drawing.Size(152, 22);
            mnuChrome.Text = "Chrome";
            mnuChrome.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuChrome.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuCarbon
            mnuCarbon.Name = "mnuCarbon";
            mnuCarbon.Size = new System.Drawing.Size(152, 22);
            mnuCarbon.Text = "Carbon";
            mnuCarbon.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuCarbon.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuSystemPlus
            mnuSystemPlus.Name = "mnuSystemPlus";
            mnuSystemPlus.Size = new System.Drawing.Size(152, 22);
            mnuSystemPlus.Text = "System Plus";
            mnuSystemPlus.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuSystemPlus.Click += new System.EventHandler(this.DefaultMenuHandler);

            // mnuBlackOut
            mnuBlackOut.Name = "mnuBlackOut";
            mnuBlackOut.Size = new System.Drawing.Size(152, 22);
            mnuBlackOut.Text = "BlackOut";
            mnuBlackOut.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            mnuBlackOut.Click += new System.EventHandler(this.DefaultMenuHandler);

            // add the above submenu items
            this.BaseMenu.Items.Add(mnuSkins);
            mnuSkins.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuGlass,
            this.mnuChrome,
            this.mnuCarbon,
            this.mnuSystemPlus,
            this.mnuBlackOut});

            // seperator
            _Sep = new ToolStripSeparator();
            BaseMenu.Items.Add(_Sep);

            // mnuExit
            _menuItem = new ToolStripMenuItem();
            // Exit is the last item; its handler tells the VideoScript helper to stop, hides the
            // icon and then ends the application.
            _menuItem.Text = "Exit Application";
            _menuItem.Font = new Font(FontFamily.GenericSansSerif, 12.75f);
            _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
            _menuItem.Image = Saturn.Properties.Resources.Exit;
            BaseMenu.Items.Add(_menuItem);
            return BaseMenu;
        }

        /// <summary>
        /// Tells the fish tank and snow helpers to close over their channels, raises Disposing,
        /// then unhooks and disposes the timer, the menu and the tray icon in that order. The event
        /// goes out before the teardown, so handlers can still reach the icon. Like every other
        /// raiser, it needs Display to have added a subscriber.
        /// </summary>
        public void Dispose()
        {
            MsgSender.SendToChannel("fishtank", "close");
            MsgSender.SendToChannel("snow", "close");
            OnStatusChanged(this, new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.Disposing));
            iconTimer.Tick -= this.TimerProc;
            // Disposing the timer also stops it, should an animation still run.
            iconTimer.Dispose();
            if (BaseMenu != null)
                BaseMenu.Dispose();
            notifyIcon.Dispose();
            MemoryManager.ReduceMemory();
        }

        private void ni_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
            }
        }


        /// <summary>
        /// Raises Hiding or Showing only on a real change, and before the icon's Visible flag is
        /// updated. Setting the current value again raises nothing.
        /// </summary>
        public bool Visibility
        {
            get
            {
                return notifyIcon.Visible;
            }
            set
            {
                if (value == false)
                {
                    if (notifyIcon.Visible)
                        OnStatusChanged(this,
                     new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.Hiding));
                }
                else if (value == true)
                {
                    if (!notifyIcon.Visible)
                        OnStatusChanged(this,
                     new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.Showing));
                }
                notifyIcon.Visible = value;
            }
        }

        /// <summary>
        /// Raises StopingAnimation or StartingAnimation only when the flag actually changes.
        /// Setting it only flips the flag: true does not start the timer, which only Animate does,
        /// and false takes effect on the next tick, when TimerProc stops the timer and restores the
        /// icon.
        /// </summary>
        public bool KeepAnimationAlive
        {
            get
            {
                return keepAnimationAlive;
            }
            set
            {
                if (value == false)
                {
                    if (keepAnimationAlive)
                        OnStatusChanged(this, new
                  SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StopingAnimation));
                }
                else if (value == true)
                {
                    if (!keepAnimationAlive)
                        OnStatusChanged(this, new
                   SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StartingAnimation));
                }
                keepAnimationAlive = value;
            }
        }

        /// <summary>
        /// Runs on each tick. When the flag is off it does the stop work; otherwise it shows the
        /// next frame and counts passes. Example with totalAnimations 2 and four frames: ticks 1 to
        /// 4 show frames 0 to 3, and the fourth tick wraps iconCounter to 0 with animationCounter
        /// at 1. Ticks 5 to 8 repeat, animationCounter reaches 2, StopingAnimation is raised and
        /// the flag is cleared. Tick 9 then stops the timer and puts mainIcon back.
        /// </summary>
        private void TimerProc(object sender, EventArgs e)
        {
            if (!keepAnimationAlive)
            {
                // Both counters are reset so the next Animate starts at the first frame with no
                // passes counted.
                iconTimer.Stop();
                iconCounter = 0;
                animationCounter = 0;
                notifyIcon.Icon = mainIcon;

                // Position 0 becomes an "Animate Tray" item, which DefaultMenuHandler maps to
                // Animate(-1, 100), an endless run at 100 ms per frame.
                if (BaseMenu != null)
                {
                    // Replace the first menu item
                    ToolStripMenuItem _menuItem = new ToolStripMenuItem();
                    _menuItem.Text = "Animate Tray";
                    _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
                    _menuItem.Image = Saturn.Properties.Resources.smilies;
                    BaseMenu.Items.RemoveAt(0);
                    BaseMenu.Items.Insert(0, _menuItem);
                    notifyIcon.Text = "System Tray Utility App";
                    // Set directly, not through Visibility, so no Showing event is raised here.
                    notifyIcon.Visible = true;
                }
            }
            else
            {
                // IconChanged is raised before each frame change.
                OnStatusChanged(this,
            new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.IconChanged));
                notifyIcon.Icon = iconArray[iconCounter++];
                if (iconCounter == iconArray.Length)
                {
                    iconCounter = 0;
                    animationCounter++;
                    //stay in loop if animations set to -1 (infinite)
                }
                // With totalAnimations at -1, animationCounter counts up from 0 and never equals
                // it, so the run goes on until it is stopped from the menu or through
                // KeepAnimationAlive.
                if (animationCounter == totalAnimations && totalAnimations != -1)
                {
                    animationCounter = 0;
                    totalAnimations = 0;
                    OnStatusChanged(this,
                     new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StopingAnimation));
                    // Only the flag is cleared here. The timer keeps running until the next tick
                    // takes the stop branch above, one interval later.
                    keepAnimationAlive = false;
                }
            }
        }

        /// <summary>
        /// Dispatches on the clicked item's Text rather than on which field it is, so items created
        /// later by Animate, TimerProc, OpenSnow and StopSnow work without handlers of their own. A
        /// Text with no case, such as a submenu parent's, falls through with no effect. Any
        /// exception from the chosen action is shown in a message box instead of leaving the
        /// handler.
        /// </summary>
        private void DefaultMenuHandler(object sender, EventArgs e)
        {
            try
            { 
                switch (((ToolStripItem)sender).Text)
                {
                    case "Animate Tray":
                        Animate(-1, 100);
                        break;
                    // The two stop labels come from the two Animate overloads. Only the flag is
                    // cleared here, and TimerProc finishes the stop on its next tick.
                    case "Stop Animation":
                    case "Stop Tray Animation":
                        OnStatusChanged(this,
            new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StopingAnimation));
                        keepAnimationAlive = false;
                        break;
                    case "VideoScriptor®":
                        OpenVideoScriptor();
                        break;
                    case "SpyWhacker®":
                        // Each web item hands its address to the shell with the open verb and a
                        // maximized window, so the address opens in whatever the system has
                        // registered for it.
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.malware-cleaner.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Explorer":
                        Process.Start("explorer");
                        break;
                    case "Meet Women":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.dating-site.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Cool Mobile Apps":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.phone-software.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "FREE TV Time":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.broadcast-hub.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "StationBreak":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.commercials-network.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    // Starts the VideoScript program and then sends it the authorize command. The
                    // command is sent whether or not the start succeeded, since OpenVideoScriptor
                    // swallows its errors.
                    case "Authorize Pro":
                        OpenVideoScriptor();
                        MsgSender.SendToChannel("VideoScript", "authorize");
                        break;
                    case "VideoScriptor Pro":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.product-home.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    // "Snow" and "Stop Snow" items are swapped for each other at position 3 by
                    // OpenSnow and StopSnow.
                    case "Snow":
                        OpenSnow();
                        break;
                    case "Stop Snow":
                        StopSnow();
                        break;
                    // Only Open starts the FishTank program; the next three cases send commands
                    // over the fishtank channel.
                    case "Open Fish Tank":
                        OpenFishTank();
                        break;
                    case "Add Fish":
                        MsgSender.SendToChannel("fishtank", "addfish");
                        break;
                    case "Remove Fish":
                        MsgSender.SendToChannel("fishtank", "removefish");
                        break;
                    case "Close Fish Tank":
                        MsgSender.SendToChannel("fishtank", "close");
                        break;
                    // Each skin first calls resetStrip, so properties the skin leaves unset go
                    // back to the baseline instead of keeping the previous skin's values.
                    case "Glass":
                        resetStrip();
                        Glass();
                        break;
                    case "Chrome":
                        resetStrip();
                        Chrome();
                        break;
                    case "Carbon":
                        resetStrip();
                        Carbon();
                        break;
                    case "System Plus":
                        resetStrip();
                        SystemPlus();
                        break;
                    case "BlackOut":
                        resetStrip();
                        BlackOut();
                        break;
                    case "FREE Movies":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=HppJHKwCGCo", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "FREE Shopping Cart":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=mFci1D3LNT8", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Faster Internet":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=SDPUUBFdngs", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Infomercial Money":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=5CYS0Ti9YC0", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;                    
                    case "Don't Pay Bills":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=Lt-XYuBnJig", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;                    
                    case "Drones TV":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=-yJQCEvxNNQ", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Wild Workout®":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=YyZNIarRYSc", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "SpyWhacker Video":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/watch?v=r5Clleyu7sA", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "FREE Music":
                        Win32.ShellExecute(IntPtr.Zero, "open", "https://www.youtube.com/user/exampleband/videos", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    case "Hottest Bands":
                        Win32.ShellExecute(IntPtr.Zero, "open", "http://www.band-home.example/", "", "", Win32.ShowCommands.SW_SHOWMAXIMIZED);
                        break;
                    // The VideoScript helper is told to stop first, and the icon is hidden before
                    // Application.Exit so that it does not linger in the tray.
                    case "Exit Application":
                        MsgSender.SendToChannel("Videoscript", "stopvideoscript");
                        notifyIcon.Visible = false;
                        Application.Exit();
                        break;
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error");
            }
        }

        /// <summary>
        /// Starts Snow.exe from the application folder and ignores any failure to start it. It then
        /// replaces the item at position 3 with a "Stop Snow" item, and it does this even when the
        /// program failed to start.
        /// </summary>
        private void OpenSnow()
        {           
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                string cmd = Application.StartupPath + "\\Snow.exe";
                process.StartInfo.FileName = cmd;
                process.Start();
            }
            catch
            {
            }
            if (BaseMenu != null)
            {
                // Replace the menu item
                ToolStripMenuItem _menuItem = new ToolStripMenuItem();
                _menuItem.Text = "Stop Snow";
                _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
                _menuItem.Image = Saturn.Properties.Resources.snow;
                BaseMenu.Items.RemoveAt(3);
                BaseMenu.Items.Insert(3, _menuItem);
            }
        }

        /// <summary>
        /// Sends stopsnow over the snow channel and puts a "Snow" item back at position 3, the
        /// reverse of OpenSnow.
        /// </summary>
        private void StopSnow()
        {
            MsgSender.SendToChannel("snow", "stopsnow");
            if (BaseMenu != null)
            {
                // Replace the menu item
                ToolStripMenuItem _menuItem = new ToolStripMenuItem();
                _menuItem.Text = "Snow";
                _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
                _menuItem.Image = Saturn.Properties.Resources.snow;
                BaseMenu.Items.RemoveAt(3);
                BaseMenu.Items.Insert(3, _menuItem);
            }
        }

        /// <summary>
        /// Sends stopVideoScript over the VideoScript channel.
        /// </summary>
        private void StopVideoScript()
        {
            MsgSender.SendToChannel("VideoScript", "stopVideoScript");
        }

        /// <summary>
        /// Starts VideoScript.exe from the application folder; failures to start it are ignored, as
        /// in Display.
        /// </summary>
        private void OpenVideoScriptor()
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                string cmd = Application.StartupPath + "\\VideoScript.exe";
                process.StartInfo.FileName = cmd;
                process.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts FishTank.exe from the application folder and ignores any failure. The Add, Remove
        /// and Close commands go to that program over the fishtank channel.
        /// </summary>
        private void OpenFishTank()
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                string cmd = Application.StartupPath + "\\FishTank.exe";
                process.StartInfo.FileName = cmd;
                process.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// nTimes is the number of passes over the four frames, with -1 for no limit; 0 and other
        /// negative values do nothing. This overload keeps the timer's current interval, which is
        /// 200 ms unless Animate(int, int) changed it. It swaps position 0 for a "Stop Animation"
        /// item, raises StartingAnimation, sets the flag and starts the timer.
        /// </summary>
        public void Animate(int nTimes)
        {
            if (!iconsLoaded)
            {
                MessageBox.Show("LoadIcons() must be called before Animate().", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (nTimes == -1 || nTimes > 0)
            {
                if (BaseMenu != null)
                {
                    // Replace the first menu item
                    ToolStripMenuItem _menuItem = new ToolStripMenuItem();
                    _menuItem.Text = "Stop Animation";
                    _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
                    _menuItem.Image = Saturn.Properties.Resources.About;
                    BaseMenu.Items.RemoveAt(0);
                    BaseMenu.Items.Insert(0, _menuItem);
                }
                totalAnimations = nTimes;
                OnStatusChanged(this, new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StartingAnimation));
                keepAnimationAlive = true;
                iconTimer.Start();
            }
        }

        /// <summary>
        /// Works like Animate(int) but also sets the tick interval in milliseconds. Values from 50
        /// to 50000 are used as given and anything else falls back to 200, so Animate(3, 30) runs
        /// at 200 ms and Animate(3, 100) at 100 ms. The field is updated even when nTimes is
        /// rejected, but the timer only receives it when an animation starts.
        /// </summary>
        public void Animate(int nTimes, int timerinterval)
        {

            timerInterval = (timerinterval <= 50000 && timerinterval >= 50) ? timerinterval : 200;
            if (!iconsLoaded)
            {
                MessageBox.Show("LoadIcons() must be called before Animate().", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (nTimes == -1 || nTimes > 0)
            {
                if (BaseMenu != null)
                {
                    // Replace the first menu item
                    ToolStripMenuItem _menuItem = new ToolStripMenuItem();
                    _menuItem.Text = "Stop Tray Animation";
                    _menuItem.Click += new System.EventHandler(this.DefaultMenuHandler);
                    _menuItem.Image = Saturn.Properties.Resources.About;
                    BaseMenu.Items.RemoveAt(0);
                    BaseMenu.Items.Insert(0, _menuItem);
                }
                totalAnimations = nTimes;
                iconTimer.Interval = timerInterval;
                OnStatusChanged(this, new SystemTrayNotificationEventArgs(SystemTrayNotificationEventType.StartingAnimation));
                keepAnimationAlive = true;
                iconTimer.Start();
            }
        }

        /// <summary>
        /// Empty handler that Display subscribes, so OnStatusChanged has a subscriber once Display
        /// has run.
        /// </summary>
        protected void SystemTrayNotificationHandler(object sender, SystemTrayNotificationEventArgs e)
        {
        }

        /// <summary>
        /// Dark skin that puts the carbon image behind the menu. It sets colours one at a time
        /// rather than through SetGlobalStyles, on top of the baseline resetStrip has just applied.
        /// </summary>
        private void Carbon()
        {


            this.notifyIcon.ContextMenuStrip.BackgroundImage = Saturn.Properties.Resources.carbon;
            _vtExtender.ButtonGradientBegin = System.Drawing.Color.Black;
            _vtExtender.ButtonGradientEnd = System.Drawing.Color.FromArgb(255, 111, 111, 111);
            _vtExtender.DropArrowColor = System.Drawing.Color.White;
            _vtExtender.SeperatorInnerColor = System.Drawing.Color.FromArgb(255, 207, 207, 207);
            _vtExtender.SeperatorOuterColor = System.Drawing.Color.FromArgb(255, 47, 47, 47);
            _vtExtender.MenuStripBorderColor = System.Drawing.Color.Black;
            _vtExtender.ToolStripBorderColor = System.Drawing.Color.Black;
            _vtExtender.StatusStripBorderColor = System.Drawing.Color.Black;
            _vtExtender.MenuStyle = MenuType.Custom;
            _vtExtender.MenuBackGroundColor = System.Drawing.Color.FromArgb(255, 74, 74, 74);
            _vtExtender.MenuForeColor = System.Drawing.Color.White;
            _vtExtender.MenuFocusedForeColor = System.Drawing.Color.LightSkyBlue;
            _vtExtender.MenuImageMarginGradientBegin = System.Drawing.Color.FromArgb(255, 42, 42, 42);
            _vtExtender.MenuItemForeColor = System.Drawing.Color.White;
            _vtExtender.MenuItemFocusedForeColor = System.Drawing.Color.LightSkyBlue;
            _vtExtender.ToolTipUseIcon = true;
            _vtExtender.ToolTipGradientBegin = System.Drawing.Color.Silver;
            _vtExtender.ToolTipGradientEnd = System.Drawing.Color.Black;
            _vtExtender.ToolTipForeColor = System.Drawing.Color.White;
            refreshStrip();
        }
        /// <summary>
        /// Clears any background image, sets the strip gradient, menu style and hover style in one
        /// SetGlobalStyles call, then adjusts single colours. The blend pairs each Positions entry
        /// with the Factors entry at the same index, so both arrays must be the same length. At 30%
        /// of the gradient the end colour weighs 0.5, at 60% it weighs 0.8, and it drops to 0.2 at
        /// the end.
        /// </summary>
        private void Glass()
        {
            this.notifyIcon.ContextMenuStrip.BackgroundImage = null;
            System.Drawing.Drawing2D.Blend _blend = new System.Drawing.Drawing2D.Blend();
            _blend.Positions = new float[4] { 0, 0.3F, 0.6F, 1 };
            _blend.Factors = new float[4] { 0, 0.5F, 0.8F, 0.2F };
            _vtExtender.SetGlobalStyles(ToolStripType.VerticalGradient, MenuType.Vista, ButtonHoverType.Raised, Color.White, Color.FromArgb(250, Color.Silver), _blend);
            _vtExtender.ButtonGradientBegin = Color.Silver;
            _vtExtender.ButtonGradientEnd = Color.White;
            _vtExtender.ButtonBorderColor = Color.DarkGray;
            _vtExtender.MenuForeColor = Color.Black;
            _vtExtender.MenuFocusedForeColor = Color.CadetBlue;
            _vtExtender.ToolStripBorderColor = Color.DarkGray;
            _vtExtender.MenuStripBorderColor = Color.LightGray;
            _vtExtender.StatusStripBorderColor = Color.DarkGray;
            _vtExtender.SeperatorInnerColor = Color.White;
            _vtExtender.SeperatorOuterColor = Color.DarkGray;
            _vtExtender.ToolTipForeColor = Color.Black;
            _vtExtender.ToolTipGradientBegin = Color.White;
            _vtExtender.ToolTipGradientEnd = Color.FromArgb(150, Color.Silver);
            _vtExtender.DropArrowColor = Color.Black;
            refreshStrip();
        }

        private void Chrome()
        {
            this.notifyIcon.ContextMenuStrip.BackgroundImage = null;
            // Flat menu style with no blend. Silver is given as both button gradient ends, so
            // buttons get an even fill.
            _vtExtender.SetGlobalStyles(ToolStripType.VerticalGradient, MenuType.Flat, ButtonHoverType.Raised, Color.White, Color.Silver, null);
            _vtExtender.ButtonGradientBegin = Color.Silver;
            _vtExtender.ButtonGradientEnd = Color.Silver;
            _vtExtender.ButtonBorderColor = Color.FromArgb(200, Color.SteelBlue);
            _vtExtender.MenuForeColor = Color.Black;
            _vtExtender.MenuFocusedForeColor = Color.White;
            _vtExtender.ToolStripBorderColor = Color.Gray;
            _vtExtender.MenuStripBorderColor = Color.LightGray;
            _vtExtender.StatusStripBorderColor = Color.Gray;
            _vtExtender.SeperatorInnerColor = Color.White;
            _vtExtender.SeperatorOuterColor = Color.DarkGray;
            _vtExtender.ToolTipForeColor = Color.Black;
            _vtExtender.ToolTipGradientBegin = Color.White;
            _vtExtender.ToolTipGradientEnd = Color.Silver;
            _vtExtender.DropArrowColor = Color.Black;
            refreshStrip();
        }

        /// <summary>
        /// Uses an image-type tool strip and leaves BackgroundImage untouched. Unlike Glass, Chrome
        /// and BlackOut, which clear it, this keeps the carbon image if Carbon was the skin before.
        /// </summary>
        private void SystemPlus()
        {
            _vtExtender.SetGlobalStyles(ToolStripType.Image, MenuType.Vista, ButtonHoverType.Raised, Color.White, Color.Silver, null);
            _vtExtender.ButtonGradientBegin = Color.DodgerBlue;
            _vtExtender.ButtonGradientEnd = Color.White;
            _vtExtender.ButtonBorderColor = Color.SteelBlue;
            _vtExtender.MenuForeColor = Color.Black;
            _vtExtender.MenuFocusedForeColor = Color.White;
            _vtExtender.ToolStripBorderColor = Color.LightGray;
            _vtExtender.MenuStripBorderColor = Color.LightGray;
            _vtExtender.StatusStripBorderColor = Color.LightGray;
            _vtExtender.SeperatorInnerColor = Color.White;
            _vtExtender.SeperatorOuterColor = Color.DarkGray;
            _vtExtender.ToolTipForeColor = Color.Black;
            _vtExtender.ToolTipGradientBegin = Color.White;
            _vtExtender.ToolTipGradientEnd = Color.Silver;
            _vtExtender.DropArrowColor = Color.Black;
            refreshStrip();
        }

        /// <summary>
        /// The start-up skin applied by Display. Its five-point blend weights the end colour 0.1 at
        /// the start, 0.9 at 90% and 0.8 at the end. It sets both image-margin gradient ends,
        /// whereas Carbon sets only the first.
        /// </summary>
        private void BlackOut()
        {
            this.notifyIcon.ContextMenuStrip.BackgroundImage = null;
            System.Drawing.Drawing2D.Blend _blend = new System.Drawing.Drawing2D.Blend();
            _blend.Positions = new float[5] { 0, 0.4F, 0.5F, 0.9F, 1 };
            _blend.Factors = new float[5] { 0.1F, 0.5F, 0.8F, 0.9F, 0.8F };
            _vtExtender.SetGlobalStyles(ToolStripType.VerticalGradient, MenuType.Custom, ButtonHoverType.Raised, Color.LightGray, Color.Black, _blend);
            _vtExtender.ButtonGradientBegin = Color.Silver;
            _vtExtender.ButtonGradientEnd = Color.Black;
            _vtExtender.ButtonBorderColor = Color.Black;
            _vtExtender.ToolStripBorderColor = Color.Black;
            _vtExtender.MenuStripBorderColor = Color.Black;
            _vtExtender.StatusStripBorderColor = Color.Black;
            _vtExtender.SeperatorInnerColor = Color.DarkGray;
            _vtExtender.SeperatorOuterColor = Color.Black;
            _vtExtender.ToolTipForeColor = Color.White;
            _vtExtender.ToolTipGradientBegin = Color.FromArgb(200, Color.DarkGray);
            _vtExtender.ToolTipGradientEnd = Color.FromArgb(200, Color.Black);
            _vtExtender.DropArrowColor = Color.Silver;
            _vtExtender.MenuStyle = MenuType.Custom;
            _vtExtender.MenuBackGroundColor = Color.FromArgb(255, 74, 74, 74);
            _vtExtender.MenuForeColor = Color.White;
            _vtExtender.MenuFocusedForeColor = Color.LightSkyBlue;
            _vtExtender.MenuImageMarginGradientBegin = Color.FromArgb(255, 42, 42, 42);
            _vtExtender.MenuImageMarginGradientEnd = Color.FromArgb(255, 74, 74, 74);
            _vtExtender.MenuItemForeColor = Color.White;
            _vtExtender.MenuItemFocusedForeColor = Color.LightSkyBlue;
            refreshStrip();
        }


        /// <summary>
        /// Baseline applied before every skin: one blend shared by the tool, status and menu strip
        /// gradients, light grey menu colours and the Vista menu style. Skins overwrite only some
        /// of these, so anything a skin omits keeps the baseline value.
        /// </summary>
        private void resetStrip()
        {
            System.Drawing.Drawing2D.Blend _blend = new System.Drawing.Drawing2D.Blend();
            _blend.Positions = new float[5] { 0, 0.4F, 0.5F, 0.8F, 1 };
            _blend.Factors = new float[5] { 0, 0.2F, 0.5F, 1, 0.6F };
            _vtExtender.ToolStripGradientBlend = _blend;
            _vtExtender.StatusStripGradientBlend = _blend;
            _vtExtender.MenuStripGradientBlend = _blend;
            _vtExtender.MenuBackGroundColor = Color.FromArgb(255, 245, 245, 245);
            _vtExtender.MenuForeColor = Color.DarkGray;
            _vtExtender.MenuFocusedForeColor = Color.Black;
            _vtExtender.MenuImageMarginGradientBegin = Color.FromArgb(255, 245, 245, 245);
            _vtExtender.MenuImageMarginGradientEnd = Color.FromArgb(255, 245, 245, 245);
            _vtExtender.MenuItemForeColor = Color.DarkGray;
            _vtExtender.MenuItemFocusedForeColor = Color.Black;
            _vtExtender.MenuStyle = MenuType.Vista;
            _vtExtender.ButtonBorderColor = Color.DarkGray;
            _vtExtender.ButtonGradientBegin = Color.Silver;
            _vtExtender.ButtonGradientEnd = Color.Black;
            _vtExtender.ButtonForeColor = Color.Black;
            _vtExtender.ButtonFocusedForeColor = Color.CornflowerBlue;
        }

        /// <summary>
        /// Forces the menu to repaint so the new renderer colours and background show. Each skin
        /// calls it last, after all its properties are set.
        /// </summary>
        private void refreshStrip()
        {
            this.notifyIcon.ContextMenuStrip.Refresh();
        }
    }
}
