/*
 * Draws a vertical bar with a mirrored gradient background, 15 px end bands and a 10 px marker at
 * the last pressed or dragged y position. It only paints and tracks the pointer: the public
 * surface is just the IsMouseDown flag, with no scroll value or event. OnPaint and the drag path
 * draw in the same order, background then marker then end bands, so the bands cover any part of
 * the marker that overlaps them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AudioPlayer.GUI
{
    internal class Scroller : Control
    {
        #region Fields
        private Color _colorBorder;
        private Color _colorBack1;
        private Color _colorBack2;
        /// <summary>
        /// True from a press until the button is released or the pointer leaves the control.
        /// </summary>
        private bool _mouseDown;
        private Point _mouseLoc;
        #endregion

        #region Initializing
        public Scroller()
        {
            Init();
        }

        private void Init()
        {
            InitStyle();
            InitControl();
        }

        private void InitControl()
        {
            MinimumSize = new Size(20, 20);
            Size = new Size(20, 20);
        }

        private void InitStyle()
        {
            _colorBorder = Color.FromArgb(0x50, 0x75, 0xA7);
            _colorBack1 = Color.FromArgb(0xE6, 0xE6, 0xE6);
            _colorBack2 = Color.FromArgb(0xF0, 0xF0, 0xF0);
        }
        #endregion

        #region Drawing
        private void DrawScroll(Graphics g)
        {
            // The marker is drawn only when y is strictly between 15 and Height - 15; for Height
            // 100, that means y 16 to 84. A marker at y 84 reaches y 94, and the bottom band drawn
            // afterwards covers that overlap.
            if (_mouseLoc.Y > 15 && _mouseLoc.Y < Height - 15)
            {
                Rectangle scroller = new Rectangle(0, _mouseLoc.Y, Width, 10);
                g.FillRectangle(Brushes.Red, scroller);
            }
        }

        private void DrawArrows(Graphics g)
        {
            g.FillRectangle(Brushes.LightBlue, new Rectangle(0, 0, Width, 15));
            g.FillRectangle(Brushes.LightBlue, new Rectangle(0, Height - 15, Width, 15));
        }

        private void DrawBackground(Graphics g)
        {
            DrawBackground(g, DisplayRectangle);
        }

        /// <summary>
        /// Draws a background on the graphics context.
        /// </summary>
        /// <param name="g">The graphics context to draw on.</param>
        /// <param name="rect">The rectangle which should be drawed.</param>
        private void DrawBackground(Graphics g, Rectangle rect)
        {
            // The background is composed in a bitmap and then copied. The left half shades from
            // colour 1 to colour 2 and the right half back again, so the middle is the lighter
            // colour. Width 21 splits into 10 and 11. Shapes are placed at rect's X and Y inside
            // the bitmap, which line up because the caller passes DisplayRectangle.
            Bitmap b = new Bitmap(rect.Width, rect.Height);
            Graphics b2 = Graphics.FromImage(b);
            Rectangle first = new Rectangle(rect.X, rect.Y, rect.Width / 2, rect.Height);
            Rectangle second = new Rectangle(first.X + first.Width, rect.Y, rect.Width - first.Width, rect.Height);
            LinearGradientBrush brush1 = new LinearGradientBrush(first, _colorBack1, _colorBack2, LinearGradientMode.Horizontal);
            LinearGradientBrush brush2 = new LinearGradientBrush(second, _colorBack2, _colorBack1, LinearGradientMode.Horizontal);

            // create the background
            b2.FillRectangle(brush1, first);
            b2.FillRectangle(brush2, second);
            // create the borders
            Pen border = new Pen(_colorBorder);
            b2.DrawLine(border, rect.X, rect.Y, rect.X, rect.Y + rect.Height - 1);
            b2.DrawLine(border, rect.X + rect.Width - 1, rect.Y, rect.X + rect.Width - 1, rect.Y + rect.Height - 1);

            b2.Dispose();
            g.DrawImageUnscaled(b, rect.Location);
            b.Dispose();
            brush1.Dispose();
            brush2.Dispose();
            border.Dispose();
        }
        #endregion

        #region Overrided
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBackground(e.Graphics);
            DrawScroll(e.Graphics);
            DrawArrows(e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press records the position but doesn't repaint; the marker appears on the next
            // move or paint.
            _mouseDown = true;
            _mouseLoc = e.Location;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _mouseDown = false;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseDown = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_mouseDown)
            {
                // While pressed, every move repaints the whole bar directly, in the same order as
                // OnPaint.
                _mouseLoc = e.Location;
                Graphics g = CreateGraphics();
                DrawBackground(g);
                DrawScroll(g);
                DrawArrows(g);
                g.Dispose();
            }
        }
        #endregion

        #region Properties
        public bool IsMouseDown { get { return _mouseDown; } set { _mouseDown = value; } }
        #endregion


    }
}
