/*
 * Context menu offering New Playlist and Delete, split by a separator, with the image margin
 * hidden outside the designer.
 */
using System.Windows.Forms;

namespace AudioPlayer.GUI.Music
{    
    class MusicContext : ContextMenuStrip
    {
        ToolStripMenuItem _new;
        ToolStripSeparator _sep;
        ToolStripMenuItem _delete;

        public MusicContext()
        {
            _new = new ToolStripMenuItem("New Playlist");
            _sep = new ToolStripSeparator();
            _delete = new ToolStripMenuItem("Delete");

            // The order of these calls is the order shown: new, separator, delete.
            Items.Add(_new);
            Items.Add(_sep);
            Items.Add(_delete);

            if (!DesignMode)
                ShowImageMargin = false;
        }

        /// <summary>
        /// The setters replace only the field; Items still holds the entries added in the
        /// constructor.
        /// </summary>
        public ToolStripMenuItem ItemNew
        {
            get { return _new; }
            set { _new = value; }
        }

        public ToolStripSeparator ItemSeperatorFirst
        {
            get { return _sep; }
            set { _sep = value; }
        }

        public ToolStripMenuItem ItemDelete
        {
            get { return _delete; }
            set { _delete = value; }
        }
    }
}
