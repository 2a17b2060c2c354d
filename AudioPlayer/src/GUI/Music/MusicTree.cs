/*
 * Renders a custom-painted list of groups and nodes in fixed 20-pixel rows: a "Library" group
 * holding "Music", and a "Playlists" group holding "Favorite" plus one node per stored playlist.
 * Rebound computes every row's bounds, and painting and hit testing both rely on them, so it must
 * run after rows are added or the width changes. A mouse-down on a new node clears the old
 * selection, redraws both rows and fires the node's Click. It also starts a timer that keeps
 * redrawing the selected row with a moving gradient. Clicking the selected node's text, or
 * pressing F2, lays a borderless TextBox over the row; Enter or loss of focus stores the name for
 * playlist nodes. Right-clicking opens a menu to create or delete playlists through the storage
 * plugin.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using AudioPlayer.GUI.Theme;
using AudioPlayer.GUI;

namespace AudioPlayer.GUI.Music
{
    class MusicTree : Control
    {
        /// <summary>
        /// Bold variant used for group header text; node rows use the regular one.
        /// </summary>
        private Font _fontGroup;
        private Font _fontNode;
        /// <summary>
        /// Created and disposed within one draw of the selected row, so it is normally null between
        /// paints.
        /// </summary>
        private LinearGradientBrush _brushNodeBack;
        private List<MusicGroup> _groups;
        /// <summary>
        /// Backing field for LastClick, the node currently shown as selected; the timer animates
        /// only this node.
        /// </summary>
        private MusicNode _lastClick;
        private Timer _effectTimer;
        private TextBox _textBox;
        /// <summary>
        /// Focus position from 0 to 1 handed to SetBlendTriangularShape; EffectProvider moves it by
        /// 0.01 per tick.
        /// </summary>
        private float _effectCount;
        /// <summary>
        /// True while _effectCount is rising, false while it is falling.
        /// </summary>
        private Boolean _effectDirection;
        private MusicContext _context;

        public MusicTree()
        {
            // Init has to run before InitPlaylist, because it creates the list that Groups
            // returns.
            if (!DesignMode)
            {
                Init();
                InitStyle();
                InitPlaylist();
            }
        }

        /// <summary>
        /// Init control
        ///</summary>
        private void Init()
        {
            ResizeRedraw = true;
            // Framework double buffering is off; DrawNode renders each row into its own bitmap and
            // copies it in one call, which buffers the animated row.
            DoubleBuffered = false;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.UserPaint, true);
            _groups = new List<MusicGroup>();
            _effectCount = 1;
            _effectTimer = new Timer();
            // At 25 ms per tick and a step of 0.01, one sweep from 1 down to 0 takes about 100
            // ticks, roughly 2.5 seconds.
            _effectTimer.Interval = 25;
            _effectTimer.Tick += new EventHandler(TimerTick);
        }

        /// <summary>
        /// Init gdi objects
        /// </summary>
        private void InitStyle()
        {
            _fontNode = new Font("Verdana", 8.0F);
            _fontGroup = new Font("Verdana", 8.0F, FontStyle.Bold);
        }

        /// <summary>
        /// Init playlist
        /// </summary>
        private void InitPlaylist()
        {
            MusicNode nodeLibraryMusic;
            MusicNode nodePlaylistFavorite;

            // Create groups
            Groups.Add(new MusicGroup("Library"));
            // Later code indexes these positions directly: Groups[1] receives new playlists and
            // RemoveNode falls back to the first node of Groups[0].
            Groups.Add(new MusicGroup("Playlists"));
            // Create nodes
            nodeLibraryMusic = new MusicNode("Music", false);
            nodePlaylistFavorite = new MusicNode("Favorite", false);
            // First node default selected
            nodeLibraryMusic.Selected = true;
            // Append to group
            Groups[0].Nodes.Add(nodeLibraryMusic);
            Groups[1].Nodes.Add(nodePlaylistFavorite);
            // Set default select
            LastClick = nodeLibraryMusic;
            // Subscribe events
            nodeLibraryMusic.MouseClick += new MouseEventHandler(Music_MouseClick);
            // The two built-in nodes get their own handlers instead of SubscribeNode, because they
            // carry no playlist in Tag.
            nodePlaylistFavorite.MouseClick += new MouseEventHandler(Favorite_MouseClick);

            // Load generate node
            if (Config.Plugins.HasStorage)
            {
                // A null or empty playlist collection leaves only the two built-in nodes.
                if (Config.Library.Playlists != null && Config.Library.Playlists.Count > 0)
                {
                    foreach (AudioPlayer.Plugin.Storage.IPlaylist playlist in Config.Library.Playlists)
                    {
                        MusicNode node = new MusicNode(playlist.Name, true);

                        // The playlist goes in Tag; the click, rename and delete handlers
                        // recognise playlist nodes by this type.
                        node.Tag = playlist;
                        SubscribeNode(node);
                        Groups[1].Nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Set each music node bounds 
        /// </summary>
        private void Rebound()
        {
            // Stacks each group header followed by its nodes, each 20 pixels tall and as wide as
            // the control. Example with Library (Music) and Playlists (Favorite, Rock): Library
            // y=0, Music 20, Playlists 40, Favorite 60, Rock 80.
            if (_groups != null && _groups.Count > 0)
            {
                Int32 y = 0;

                for (int i = 0; i < _groups.Count; i++)
                {
                    _groups[i].Bounds = new Rectangle(0, y, Width, 20);
                    y += 20;

                    for (int n = 0; n < _groups[i].Nodes.Count; n++)
                    {
                        _groups[i].Nodes[n].Bounds = new Rectangle(0, y, Width, 20);
                        y += 20;
                    }
                }
            }
        }

        private void Draw(Graphics g)
        {
            // Clears the whole surface before drawing the rows, so space below the last row shows
            // the background colour.
            g.Clear(ThemeManager.ActiveColorTable.MusicTreeBackground);

            for (int i = 0; i < _groups.Count; i++)
            {
                DrawGroup(g, _groups[i]);

                for (int n = 0; n < _groups[i].Nodes.Count; n++)
                {
                    DrawNode(g, _groups[i].Nodes[n]);
                }
            }
        }

        /// <summary>
        /// Draws the header background and name directly on the target surface, with the text 3
        /// pixels below the row's top.
        /// </summary>
        private void DrawGroup(Graphics g, MusicGroup group)
        {
            SolidBrush brushBack;
            SolidBrush brushText;

            brushBack = new SolidBrush(ThemeManager.ActiveColorTable.MusicTreeGroupBackground1);
            brushText = new SolidBrush(ThemeManager.ActiveColorTable.MusicTreeGroupTextNormal);

            g.FillRectangle(brushBack, group.Bounds);
            g.DrawString(group.Text, _fontGroup, brushText, new Point(group.Bounds.X, group.Bounds.Y + 3));

            brushBack.Dispose();
            brushText.Dispose();
        }

        private void DrawNode(Graphics g, MusicNode node)
        {
            // A node that Rebound has not laid out yet still has empty bounds and is skipped
            // instead of being drawn at the origin.
            if (node != null && node.Bounds != Rectangle.Empty)
            {
                Bitmap bitmap;
                Graphics graphics;
                Rectangle rectangle;
                SolidBrush brushBack;
                SolidBrush brushText;
                Pen penBorder;

                // bitmap size & rectangle size
                bitmap = new Bitmap(node.Bounds.Width, node.Bounds.Height);
                graphics = Graphics.FromImage(bitmap);
                rectangle = new Rectangle(0, 0, node.Bounds.Width, node.Bounds.Height);

                // gdi objects
                brushBack = new SolidBrush(ThemeManager.ActiveColorTable.MusicTreeBackground);
                brushText = new SolidBrush(node.Selected ? ThemeManager.ActiveColorTable.MusicTreeNodeTextSelect :
                                                           ThemeManager.ActiveColorTable.MusicTreeNodeTextNormal);

                // direct bitmap
                graphics.FillRectangle(brushBack, rectangle);

                // selected state
                penBorder = new Pen(ThemeManager.ActiveColorTable.MusicTreeNodeBorder);
                if (node.Selected)
                {
                    // The vertical gradient's blend peak sits at _effectCount, so each timer tick
                    // moves the highlight up or down the row.
                    _brushNodeBack = new LinearGradientBrush(rectangle, ThemeManager.ActiveColorTable.MusicTreeNodeBackground1, ThemeManager.ActiveColorTable.MusicTreeNodeBackground2, LinearGradientMode.Vertical);
                    //effect
                    _brushNodeBack.SetBlendTriangularShape(_effectCount);
                    graphics.FillRectangle(_brushNodeBack, rectangle);

                    // Top and bottom border lines; the bottom one uses Height - 1 so it stays
                    // inside the bitmap.
                    graphics.DrawLine(penBorder, 0, 0, rectangle.Width, 0);
                    graphics.DrawLine(penBorder, 0, rectangle.Height - 1, rectangle.Width, rectangle.Height - 1);

                    _brushNodeBack.Dispose();
                    _brushNodeBack = null;
                }

                // Draw node
                graphics.DrawString(node.Text, _fontNode, brushText, 20.0F, 3.0F);

                if (node.Selected)
                {
                    if (node.ImageSelect != null)
                    {
                        graphics.DrawImage(node.ImageSelect, new Point(2, 2));
                    }
                }
                else
                {
                    if (node.ImageNormal != null)
                    {
                        graphics.DrawImage(node.ImageNormal, new Point(2, 2));
                    }
                }

                // Draw to real device
                g.DrawImage(bitmap, node.Bounds);

                penBorder.Dispose();
                brushBack.Dispose();
                brushText.Dispose();
                graphics.Dispose();
                bitmap.Dispose();

                penBorder = null;
                brushBack = null;
                brushText = null;
                graphics = null;
                bitmap = null;
            }
        }

        /// <summary>
        /// Builds the same background and selected-state gradient as DrawNode, without text or
        /// icon; the caller receives the bitmap and must dispose it.
        /// </summary>
        private Bitmap DrawNodeToBitmap(MusicNode node)
        {
            Bitmap bitmap;
            Graphics graphics;
            Rectangle rectangle;

            // bitmap size & rectangle size
            bitmap = new Bitmap(node.Bounds.Width, node.Bounds.Height);
            graphics = Graphics.FromImage(bitmap);
            rectangle = new Rectangle(0, 0, node.Bounds.Width, node.Bounds.Height);

            // direct bitmap
            graphics.FillRectangle(new SolidBrush(ThemeManager.ActiveColorTable.MusicTreeBackground), rectangle);

            // selected state
            Pen penBorder = new Pen(ThemeManager.ActiveColorTable.MusicTreeNodeBorder);
            if (node.Selected)
            {
                _brushNodeBack = new LinearGradientBrush(rectangle, ThemeManager.ActiveColorTable.MusicTreeNodeBackground1, ThemeManager.ActiveColorTable.MusicTreeNodeBackground2, LinearGradientMode.Vertical);
                //effect
                _brushNodeBack.SetBlendTriangularShape(_effectCount);
                graphics.FillRectangle(_brushNodeBack, rectangle);

                graphics.DrawLine(penBorder, 0, 0, rectangle.Width, 0);
                graphics.DrawLine(penBorder, 0, rectangle.Height - 1, rectangle.Width, rectangle.Height - 1);
            }

            // Release
            graphics.Dispose();
            penBorder.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Control generate blend providor
        /// </summary>
        private void EffectProvider()
        {
            // Ping-pongs _effectCount. Starting at 1 and falling: 0.99, 0.98 and so on, until one
            // more step would reach 0 or less; that tick only flips the direction, and the next
            // ticks climb back toward 1.
            if (_effectDirection)
            {
                if (_effectCount + 0.01F < 1.0F)
                {
                    _effectCount += 0.01F;
                }
                else
                {
                    _effectDirection = false;
                }
            }
            else
            {
                if (_effectCount - 0.01F > 0.0F)
                {
                    _effectCount -= 0.01F;
                }
                else
                {
                    _effectDirection = true;
                }
            }

            // Redraws only the selected row directly on screen, not through a full paint, so the
            // other rows stay untouched on each tick.
            Graphics g = this.CreateGraphics();
            this.DrawNode(g, LastClick);
            g.Dispose();
        }

        /// <summary>
        /// Start effect timer
        /// </summary>
        private void EffectStart()
        {
            // Started after a selection or rename ends; Rename stops it so the row under the
            // TextBox stays still.
            _effectTimer.Start();
        }

        /// <summary>
        /// Stop effect timer
        /// </summary>
        private void EffectStop()
        {
            _effectTimer.Stop();
        }

        private void CreateTextBox()
        {
            // The box is reused until UpdateText disposes it and sets it to null; the next rename
            // then builds a fresh one.
            if (_textBox == null)
            {
                _textBox = new TextBox();
                // The handlers are added once, when the box is made, so a reused box keeps one
                // of each.
                _textBox.LostFocus += new EventHandler(TextBox_LostFocus);
                _textBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            }

            this.Controls.Add(_textBox);
            _textBox.BorderStyle = BorderStyle.None;
            // Placed over the node's text, 20 pixels in and 3 pixels down, with the selected row's
            // colours and font, so editing appears to happen in the row.
            _textBox.Location = new Point(LastClick.Bounds.Location.X + 20, LastClick.Bounds.Location.Y + 3);
            _textBox.Size = new Size(LastClick.Bounds.Size.Width - 20, LastClick.Bounds.Height - 6);
            _textBox.Text = LastClick.Text;
            _textBox.BackColor = ThemeManager.ActiveColorTable.MusicTreeNodeBackground1;
            _textBox.ForeColor = ThemeManager.ActiveColorTable.MusicTreeNodeTextSelect;
            _textBox.Font = _fontNode;
            // The whole name is selected so typing replaces it; the box gets focus so that its
            // LostFocus later commits the edit.
            _textBox.SelectAll();
            _textBox.Focus();
        }

        private void CreateContext()
        {
            CreateContext(true, true);
        }

        /// <summary>
        /// Builds a new menu on each call; Context_Closed drops the reference. The separator is
        /// shown only together with the delete item.
        /// </summary>
        private void CreateContext(Boolean add, Boolean delete)
        {
            _context = new MusicContext();
            _context.ItemNew.Click += new EventHandler(ItemNew_Click);
            _context.ItemDelete.Click += new EventHandler(ItemDelete_Click);
            _context.Closed += new ToolStripDropDownClosedEventHandler(Context_Closed);
            _context.ItemNew.Visible = add; 
            _context.ItemDelete.Visible = delete;
            _context.ItemSeperatorFirst.Visible = delete;
        }

        private void UpdateText()
        {
            // The effect restarts whether or not a playlist is updated, so the row resumes
            // animating after any rename ends.
            EffectStart();

            // Only playlist-tagged nodes are renamed and written to storage; for other nodes the
            // box is left for the caller to remove.
            if (LastClick.Tag is AudioPlayer.Plugin.Storage.IPlaylist)
            {
                LastClick.Text = _textBox.Text;

                // Update
                AudioPlayer.Plugin.Storage.IPlaylist playlist = (AudioPlayer.Plugin.Storage.IPlaylist)LastClick.Tag;
                playlist.Name = _textBox.Text;
                Config.Plugins.Storage.Update(playlist);

                // Free; Dispose takes the focus away, which must not run this again.
                _textBox.LostFocus -= new EventHandler(TextBox_LostFocus);
                _textBox.Dispose();
                _textBox = null;
            }
        }

        /// <summary>
        /// Hooks the shared playlist click handler; a null node is ignored.
        /// </summary>
        private void SubscribeNode(MusicNode node)
        {
            if (node != null)
            {
                node.MouseClick += new MouseEventHandler(Node_MouseClick);
            }
        }

        /// <summary>
        /// Rename current selected node
        /// </summary>
        public void Rename()
        {
            // Only nodes marked Editable can be renamed, so F2 or a text click on a built-in node
            // does nothing.
            if (LastClick != null && LastClick.Editable)
            {
                EffectStop();
                CreateTextBox();
            }
        }

        /// <summary>
        /// Set node status to selected
        /// </summary>
        /// <param name="node"></param>
        public void SelectNode(MusicNode node)
        {
            // Code-driven counterpart of a mouse selection; node must not be null. It repaints the
            // old and new rows but does not start the timer.
            Graphics graphics;

            graphics = CreateGraphics();

            // Current node set to normal
            if (LastClick != null)
            {
                LastClick.Selected = false;
                DrawNode(graphics, LastClick);
            }

            node.Selected = true;
            LastClick = node;
            DrawNode(graphics, LastClick);
            // Passes null as the event data; the click handlers in this class do not read it.
            node.Click(null);
            graphics.Dispose();
        }

        /// <summary>
        /// Remove node from list
        /// </summary>
        /// <param name="node"></param>
        public void RemoveNode(MusicNode node)
        {
            Boolean found = false;

            // Removes only the first match. Leaving both loops right after Remove matters, because
            // continuing a foreach over a List after changing it throws.
            foreach (MusicGroup group in _groups)
            {
                foreach (MusicNode item in group.Nodes)
                {
                    if (node == item)
                    {
                        found = true;
                        group.Nodes.Remove(node);
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }

            // Select first node
            if (found)
            {
                // Falls back to the first node of the first group, the Music node. This requires
                // that group to hold at least one node.
                LastClick = _groups[0].Nodes[0];
                _groups[0].Nodes[0].Selected = true;
                // A synthetic left click with zero coordinates runs the node's click handlers, so
                // the library collection is activated again.
                _groups[0].Nodes[0].Click(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
                // Rows below the removed one move up one slot; Refresh then repaints the whole
                // control with the new layout.
                Rebound();
                Refresh();
            }
        }

        /// <summary>
        /// Returns the first node whose bounds contain the point; group header rows and empty space
        /// return null. It relies on the bounds from the last Rebound.
        /// </summary>
        public MusicNode HitInfo(Point p)
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                for (int n = 0; n < _groups[i].Nodes.Count; n++)
                {
                    Rectangle rectNode = _groups[i].Nodes[n].Bounds;

                    if (rectNode.Contains(p))
                    {
                        return _groups[i].Nodes[n];
                    }
                }
            }

            return null;
        }

        #region Override

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!DesignMode)
            {
                Draw(e.Graphics);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MusicNode node;

            // Taking focus lets the control receive the F2 key that OnKeyDown handles.
            base.Focus();
            node = HitInfo(e.Location);

            // node found
            if (node != null)
            {
                // not click exist
                if (node != LastClick)
                {
                    Graphics graphics;

                    graphics = CreateGraphics();

                    if (LastClick != null)
                    {
                        LastClick.Selected = false;
                        DrawNode(graphics, LastClick);
                    }

                    node.Selected = true;
                    LastClick = node;
                    DrawNode(graphics, node);
                    // The real mouse arguments are passed on to the node's click handlers.
                    node.Click(e);
                    graphics.Dispose();

                    // Start effect
                    EffectStart();
                }
                else // click exist
                {
                    // Inset by 5 pixels on every side. Example: bounds (0,40,200,20) give
                    // (5,45,190,10), so only a click near the row's middle starts a rename.
                    Rectangle rectText = new Rectangle(node.Bounds.X + 5, node.Bounds.Y + 5, node.Bounds.Width - 10, node.Bounds.Height - 10);

                    if (rectText.Contains(e.Location))
                    {
                        Rename();
                    }
                }

                // Show node context
                if (e.Button == MouseButtons.Right)
                {
                    // Selection runs before this, so a right-click first selects the clicked node
                    // and the delete item then acts on it.
                    CreateContext();
                    _context.Show(Control.MousePosition);
                }
            }
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Over a header or empty space, only the New item is offered.
                    CreateContext(true, false);
                    _context.Show(Control.MousePosition);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (!DesignMode)
            {
                // Rows are laid out once the handle exists, which covers nodes added during
                // construction.
                Rebound();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (!DesignMode)
            {
                // Bounds use the current Width, so each resize recomputes them; ResizeRedraw then
                // repaints.
                Rebound();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.F2)
            {
                Rename();
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Hidden from designer serialization; it holds runtime state only.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MusicNode LastClick
        {
            get { return _lastClick; }
            set { _lastClick = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<MusicGroup> Groups
        {
            get { return _groups; }
            // Replacing the list does not recompute bounds; that waits for the next Rebound call.
            set { _groups = value; }
        }

        /// <summary>
        /// Sums each group's GroupHeight, as computed by MusicGroup.
        /// </summary>
        public Int32 TotalHeight
        {
            get
            {
                Int32 height = 0;

                for (int i = 0; i < Groups.Count; i++)
                {
                    height += Groups[i].GroupHeight;
                }

                return height;
            }
        }

        #endregion

        #region Event

        private void Music_MouseClick(Object sender, MouseEventArgs e)
        {
            if (Config.Plugins.HasStorage)
            {
                // The Music node activates the library's whole collection.
                Config.Library.Activate(Config.Library.Collection);
            }
        }

        private void Favorite_MouseClick(Object sender, MouseEventArgs e)
        {
            if (Config.Plugins.HasStorage)
            {
                // The Favorite node activates the library with null.
                Config.Library.Activate(null);
            }
        }

        private void Node_MouseClick(Object sender, MouseEventArgs e)
        {
            if (sender is MusicNode)
            {
                MusicNode node = (MusicNode)sender;

                if (node.Tag != null)
                {
                    // Nodes with no playlist in Tag, or with no storage plugin present, do nothing
                    // here.
                    if (node.Tag is AudioPlayer.Plugin.Storage.IPlaylist && Config.Plugins.HasStorage)
                    {
                        Config.Library.Activate((AudioPlayer.Plugin.Storage.IPlaylist)node.Tag);
                    }
                }
            }
        }

        private void TimerTick(Object sender, EventArgs e)
        {
            // The timer stops itself when nothing is selected, so EffectProvider never draws a
            // null node.
            if (LastClick != null)
            {
                EffectProvider();
            }
            else
            {
                EffectStop();
            }
        }

        private void TextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            // Enter commits the name; the box is then taken out of the control.
            if (e.KeyCode == Keys.Return)
            {
                UpdateText();
                Controls.Remove((Control)sender);
            }
            else
            {
                if (e.KeyCode == Keys.Escape)
                {
                    // Removing the box takes its focus, and LostFocus stores what it holds.
                    _textBox.Text = LastClick.Text;
                    EffectStart();
                    Controls.Remove((Control)sender);
                }
            }
        }

        private void TextBox_LostFocus(Object sender, EventArgs e)
        {
            // Focus leaving the box, such as a click elsewhere, commits the edit in the same way
            // as Enter.
            UpdateText();
            Controls.Remove((Control)sender);
        }

        private void ItemDelete_Click(Object sender, EventArgs e)
        {
            // Built-in nodes are not editable, and only playlist-tagged nodes can be deleted.
            if (LastClick != null && LastClick.Editable && LastClick.Tag is AudioPlayer.Plugin.Storage.IPlaylist)
            {
                AudioPlayer.Plugin.Storage.IPlaylist list = (AudioPlayer.Plugin.Storage.IPlaylist)LastClick.Tag;
                
                // Delete
                Config.Plugins.Storage.Delete(list);
                RemoveNode(LastClick);
            }
        }

        private void ItemNew_Click(Object sender, EventArgs e)
        {
            AudioPlayer.Plugin.Storage.IPlaylist list;
            MusicNode node;

            if (Config.Plugins.HasStorage)
            {
                // The storage plugin creates and names the playlist; the node takes its text from
                // the returned name.
                list = Config.Plugins.Storage.CreatePlaylist("New Playlist");
                node = new MusicNode(list.Name);
                node.Tag = list;
                node.Editable = true;
                Groups[1].Nodes.Add(node);
                SubscribeNode(node);
                // Rebound must come before SelectNode, because a new node still has empty bounds
                // and DrawNode would skip it.
                Rebound();
                SelectNode(node);
                // A full repaint shows the new row, since SelectNode redraws only the old and new
                // selected rows.
                Refresh();
            }
        }

        private void Context_Closed(Object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Dropping the reference means the next right-click builds a fresh menu with fresh
            // handlers.
            _context = null;
        }

        #endregion
    }
}
