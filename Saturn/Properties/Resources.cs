/*
 * Each property opens a new manifest resource stream, named "Saturn.Resources." plus the file
 * name, and builds a new Icon or Bitmap from it, so nothing is cached and every read hands the
 * caller a fresh object. GetManifestResourceStream gives null for a name the assembly does not
 * embed, and the Icon or Bitmap constructor then throws, so a misspelt name fails only when its
 * property is first read.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Saturn.Properties
{
    /// <summary>
    /// The tray program's icons and menu images, embedded from the Resources folder and read from
    /// the manifest under "Saturn.Resources." plus the file name, as the animation frames are.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each read repeats the lookup and the decode, and two reads give two distinct objects, so
        /// comparing them by reference never finds them equal.
        /// </summary>
        internal static Icon SystemTrayApp { get { return LoadIcon("SystemTrayApp.ico"); } }
        internal static Icon faster { get { return LoadIcon("faster.ico"); } }
        internal static Bitmap About { get { return LoadBitmap("About.png"); } }
        internal static Bitmap alienr { get { return LoadBitmap("alienr.png"); } }
        internal static Bitmap carbon { get { return LoadBitmap("carbon.png"); } }
        internal static Bitmap colorbars { get { return LoadBitmap("colorbars.png"); } }
        internal static Bitmap Exit { get { return LoadBitmap("Exit.png"); } }
        internal static Bitmap fight { get { return LoadBitmap("fight.png"); } }
        internal static Bitmap fish_add { get { return LoadBitmap("fish_add.png"); } }
        internal static Bitmap fish_close { get { return LoadBitmap("fish_close.png"); } }
        internal static Bitmap fish_remove { get { return LoadBitmap("fish_remove.png"); } }
        internal static Bitmap fishy { get { return LoadBitmap("fishy.png"); } }
        internal static Bitmap fishy3 { get { return LoadBitmap("fishy3.png"); } }
        internal static Bitmap freemovies { get { return LoadBitmap("freemovies.png"); } }
        internal static Bitmap globe { get { return LoadBitmap("globe.png"); } }
        internal static Bitmap hammer { get { return LoadBitmap("hammer.png"); } }
        internal static Bitmap heart32 { get { return LoadBitmap("heart32.png"); } }
        internal static Bitmap music { get { return LoadBitmap("music.png"); } }
        internal static Bitmap pearl { get { return LoadBitmap("pearl.png"); } }
        internal static Bitmap quadcopter { get { return LoadBitmap("quadcopter.png"); } }
        internal static Bitmap shop { get { return LoadBitmap("shop.png"); } }
        internal static Bitmap smilies { get { return LoadBitmap("smilies.png"); } }
        internal static Bitmap snow { get { return LoadBitmap("snow.png"); } }
        internal static Bitmap tiger { get { return LoadBitmap("tiger.png"); } }
        internal static Bitmap tv { get { return LoadBitmap("tv.png"); } }

        /// <summary>
        /// The name is matched against the manifest exactly, case included, so a file name here
        /// must be spelt as the embedded file is.
        /// </summary>
        private static Stream Open(string fileName)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("Saturn.Resources." + fileName);
        }

        // The stream stays open: GDI+ reads a bitmap's data from it for as long as the bitmap lives.
        private static Bitmap LoadBitmap(string fileName)
        {
            return new Bitmap(Open(fileName));
        }

        private static Icon LoadIcon(string fileName)
        {
            return new Icon(Open(fileName));
        }
    }
}
