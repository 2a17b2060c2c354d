/*
 * A SplitContainer with a 1 px splitter painted in a solid colour, double-buffered through its
 * control styles. Each paint fills a bitmap one pixel wider than SplitterRectangle and draws it at
 * the splitter's location, except in the designer.
 */
using System.Windows.Forms;
using System.Drawing;

namespace AudioPlayer.GUI.Splitter
{
    internal class Split : SplitContainer
    {
        #region Fields
        private Color _colorSplit;
        #endregion

        #region Initialize
        public Split()
        {
            Init();
        }

        private void Init()
        {
            InitControl();
            InitStyle();
        }

        private void InitControl()
        {
            SplitterWidth = 1;
            ResizeRedraw = true;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        private void InitStyle()
        {
            _colorSplit = Color.FromArgb(0x50, 0x75, 0xA7);
        }
        #endregion

        #region Drawing
        private void Draw(Graphics g)
        {
            // The extra pixel makes a 1 px splitter paint as a 2 px band.
            Bitmap b = new Bitmap(SplitterRectangle.Width + 1, SplitterRectangle.Height);
            SolidBrush brush = new SolidBrush(_colorSplit);
            Graphics g2 = Graphics.FromImage(b);
            g2.FillRectangle(brush, new Rectangle(0, 0, SplitterRectangle.Width + 1, SplitterRectangle.Height));
            g.DrawImage(b, SplitterRectangle.Location);
            brush.Dispose();
            g2.Dispose();
            b.Dispose();
        }
        #endregion

        #region Overrides
        protected override void OnPaint(PaintEventArgs e)
        {
            // In the designer, the splitter gets no custom fill.
            if (!DesignMode)
            {
                Draw(e.Graphics);
            }
        }
        #endregion


    }
}
