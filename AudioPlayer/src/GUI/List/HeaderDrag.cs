/*
 * Declares the list header kinds and the three sort states a header can take.
 */
using System.Windows.Forms;

namespace AudioPlayer.GUI.List
{
    enum HeaderType
    {
        Nr,
        Track,
        Time,
        Rating
    }

    enum HeaderSort
    {
        Default,
        Desc,
        Asc
    }
}
