/*
 * Enumerates the five RoundType choices: all, top, bottom, middle or right only.
 */
using System.Windows.Forms;

namespace AudioPlayer.GUI
{
    enum RoundType
    {
        All,
        Top,
        Bottom,
        Middle,
        OnlyRight
    }
}
