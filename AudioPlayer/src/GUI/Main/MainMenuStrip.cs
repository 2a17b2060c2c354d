/*
 * A menu strip that drags its form when pressed on empty strip space. OnMouseDown records the
 * press point and captures the mouse when no item is hit. OnMouseMove then shifts the form by the
 * cursor's distance from that point, and OnMouseUp clears the point and releases capture.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using AudioPlayer.GUI.Renderer;
using AudioPlayer.GUI.Theme;

namespace AudioPlayer.GUI.Main
{
    internal class MainMenuStrip : MenuStrip
    {
        /// <summary>
        /// Press point in strip coordinates. Point.Empty means no drag, so a press at exactly (0,0)
        /// does not move the form.
        /// </summary>
        private Point _lastMouseDown;

        private void MoveForm()
        {
            Form form = FindForm();
            if (form != null && _lastMouseDown != Point.Empty)
            {
                Point p = PointToScreen(_lastMouseDown);

                // Example: the press was at (10,5) and the strip's origin is at screen (200,100),
                // so p is (210,105). A cursor at (215,108) moves the form by (5,3). Because the
                // strip moves with the form, p is recomputed on the next move and only the new
                // offset is applied.
                int diffX = Control.MousePosition.X - p.X;
                int diffY = Control.MousePosition.Y - p.Y;

                form.Location = new Point(form.Location.X + diffX, form.Location.Y + diffY);
            }
        }

        protected override void OnMouseDown(MouseEventArgs mea)
        {
            ToolStripItem item = GetItemAt(mea.Location);
            if (item == null)
            {
                _lastMouseDown = mea.Location;
                Capture = true;
            }
            else
            {
                // A press on an item clears the drag point and leaves normal menu handling to the
                // base class.
                _lastMouseDown = Point.Empty;
                base.OnMouseDown(mea);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mea)
        {
            _lastMouseDown = Point.Empty;
            Capture = false;
            base.OnMouseUp(mea);
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            MoveForm();
            base.OnMouseMove(mea);
        }
    }
}
