/*
 * Tests window parts by building them directly and calling their methods, with Raise reaching the
 * non-public handlers through reflection. The rename test uses a real storage from Start. The last
 * test instead swaps Config's private plugin container for an empty PluginLoader, so that no
 * storage is loaded.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AudioPlayer.GUI;
using AudioPlayer.GUI.List;
using AudioPlayer.GUI.Music;
using AudioPlayer.GUI.Theme;
using AudioPlayer.Plugin;
using Xunit;

namespace AudioPlayer.Tests
{
    /// <summary>
    /// The window's parts, driven through their own methods; these need DISPLAY.
    /// </summary>
    public class WindowTests : Fixture
    {
        /// <summary>
        /// GetMethod returns null when no such method exists, so a wrong name ends in a
        /// NullReferenceException, and an overloaded name throws AmbiguousMatchException.
        /// </summary>
        private static void Raise(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        [Fact]
        public void ScrollingDownPastTheEndHidesTheRowsAboveTheWindow()
        {
            ListCollection items = new ListCollection();
            for (int i = 0; i < 5; i++)
                items.Add(new ListItem(null));
            items.Height = 100;
            items.SetVisibility(true);

            // Five rows in a height of 100 scrolled down by 3 are expected to stop with First at
            // 1, so only the row before First is hidden.
            items.ScrollDown(3);

            Assert.Equal(1, items.First);
            Assert.False(items[0].Visible);
            Assert.True(items[1].Visible);
        }

        [Fact]
        public void TheScrollerPaintsItsArrows()
        {
            Scroller scroller = new Scroller();
            scroller.Size = new Size(20, 100);
            Bitmap bitmap = new Bitmap(20, 100);

            scroller.DrawToBitmap(bitmap, new Rectangle(0, 0, 20, 100));

            // The pixels sampled near the top and bottom edges of the 20 by 100 scroller are where
            // the arrows are expected.
            Assert.Equal(Color.LightBlue.ToArgb(), bitmap.GetPixel(10, 5).ToArgb());
            Assert.Equal(Color.LightBlue.ToArgb(), bitmap.GetPixel(10, 95).ToArgb());
        }

        [Fact]
        public void ARenameStartedTwiceIsStoredOnce()
        {
            Start();
            Config.Plugins.Storage.CreatePlaylist("New Playlist");
            MusicTree tree = new MusicTree();
            tree.LastClick = tree.Groups[1].Nodes[1];

            tree.Rename();
            // Starting a rename a second time must not add a second edit box, so Controls[0] is
            // the only box. Losing focus commits its text and removes it, which leaves no
            // controls.
            tree.Rename();
            Control box = tree.Controls[0];
            box.Text = "Road";
            Raise(box, "OnLostFocus", EventArgs.Empty);

            Assert.Equal("Road", tree.LastClick.Text);
            Assert.Equal(0, tree.Controls.Count);
        }

        [Fact]
        public void NewPlaylistWithNoStorageAddsNothing()
        {
            // The theme is created directly because Start is not called in this test.
            typeof(Config).GetField("_pluginContainer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PluginLoader());
            ThemeManager.CreateDefault();
            MusicTree tree = new MusicTree();

            Raise(tree, "ItemNew_Click", null, EventArgs.Empty);

            // Single shows that group 1 keeps only the node it started with.
            Assert.Single(tree.Groups[1].Nodes);
        }
    }
}
