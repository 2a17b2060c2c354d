/*
 * Shows the songs of the active library as custom-painted rows under four column headers (number,
 * title, time, rating), and handles selection, optional hover highlighting, wheel and key
 * scrolling, dropping files in and dragging selected rows out. The constructor builds the headers
 * and styles, subscribes to the library's Update event, fills the rows once through Library_Update
 * and then subscribes to the play control's Changed event when one exists; Dispose removes both
 * handlers. A full paint draws the headers and then each visible row as back, cells and border.
 * Mouse and key handlers repaint only the affected rows on a graphics from CreateGraphics. Row
 * state (Selected, Hover, Checked, Bounds) sits on the ListItem objects and the selection list in
 * Items, so clicks, hover changes and play-control notifications all share ItemClick and the
 * neighbour redraw.
 */
using AudioPlayer.Plugin.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using AudioPlayer.Plugin;


namespace AudioPlayer.GUI.List
{
    internal class ListControl : Control
    {
        #region Fields
        /// <summary>
        /// The header font is also used to measure cell text when column Maximum values are set;
        /// both fonts are created in InitStyle.
        /// </summary>
        private Font _headerFont;
        private Font _itemFont;
        private Color _headerFontColor;
        /// <summary>
        /// Each numbered pair is a vertical gradient: colour 1 at the top, colour 2 at the bottom.
        /// </summary>
        private Color _headerBackNormal1;
        private Color _headerBackNormal2;
        private Color _headerBackHover1;
        private Color _headerBackHover2;
        private Color _headerBorder;        
        /// <summary>
        /// InitStyle derives the hover colours from the selection colours with
        /// ControlPaint.LightLight.
        /// </summary>
        private Color _itemBorderSelect;
        private Color _itemBorderHover;
        private Color _itemBackSelect1;
        private Color _itemBackSelect2;
        private Color _itemBackHover1;
        private Color _itemBackHover2;
        /// <summary>
        /// Holds a brush only for the duration of one DrawItemBack call, which creates it, fills
        /// with it, disposes it and resets it to null.
        /// </summary>
        private LinearGradientBrush _itemBackBrush;
        private Color _helpColorBorder;
        private Color _helpBack1;
        private Color _helpBack2;
        private Color _itemFontColorNormal;
        private Color _itemFontColorSelect;
        private HeaderCollection _headers;
        private ListCollection _items;
        /// <summary>
        /// Where the left button went down; Point.Empty when no left press is pending. DoDrag
        /// measures drag distance from it. Point.Empty is (0,0), so a press exactly at the top-left
        /// pixel counts as no press.
        /// </summary>
        private Point _mouseDown;
        /// <summary>
        /// Non-null while a drag window is open, which stops DoDrag from opening a second one;
        /// DragProvider_Close disposes it and sets it back to null.
        /// </summary>
        private ListDrag _dragProvider;
        /// <summary>
        /// Off by default, so rows get no hover highlight unless ShowHover is set.
        /// </summary>
        private bool _showHover = false;
        #endregion

        #region Initialize
        public ListControl()
        {
            if (!DesignMode)
            {
                // Headers, fonts and colours have to exist before anything is drawn or any row is
                // added.
                Init();
                InitStyle();
                InitLibrary();
                MinimumSize = new Size(200, 40);
                BackColor = Color.White;
                ResizeRedraw = true;
                DoubleBuffered = true;
                AllowDrop = true;

                // Fills the rows from the library that is already active instead of waiting for
                // its Update event.
                Library_Update(this, EventArgs.Empty);
                // Subscribes to the play control after the rows exist, because its handler looks
                // rows up through Find.
                InitPlugin();
            }
        }

        private void Init()
        {
            _headers = new HeaderCollection();
            // Nr, Time and Rating get fixed widths of 20, 40 and 90; Track is given true instead
            // of a width.
            _headers.Add(new Header("Nr", HeaderType.Nr, 20));
            _headers.Add(new Header("Track", HeaderType.Track, true));
            _headers.Add(new Header("Time", HeaderType.Time, 40));
            _headers.Add(new Header("Rating", HeaderType.Rating, 90));
        }

