/*
 * Paints tool strips with a top-to-bottom gradient from ToolStripBackground1 to
 * ToolStripBackground2 of the active theme. In place of a full border it draws one line in
 * ToolStripBorder along the bottom. Separators and button backgrounds are passed to the
 * professional renderer unchanged.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using AudioPlayer.GUI.Theme;

namespace AudioPlayer.GUI.Renderer
{
	internal class ToolRenderer : ToolStripProfessionalRenderer
	{
		public ToolRenderer()
			: base()
		{
			// Turning off RoundedEdges gives the strip square corners in the base renderer.
			RoundedEdges = false;
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			LinearGradientBrush b = new LinearGradientBrush(e.AffectedBounds, ThemeManager.ActiveColorTable.ToolStripBackground1,
                                                                              ThemeManager.ActiveColorTable.ToolStripBackground2,
                                                                              LinearGradientMode.Vertical);

			e.Graphics.FillRectangle(b, e.AffectedBounds);
			b.Dispose();
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			Pen p = new Pen(ThemeManager.ActiveColorTable.ToolStripBorder);
			// Bottom is one past the last row, so a strip 25 pixels high starting at y 0 gets its
			// line at y 24.
			e.Graphics.DrawLine(p, e.AffectedBounds.Left, e.AffectedBounds.Bottom - 1,
                                                                                        e.AffectedBounds.Right, e.AffectedBounds.Bottom - 1);
			p.Dispose();
		}

		protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
		{
			base.OnRenderSeparator(e);
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			base.OnRenderButtonBackground(e);
		}
	}
}
