/*
 * Draws a one-pixel border around the panel in the active theme's PanelMainBorder colour. OnPaint
 * hands its Graphics to Draw before base painting runs, and skips the border in design mode.
 */
using System.Windows.Forms;
using System.Drawing;

using AudioPlayer.GUI.Theme;

namespace AudioPlayer.GUI.Container
{
    internal class MainPanel : Panel
    {
        #region Constructor
        public MainPanel()
        {
            Init();
        }
        #endregion

        #region Methods

        private void Init()
        {
            if (!DesignMode)
            {

            }
        }

        private void Draw(Graphics g)
        {
            Pen p = new Pen(ThemeManager.ActiveColorTable.PanelMainBorder);
            // Width - 1 and Height - 1 keep the right and bottom edges inside the client area, so
            // a 100 by 50 panel gets a border from (0,0) to (99,49).
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            g.DrawRectangle(p, r);
            p.Dispose();
        }
        #endregion

        #region Overriding

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!DesignMode)
            {
                Draw(e.Graphics);
            }

            base.OnPaint(e);
        }
        #endregion
    }
}