        /// <summary>
        /// Initialize the style and draw properites for different elements.
        /// </summary>
        private void InitStyle()
        {
            _itemFont = new Font("Verdana", 8.0f);
            _headerFont = new Font("Verdana", 8.0f);
            _headerFontColor = Color.DarkGray;
            _headerBackNormal1 = Color.FromArgb(0xF2, 0xF2, 0xF2);
            _headerBackNormal2 = Color.FromArgb(0xFF, 0xFF, 0xFF);
            _headerBackHover1 = Color.FromArgb(0xDE, 0xDE, 0xDE);
            _headerBackHover2 = Color.FromArgb(0xF5, 0xF5, 0xF5);
            _headerBorder = Color.FromArgb(0xD1, 0xD6, 0xDD);
            _itemBorderSelect = Color.FromArgb(0x50, 0x75, 0xA7);
            _itemBorderHover = ControlPaint.LightLight(_itemBorderSelect);
            _itemBackSelect1 = Color.FromArgb(0xB4, 0xCC, 0xEB);
            _itemBackSelect2 = Color.FromArgb(0x97, 0xBD, 0xEC);
            _itemBackHover1 = ControlPaint.LightLight(_itemBackSelect1);
            _itemBackHover2 = ControlPaint.LightLight(_itemBackSelect2);
            _itemFontColorNormal = Color.DarkGray;
            _itemFontColorSelect = Color.White;
            _helpColorBorder = Color.FromArgb(0x50, 0x75, 0xA7);
            _helpBack1 = Color.FromArgb(0xB4, 0xCC, 0xEB);
            _helpBack2 = Color.FromArgb(0x83, 0xA9, 0xD8);
        }
        
        private void InitLibrary()
        {
            if (!DesignMode)
            {
                Config.Library.Update += new EventHandler(Library_Update);
            }
        }

        private void InitPlugin()
        {
            // The check runs once, at construction: if no play control exists yet, this path never
            // subscribes to one.
            if (Config.Plugins.HasPlayControl)
            {
                Config.Plugins.PlayControl.Changed += new Action<ISong>(PlayControl_Changed);
            }
            else { }
        }

        /// <summary>
        /// Ignores its argument and repeats the play-control check.
        /// </summary>
        private void InitPlugin(IPlugin obj)
        {
            InitPlugin();
        }
        #endregion

        #region Drawing
        private void Draw(Graphics g)
        {
            // Headers first, then the rows from the first visible index.
            DrawHeader(g);
            DrawItem(g);
            if (Items.Count == 0)
            {
            }
        }
        
        private void DrawHeader(Graphics g)
        {
            for (int i = 0; i < Headers.Count; i++)
            {
                DrawHeader(g, Headers[i]);
            }
        }

        /// <summary>
        /// Picks the normal or hover gradient pair from the header's Hover flag. It then draws a
        /// one-pixel separator on the right edge and a bottom line, and puts the text 3 px in from
        /// the left and 4 px down.
        /// </summary>
        private void DrawHeader(Graphics g, Header h)
        {
            LinearGradientBrush back = null;
            if (!h.Hover)
            {
                back = new LinearGradientBrush(h.Bounds,
                    _headerBackNormal1, _headerBackNormal2, LinearGradientMode.Vertical);
            }
            else
            {
                back = new LinearGradientBrush(h.Bounds,
                    _headerBackHover1, _headerBackHover2, LinearGradientMode.Vertical);
            }
            g.FillRectangle(back, h.Bounds);
            Pen border = new Pen(_headerBorder, 1);
            SolidBrush text = new SolidBrush(_headerFontColor);
            // The separator runs from y 2 to Height - 4, so it stops short of the header's top and
            // bottom edges.
            g.DrawLine(border, h.Bounds.X + h.Bounds.Width - 1, 2,
                h.Bounds.X + h.Bounds.Width - 1, h.Bounds.Height - 4);
            g.DrawString(h.Text, _headerFont, text, h.Bounds.X + 3, h.Bounds.Y + 4);
            g.DrawLine(border, h.Bounds.Left, h.Bounds.Bottom - 1, h.Bounds.Right, h.Bounds.Bottom - 1);
            // The brush, pen and text brush are created on every call and released here.
            back.Dispose();
            border.Dispose();
            text.Dispose();
        }

