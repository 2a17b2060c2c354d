/*
 * Paints the menu strip with colours from ThemeManager.ActiveColorTable. The strip background is a
 * left-to-right gradient between MenuStripBackground1 and MenuStripBackground2. A selected
 * top-level item gets its own vertical gradient, while items on drop-downs are left to the
 * professional renderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using AudioPlayer.GUI.Theme;

namespace AudioPlayer.GUI.Renderer
{
    internal class MenuRenderer : ToolStripProfessionalRenderer
    {
        #region Constructor
        public MenuRenderer()
            : base()
        {

        }
        #endregion

        #region Overrides
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {

            // Horizontal mode blends from MenuStripBackground1 at the left edge of the affected
            // bounds to MenuStripBackground2 at the right.
            LinearGradientBrush b = new LinearGradientBrush(e.AffectedBounds,
                                                            ThemeManager.ActiveColorTable.MenuStripBackground1,
                                                            ThemeManager.ActiveColorTable.MenuStripBackground2,
                                                            LinearGradientMode.Horizontal);
            
            e.Graphics.FillRectangle(b, e.AffectedBounds);

            b.Dispose();
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // The item's content rectangle is extended 2 pixels downward, so the highlight reaches
            // further toward the strip's lower edge than the content area alone.
            Rectangle r = new Rectangle(e.Item.ContentRectangle.X, e.Item.ContentRectangle.Y, e.Item.ContentRectangle.Width, e.Item.ContentRectangle.Height + 2);

            // Top-level items that are not selected get no background here, so the strip gradient
            // shows through them.
            if (!e.Item.IsOnDropDown)
            {
                if (e.Item.Selected)
                {

                    // The highlight runs top to bottom from MenuStripBackground1 to
                    // ToolStripBackground2, mixing menu and tool strip colours.
                    LinearGradientBrush b = new LinearGradientBrush(r, ThemeManager.ActiveColorTable.MenuStripBackground1,
                                                                        ThemeManager.ActiveColorTable.ToolStripBackground2,
                                                                        LinearGradientMode.Vertical);
                    // The pen uses the gradient brush, so the one-pixel line at the highlight's
                    // left edge carries the same vertical blend.
                    Pen p = new Pen(b);

                    e.Graphics.FillRectangle(b, r);
                    e.Graphics.DrawLine(p, new Point(r.Left, r.Top), new Point(r.Left, r.Bottom));

                    p.Dispose();
                    b.Dispose();
                }
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        #endregion
    }
}
