/*
 * Supplies a fixed palette as read-only properties, where each getter builds a new Color from
 * three RGB components or returns a named system colour on every read, so nothing is cached and
 * there is no state to reset.
 */
using System.Drawing;

namespace AudioPlayer.GUI.Theme
{
    /// <summary>
    /// The default palette: the greys and blues that the list, scroller and splitter already use.
    /// </summary>
    internal class ColorTable
    {
        public Color MenuStripBackground1 { get { return Color.FromArgb(0xC0, 0xC0, 0xC0); } }
        public Color MenuStripBackground2 { get { return Color.FromArgb(0xE8, 0xE8, 0xE8); } }
        public Color ToolStripBackground1 { get { return Color.FromArgb(0xF0, 0xF0, 0xF0); } }
        public Color ToolStripBackground2 { get { return Color.FromArgb(0xD1, 0xD6, 0xDD); } }
        /// <summary>
        /// ToolStripBorder, MusicTreeNodeBorder and PanelMainBorder return the same components but
        /// are separate getters, so changing one border colour leaves the other two as they are.
        /// </summary>
        public Color ToolStripBorder { get { return Color.FromArgb(0x50, 0x75, 0xA7); } }
        public Color MusicTreeBackground { get { return Color.FromArgb(0xF0, 0xF0, 0xF0); } }
        public Color MusicTreeGroupBackground1 { get { return Color.FromArgb(0xE6, 0xE6, 0xE6); } }
        public Color MusicTreeGroupTextNormal { get { return Color.DarkGray; } }
        public Color MusicTreeNodeBackground1 { get { return Color.FromArgb(0xB4, 0xCC, 0xEB); } }
        public Color MusicTreeNodeBackground2 { get { return Color.FromArgb(0x83, 0xA9, 0xD8); } }
        public Color MusicTreeNodeBorder { get { return Color.FromArgb(0x50, 0x75, 0xA7); } }
        public Color MusicTreeNodeTextNormal { get { return Color.DarkGray; } }
        public Color MusicTreeNodeTextSelect { get { return Color.White; } }
        public Color PanelMainBorder { get { return Color.FromArgb(0x50, 0x75, 0xA7); } }
    }
}