        private void DrawItem(Graphics g)
        {
            if (Items.HasItems)
            {
                // Draws indices First up to, but not including, End. The Count check lets End run
                // past the last row without drawing anything extra.
                for (int index = Items.First; index < Items.End; index++)
                {
                    if (index < Items.Count)
                    {
                        DrawItem(g, Items[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a given set of rows, such as the old selection or a row's neighbours.
        /// </summary>
        private void DrawItem(Graphics g, IList<ListItem> list)
        {
            foreach (var item in list)
            {
                DrawItem(g, item);
            }
        }

        private void DrawItem(Graphics g, ListItem item)
        {
            // Rows that are not visible are skipped entirely, and their Checked flag is left
            // unchanged.
            if (item.Visible)
            {
                DrawItemBack(g, item);
                foreach (var header in Headers)
                {
                    DrawItem(g, item, header);
                }
                DrawItemBorder(g, item);
                // Marks the row as drawn once; the per-column overload reads this to skip
                // measuring the text again on later redraws.
                item.Checked = true;
            }
        }

        /// <summary>
        /// Draws one cell where a row meets a column. rect is the whole cell; frect is inset 2 px
        /// on the left and 3 px top and bottom. For a 20 px row, frect is 14 px high, starting 3 px
        /// below the row's top. Far line alignment sets the text at the bottom of frect. NoWrap
        /// with Trimming.None keeps one line and clips long text with no ellipsis. The text is
        /// white on selected or hovered rows and dark gray otherwise.
        /// </summary>
        private void DrawItem(Graphics g, ListItem item, Header h)
        {
            g.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle rect = new Rectangle(h.Bounds.X, item.Bounds.Y, h.Bounds.Width, item.Bounds.Height);
            int offset = 3;
            Rectangle frect = new Rectangle(h.Bounds.X+2, item.Bounds.Y + offset, h.Bounds.Width-2, item.Bounds.Height-(offset*2));
            Color textCol = Color.Empty;
            if (item.Selected || item.Hover)
            {
                textCol = _itemFontColorSelect;
            }
            else
            {
                textCol = _itemFontColorNormal;
            }
            SolidBrush brush = new SolidBrush(textCol);
            StringFormat stringFormat = new StringFormat();
            stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
            stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            stringFormat.LineAlignment = StringAlignment.Far;
            stringFormat.Trimming = StringTrimming.None;
            switch (h.Type)
            {
                case HeaderType.Nr:
                    g.DrawString(item.Index.ToString(), _itemFont, brush, frect, stringFormat);
                    if (!item.Checked)
                    {
                        // The Maximum setter keeps only a wider value, so it ends up as the
                        // widest item measured.
                        h.Maximum = TextRenderer.MeasureText(item.Index.ToString(), _headerFont).Width;
                    }
                    break;
                case HeaderType.Track:
                    g.DrawString(item.Song.Title, _itemFont, brush, frect, stringFormat);
                    if (!item.Checked)
                    {
                        // Title widths are measured with the header font; InitStyle makes it the
                        // same Verdana 8 as the item font, so the widths match what is drawn.
                        h.Maximum = TextRenderer.MeasureText(item.Song.Title, _headerFont).Width;
                    }
                    break;
                case HeaderType.Time:
                    g.DrawString(item.Song.Length.ToString(), _itemFont, brush, frect, stringFormat);
                    if (!item.Checked)
                    {
                        h.Maximum = TextRenderer.MeasureText(item.Song.Length.ToString(), _headerFont).Width;
                    }
                    break;
                case HeaderType.Rating:
                    if (!item.Checked) 
                    {
                        // Five stars 18 px apart fit the fixed 90 px width.
                        h.Maximum = 90; 
                    }
                    // Stars go left to right from the cell's left edge, 2 px below the row's top,
                    // ignoring frect. A star is full while Rating >= i. For rating 3: full stars
                    // at x, x+18 and x+36, blank ones at x+54 and x+72. A rating above 5 shows
                    // five full stars; one below 1 shows none.
                    int w = rect.X;
                    for (int i = 1; i <= 5; i++)
                    {
                        if (item.Song.Rating >= i)
                        {
                            g.DrawImage(Config.Images.StarFull, w, rect.Y + 2);
                        }
                        else
                        {
                            g.DrawImage(Config.Images.StarBlank, w, rect.Y + 2);
                        }
                        w = w + 18;
                    }
                    break;
            }
            brush.Dispose();
            stringFormat.Dispose();
            // Resets smoothing because the same graphics object is reused for the other cells and
            // rows.
            g.SmoothingMode = SmoothingMode.Default;
        }

        /// <summary>
        /// If the item is selected or hover and the prev and next item is allowed to draw,
        /// we will draw a top and bottom.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="item"></param>
        private void DrawItemBorder(Graphics g, ListItem item)
        {
            // The top line is drawn unless the previous row is selected, and the bottom line
            // unless the next row is selected. A run of selected rows therefore gets one outer
            // frame. With rows 4 to 6 selected, row 4 gets only a top line, row 5 none and row 6
            // only a bottom line. The bottom line sits at Bottom - 1 so it stays inside the row.
            g.SmoothingMode = SmoothingMode.HighQuality;
            if (item.Selected || item.Hover)
            {
                Pen border = null;
                // A selected row uses the selection colour even when it is also hovered.
                if (item.Selected)
                {
                    border = new Pen(_itemBorderSelect);
                }
                else if(item.Hover )
                {
                    border = new Pen(_itemBorderHover);
                }

                if (item.Prev == null || !item.Prev.Selected)
                {
                    g.DrawLine(border, item.Bounds.Left, item.Bounds.Top,
                                item.Bounds.Right, item.Bounds.Top);
                }

                if (item.Next == null || !item.Next.Selected)
                {
                    g.DrawLine(border, item.Bounds.Left, item.Bounds.Bottom - 1,
                                item.Bounds.Right, item.Bounds.Bottom - 1);
                }
                border.Dispose();
            }
            
            g.SmoothingMode = SmoothingMode.Default;
        }

        /// <summary>
        /// Draws the back for a item. The function will check if the item is
        /// hover or selected and draws the related style.
        /// </summary>
        /// <param name="g">The graphics context where the back is drawed.</param>
        /// <param name="item">The item to draw.</param>
        private void DrawItemBack(Graphics g, ListItem item)
        {
            // Stripes alternate: even rows get the hover colour lightened twice more, other rows
            // get white. A selected or hovered row is then overdrawn with a gradient that runs
            // from colour 2 at the top to colour 1.
            if (item.Even)
            {
                SolidBrush even = new SolidBrush(ControlPaint.LightLight(ControlPaint.LightLight(_itemBackHover1)));
                g.FillRectangle(even, item.Bounds);
                even.Dispose();
            }
            else
            {
                g.FillRectangle(Brushes.White, item.Bounds);
            }

            if (item.Selected || item.Hover)
            {
                if (item.Selected)
                {
                    _itemBackBrush = new LinearGradientBrush(item.Bounds,
                        _itemBackSelect2, _itemBackSelect1, LinearGradientMode.Vertical);
                }
                else if(item.Hover)
                {
                    _itemBackBrush = new LinearGradientBrush(item.Bounds,
                        _itemBackHover2, _itemBackHover1, LinearGradientMode.Vertical);
                }
                g.FillRectangle(_itemBackBrush, item.Bounds);
                _itemBackBrush.Dispose();
                _itemBackBrush = null;
            }
        }
        
        /// <summary>
        /// Generates a bitmap for a dragging object.
        /// </summary>
        /// <returns>Returns a bitmap for a dragging object.</returns>
        private Bitmap DrawDragBack()
        {
            // Builds a preview of at most four selected rows, 20 px each, as wide as the Track
            // column. With 6 selected it is 80 px high and shows the first four; with 3 selected
            // it is 60 px. DoDrag calls it only when at least one row is selected, so the bitmap
            // height is never zero, which Bitmap would reject.
            List<ListItem> items = (List<ListItem>)Items.SelectedItems;
            List<ListItem> storage = new List<ListItem>();
            int height = 0, count = 0;
            if (items.Count > 4)
            {
                height = 80;
                count = 4;
                for (int i = 0; i < count; i++)
                {
                    storage.Add(items[i]);
                }
            }
            else
            {
                height = items.Count * 20;
                count = items.Count;
                storage = items;
            }

            // The preview rows are drawn between SetSlideSelect on the rows shown and
            // SetSlideDefault on the whole selection.
            Items.SetSlideSelect(storage);

            Bitmap back = new Bitmap(Headers[1].Width, height);
            Graphics g = Graphics.FromImage(back);
            for (int i = 0; i < storage.Count; i++)
            {
                // Moves each row into slot i of the bitmap for drawing, then restores its real
                // bounds so the list layout stays the same. Only the Track cell is drawn.
                var old = storage[i].Bounds;
                storage[i].Bounds = new Rectangle(0, i * 20, back.Width, 20);
                DrawItemBack(g, storage[i]);
                DrawItem(g, storage[i], Headers[1]);
                DrawItemBorder(g, storage[i]);
                storage[i].Bounds = old;
            }
            g.Dispose();
            Items.SetSlideDefault(items);
            return back;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Set the item to select, cteates the selectedlist and updates the list.
        /// </summary>
        /// <param name="item"></param>
        private void ItemClick(ListItem item)
        {
            // A plain click is a double-click path and starts playback.
            ItemClick(item, true);
        }

        private void ItemClick(ListItem item, bool play)
        {
            var g = CreateGraphics();
            // Only Ctrl on its own toggles the row in or out of the selection, without clearing
            // the rest or playing; Ctrl with Shift falls into the single-select branch.
            if (ModifierKeys == Keys.Control)
            {
                if (item.Selected)
                {
                    item.Selected = false;
                    Items.SelectedItems.Remove(item);
                }
                else
                {
                    item.Selected = true;
                    Items.SelectedItems.Add(item);
                }
            }
            else
            {
                Items.SelectNone();
                if (Items.SelectedCount > 0)
                {
                    // The old selection is repainted while the list still holds it, so those rows
                    // lose their highlight before the list is cleared.
                    DrawItem(g, Items.SelectedItems);
                }
                Items.SelectedItems.Clear();
                item.Selected = true;
                Items.SelectedItems.Add(item);
                if(play)
                {
                    // Playback errors are swallowed, so a failing play still leaves the row
                    // selected and drawn.
                    try {
                        if(Config.Plugins.HasPlayControl){ 
                            Config.Plugins.PlayControl.Play(item.Song);
                        }
                    } catch { }
                }
                DrawItem(g, item);
            }
            // Neighbours are repainted because DrawItemBorder decides their top and bottom lines
            // from this row's Selected state.
            foreach (var neighbour in Items.GetNeighbours(item.Index))
            {
                DrawItem(g, neighbour);
            }
            g.Dispose();
        }

        /// <summary>
        /// Evenutal draws the hover state of a header element and item element.
        /// </summary>
        /// <param name="e">The current mouse state.</param>
        private void MouseMoving(MouseEventArgs e)
        {
            // The hovered header is repainted only when hover moves onto it (Drawed guards against
            // repeating this on every move), and the header it left is reset and repainted. The
            // cursor becomes a resize arrow when ShowResize reports the pointer is over a resize
            // zone.
            Header h = _headers.HitInfo(e.Location);
            if (h != null)
            {
                Graphics g = CreateGraphics();
                var hover = _headers.Hover;
                if (hover != null && h != hover)
                {
                    hover.Hover = false;
                    hover.Drawed = false;
                    DrawHeader(g, hover);
                }
                h.Hover = true;
                if (!h.Drawed)
                {
                    DrawHeader(g, h);
                    h.Drawed = true;
                }
                if (h.ShowResize(e.Location))
                {
                    Cursor = Cursors.SizeWE;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
                g.Dispose();
            }
            else
            {
                // redraw the last hover
                var hover = _headers.Hover;
                if (hover != null)
                {
                    hover.Hover = false;
                    hover.Drawed = false;
                    Graphics g = CreateGraphics();
                    DrawHeader(g, hover);
                    g.Dispose();
                }
                else
                {
                    _headers.UnHover();
                    _headers.UnDrawed();
                }
                if (Cursor != Cursors.Default)
                {
                    Cursor = Cursors.Default;
                }
            }
            // Row hover is tracked only while no button is held and ShowHover is on.
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                if (ShowHover)
                {
                    ListItem hover = Items.HitInfo(e.Location);
                    // Hover moves only onto a row that is neither hovered nor selected. The old
                    // hovered row and its neighbours are repainted first, then the new one with
                    // its neighbours, so the shared borders come out right.
                    if (hover != null && !hover.Hover && !hover.Selected)
                    {
                        Graphics g = CreateGraphics();
                        if (Items.Hover != null)
                        {
                            Items.Hover.Hover = false;
                            DrawItem(g, Items.GetNeighbours(Items.Hover));
                        }
                        hover.Hover = true;
                        Items.Hover = hover;
                        DrawItem(g, Items.GetNeighbours(hover));
                        g.Dispose();
                    }
                    else
                    {
                        // Moving onto a selected row clears the hover instead of moving it there.
                        if (Items.Hover != null && hover != null && hover.Selected)
                        {
                            Items.Hover.Hover = false;
                            Graphics g = CreateGraphics();
                            DrawItem(g, Items.GetNeighbours(Items.Hover));
                            g.Dispose();
                            Items.Hover = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evenutal creats and initializes the drag provider.
        /// </summary>
        private void DoDrag()
        {
            // A drag starts only after a recorded left press, with rows selected, and once the
            // pointer has moved more than 15 px on either axis. Press at (100,50) and pointer at
            // (110,66): y differs by 16, so the drag starts. The drag window is placed at the
            // screen pointer position.
            if (_mouseDown != Point.Empty && Items.SelectedItems.Count > 0)
            {
                Point mouse = PointToClient(Control.MousePosition);
                int x = Math.Abs(mouse.X - _mouseDown.X);
                int y = Math.Abs(mouse.Y - _mouseDown.Y);
                if (x > 15 || y > 15)
                {
                    if (_dragProvider == null)
                    {
                        Bitmap b = DrawDragBack();
                        _dragProvider = new ListDrag(b , Items.SelectedItems);
                        _dragProvider.Close += new EventHandler(DragProvider_Close);
                        _dragProvider.Location = Control.MousePosition;
                        _dragProvider.Show(FindForm());
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A negative delta (wheel toward the user) scrolls down; any other delta, zero included,
        /// scrolls up. Only the rows are repainted.
        /// </summary>
        public void MouseWheel(MouseEventArgs e)
        {
            if (e.Delta < 0) { Items.ScrollDown(); }
            else { Items.ScrollUp(); }
            Graphics g = CreateGraphics();
            DrawItem(g);
            g.Dispose();
        }

        /// <summary>
        /// Validates if the drag data is files for enter the window
        /// </summary>
        /// <param name="e"></param>
        public void DragDropEnter(DragEventArgs e)
        {
            // The drop effect is set only for file-drop data holding at least one path; anything
            // else leaves it unchanged, so the drop is refused.
            object o = e.Data.GetData(DataFormats.FileDrop);
            if (o != null)
            {
                if (o is string[])
                {
                    string[] a = (string[])o;
                    if (a != null && a.Length > 0)
                    {
                        e.Effect = DragDropEffects.All;
                        Console.WriteLine("YEY!");
                    }
                }
            }
        }

        /// <summary>
        /// Validates if the drag data is files for over of the window.
        /// </summary>
        /// <param name="e"></param>
        public void DragDropOver(DragEventArgs e)
        {
            object o = e.Data.GetData(DataFormats.FileDrop);
            if (o != null)
            {
                if (o is string[])
                {
                    string[] a = (string[])o;
                    if (a != null && a.Length > 0)
                    {
                        e.Effect = DragDropEffects.All;
                    }
                }
            }
        }

        /// <summary>
        /// Handle the done of the drag with a files.
        /// </summary>
        /// <param name="e"></param>
        public void DragDropDone(DragEventArgs e)
        {
            object o = e.Data.GetData(DataFormats.FileDrop);
            if (o != null)
            {
                if (o is string[])
                {
                    string[] a = (string[])o;
                    if (a != null && a.Length > 0)
                    {
                        // Hands the paths to the library scan; this method does not change the
                        // rows itself.
                        Config.Library.Scan(a);
                    }
                }
            }
        }
        /// <summary>
        /// Finds a item which has the requested song and returns it. If no match is found
        /// a null will be returned.
        /// </summary>
        /// <param name="song"></param>
        /// <returns></returns>
        public ListItem Find(ISong song)
        {
            // Linear search that returns the first match. == on an interface type compares
            // references, so only the same song object matches.
            foreach (var item in Items)
            {
                if (item.Song == song)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion

        #region Overrided
        protected override void OnPaint(PaintEventArgs e)
        {
            // Skipped in the designer, where the library and headers aren't set up.
            if (!DesignMode)
            {
                Draw(e.Graphics);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Created keeps this from running before the handle exists; OnHandleCreated does the
            // first sizing. Only rows are drawn here, because ResizeRedraw makes the control
            // repaint after a resize as well.
            if (Created && !DesignMode)
            {
                Headers.MaxWidth = Width;
                Items.Height = Height;
                Items.Width = Width;
                Items.Rebound();

                Headers.Resize();
                Graphics g = CreateGraphics();
                DrawItem(g);
                g.Dispose();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only a left press can start a drag; any other button clears the press point.
                _mouseDown = e.Location;
            }
            else
            {
                _mouseDown = Point.Empty;
            }
            // Takes focus, so OnKeyUp gets arrow keys.
            Select();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clears the press point, which ends the drag check. Releasing over a row selects it
            // without playing, including at the end of a drag.
            _mouseDown = Point.Empty;
            ListItem item = Items.HitInfo(e.Location);
            if (item != null)
            {
                ItemClick(item, false);
            }
            Select();
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            _mouseDown = Point.Empty;
            ListItem item = Items.HitInfo(e.Location);
            if (item != null)
            {
                // A double-click selects the row and plays it.
                ItemClick(item);
            }
            Select();
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Hover is updated before the drag check.
            MouseMoving(e);
            if (e.Button == MouseButtons.Left)
            {
                DoDrag();
            }
            base.OnMouseMove(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!DesignMode)
            {
                // Gives the collections their first sizes; unlike OnResize, the headers are
                // resized before the rows are rebound, and then the whole control repaints.
                Headers.MaxWidth = Width;
                Items.Height = Height;
                Items.Width = Width;

                Headers.Resize();
                Items.Rebound();
                Refresh();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears header and row hover when the pointer leaves the control, repainting the
            // affected header and the hovered row's neighbours.
            var header = Headers.Hover;
            if(header != null)
            {
                header.Hover = false;
                Graphics g = CreateGraphics();
                DrawHeader(g, header);
                g.Dispose();
            }
            Headers.UnHover();
            Headers.UnDrawed();
            
            if (Items.Hover != null)
            {
                Items.Hover.Hover = false;
                Graphics g = CreateGraphics();
                DrawItem(g, Items.GetNeighbours(Items.Hover));
                g.Dispose();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Up and Down scroll the view by one step and do not move the selection.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                if (e.KeyCode == Keys.Up)
                {
                    _items.ScrollUp();
                }
                else
                {
                    _items.ScrollDown();
                }
                Graphics g = CreateGraphics();
                DrawItem(g);
                g.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The library and the play control outlive the list, so it stops listening to them.
            if (disposing && !DesignMode)
            {
                // Removing a fresh delegate works because delegates are equal when they have the
                // same target and method.
                Config.Library.Update -= new EventHandler(Library_Update);
                if (Config.Plugins.HasPlayControl)
                {
                    Config.Plugins.PlayControl.Changed -= new Action<ISong>(PlayControl_Changed);
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public HeaderCollection Headers { get { if (_headers == null) _headers = new HeaderCollection(); return _headers; } set { _headers = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ListCollection Items { get { if (_items == null) _items = new ListCollection(); return _items; } set { _items = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ListDrag DragProvider { get { return _dragProvider; } set { _dragProvider = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool ShowHover { get { return _showHover; } set { _showHover = value; } }
        #endregion

        #region Events
        private void Library_Update(object sender, EventArgs e)
        {
            // The library can raise Update from another thread. Invoke re-runs this handler on the
            // UI thread and waits for it.
            if (!InvokeRequired)
            {
                // Rebuilds every row from the active library, dropping the earlier selection and
                // hover state. With no active library, the list stays empty.
                Items.Clear();
                if (Config.Library.Active != null)
                {
                    for (int i = 0; i < Config.Library.Active.Count; i++)
                    {
                        Items.Add(new ListItem(Config.Library.Active[i]));
                    }
                    // Only the height is set here; the width comes from the resize and
                    // handle-creation paths.
                    Items.Height = Height;
                    Items.Rebound();
                    Items.SetVisibility(true);
                }
                Refresh();
            }
            else
            {
                Invoke(new InvLibraryUpdate(Library_Update), sender, e);
            }
        }
        private delegate void InvLibraryUpdate(object sender, EventArgs e);

        private void DragProvider_Close(object sender, EventArgs e)
        {
            // Clearing the field lets the next drag open a new window.
            _dragProvider.Dispose();
            _dragProvider = null;
        }

        private void PlayControl_Changed(ISong obj)
        {
            ListItem item = Find(obj);
            if (item != null)
            {
                // Selects the row of the song the play control reports, without playing it again;
                // a song not in the list is ignored.
                ItemClick(item, false);
            }
        }
        #endregion
    }
}
