/*
 * Shows a borderless, translucent window holding a bitmap of dragged list items and moves it with
 * the mouse until the button is released. Show opens the window. Its Shown handler captures the
 * mouse, MouseMove repositions the window, and MouseUp closes it. On FormClosed, the window's
 * screen location is hit-tested down through the owner form, a Split, a panel and a MusicTree. If
 * it lands on a node whose Tag is an IPlaylist, the songs of List go to the storage plugin. The
 * Close event is raised after that.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using AudioPlayer.Plugin.Storage;
using AudioPlayer.GUI.Music;
using AudioPlayer.GUI.Splitter;

namespace AudioPlayer.GUI.List
{
    internal class ListDrag : IDisposable
    {
        #region Instance Variables
        /// <summary>
        /// The drag window. InitForm creates it and Dispose disposes it; Location and Visible read
        /// straight through to it.
        /// </summary>
        private Form _form;
        private Bitmap _bitmap;
        /// <summary>
        /// Items whose Song values are stored when the drag ends over a playlist node.
        /// </summary>
        private IList<ListItem> _list;
        #endregion

        #region Construktor
        public ListDrag(Bitmap bmp, IList<ListItem> list)
        {
            _list = list;
            _bitmap = bmp;
            Init();
        }
        #endregion

        #region User Methods

        #region Init

        private void Init()
        {
            InitForm();
        }

        private void InitForm()
        {
            _form = new Form();
            _form.Size = _bitmap.Size;
            _form.BackgroundImage = _bitmap;
            _form.BackgroundImageLayout = ImageLayout.None;
            _form.FormBorderStyle = FormBorderStyle.None;
            // With the transparency key below, white pixels of the bitmap become see-through, and
            // the rest is drawn at 80% opacity.
            _form.AllowTransparency = true;
            _form.Opacity = 0.8;
            _form.ShowIcon = false;
            _form.ShowInTaskbar = false;
            _form.StartPosition = FormStartPosition.Manual;
            _form.WindowState = FormWindowState.Normal;
            _form.TransparencyKey = Color.White;

            _form.MouseUp += FormMouseUp;
            _form.Deactivate += FormDeactivate;
            _form.Shown += FormShown;
            _form.MouseMove += FormMouseMove;
            _form.FormClosed += FormClosed;
            // Pinning the minimum and maximum size to the bitmap keeps the window exactly
            // image-sized.
            _form.MinimumSize = _bitmap.Size;
            _form.MaximumSize = _bitmap.Size;
        }
        #endregion

        private bool CheckMusicTree()
        {
            // The drop point is the drag window's top-left corner in screen coordinates, not the
            // cursor position.
            Point p = Location;
            // Without an owner form, the whole lookup is skipped and nothing is stored.
            Form form = Form.Owner;

            if (form != null)
            {
                // GetChildAtPoint returns only direct children and expects client coordinates, so
                // each level converts p with its own PointToClient and descends one step. Any
                // control other than a Split or a MusicTree at the expected level ends the search.
                Control ctrlSplit = form.GetChildAtPoint(form.PointToClient(p));
                if (ctrlSplit != null && ctrlSplit is Split)
                {
                    Control ctrlPanel = ctrlSplit.GetChildAtPoint(ctrlSplit.PointToClient(p));
                    if (ctrlPanel != null)
                    {
                        Control treeMusic = ctrlPanel.GetChildAtPoint(ctrlPanel.PointToClient(p));
                        if (treeMusic != null && treeMusic is MusicTree)
                        {
                            MusicTree music = (MusicTree)treeMusic;
                            MusicNode node = music.HitInfo(music.PointToClient(p));
                            if (node != null)
                            {
                                if (node.Tag is IPlaylist)
                                {
                                    IPlaylist playlist = (IPlaylist)node.Tag;
                                    List<ISong> songs = new List<ISong>();
                                    // Songs are collected in the order of List, one per item.
                                    for (int i = 0; i < List.Count; i++)
                                        songs.Add(List[i].Song);

                                    // With no storage plugin, the drop does nothing.
                                    if (Config.Plugins.HasStorage)
                                    {
                                        Config.Plugins.Storage.Put(playlist, songs.ToArray());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public void Show()
        {
            _form.Show();
        }

        public void Show(IWin32Window parent)
        {
            _form.Show(parent);
        }
        #endregion

        #region Events Handler

        #region Form

        private void FormMouseMove(object sender, MouseEventArgs e)
        {
            // e.Location is relative to the window, so PointToScreen turns it into the cursor's
            // screen position. Example: window at (100,100), cursor at client (10,5) moves the
            // window to (110,105), keeping its top-left corner under the cursor.
            _form.Location = _form.PointToScreen(e.Location);
        }

        private void FormShown(object sender, EventArgs e)
        {
            // Capturing the mouse after the window appears sends the move and release events to
            // this window even when the pointer is outside it.
            _form.Capture = true;
        }

        private void FormDeactivate(object sender, EventArgs e)
        {
        }

        private void FormMouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button ends the drag, because closing triggers FormClosed, which
            // performs the drop.
            _form.Close();
        }

        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            // The drop is checked before Close is raised, so Close subscribers run after any
            // storage update.
            CheckMusicTree();
            OnClose();
        }
        #endregion

        #endregion

        #region User Properties

        public event EventHandler Close;
        /// <summary>
        /// Raises Close only when there is at least one subscriber.
        /// </summary>
        protected void OnClose()
        {
            if (Close != null)
                Close(this, EventArgs.Empty);
        }

        public Point Location
        {
            get
            {
                return _form.Location;
            }
            set
            {
                _form.Location = value;
            }
        }

        /// <summary>
        /// Can be replaced before release to change which songs the drop stores.
        /// </summary>
        public IList<ListItem> List
        {
            get { return _list; }
            set { _list = value; }
        }

        /// <summary>
        /// CheckMusicTree reads the Owner of this form to find the target tree.
        /// </summary>
        public Form Form
        {
            get { return _form; }
            set { _form = value; }
        }

        public bool Visible
        {
            get { return _form.Visible; }
        }
        #endregion

        #region Interfaces
        #region IDisposable

        /// <summary>
        /// Disposes only the window; the bitmap passed to the constructor is not disposed here.
        /// </summary>
        public void Dispose()
        {
            _form.Dispose();
        }
        #endregion
        #endregion
    }
}
