/*
 * Orders ListItem objects by ascending Index, returning 0 for the same reference or equal indices.
 * For example, items with indices 3 and 7 compare as -1.
 */
using System;
using System.Collections.Generic;

namespace AudioPlayer.GUI.List
{
    internal class ListSort : Comparer<ListItem>
    {
        public override int Compare(ListItem x, ListItem y)
        {
            if (x != y && x.Index != y.Index)
                if (x.Index > y.Index)
                    return 1;
                else
                    return -1;
            else
                return 0;
        }
    }
}
