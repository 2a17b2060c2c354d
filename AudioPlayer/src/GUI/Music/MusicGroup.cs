/*
 * A titled group of music nodes whose text, node list and bounds are kept in BaseEntity's table.
 * GroupHeight adds the group's own height to the height of each node, for layout.
 */
using System.Collections.Generic;

using System.Drawing;

using AudioPlayer.Plugin.Storage;

using _IPlaylist = AudioPlayer.Plugin.Storage.IPlaylist;
using _ISong = AudioPlayer.Plugin.Storage.ISong;
using AudioPlayer.Entity;

namespace AudioPlayer.GUI.Music
{
    class MusicGroup : BaseEntity
    {
        public MusicGroup(string text)
        {
            Text = text;
            // A fresh group starts with an empty list and empty bounds, so its GroupHeight is 0.
            Nodes = new List<MusicNode>();            
        }

        public string Text
        {
            get { return GetValue<string>("Text"); }
            set { SetValue<string>("Text", value); }
        }

        public IList<MusicNode> Nodes
        {
            get { return GetValue<IList<MusicNode>>("Nodes"); }
            set { SetValue<IList<MusicNode>>("Nodes", value); }
        }

        public Rectangle Bounds
        {
            get { return GetValue<Rectangle>("Bounds"); }
            set { SetValue<Rectangle>("Bounds", value); }
        }

        public int GroupHeight
        {
            get
            {
                // Example: a group 20 high with three nodes of 18 each gives 20 + 54 = 74.
                int totalHeight = Bounds.Height;

                if (Nodes != null && Nodes.Count > 0)
                {
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        totalHeight += Nodes[i].Bounds.Height;
                    }
                }

                return totalHeight;
            }
        }
    }
}
