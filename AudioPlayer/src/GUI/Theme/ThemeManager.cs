namespace AudioPlayer.GUI.Theme
{
    /// <summary>
    /// Holds the colour table that the painted controls read.
    /// </summary>
    internal static class ThemeManager
    {
        private static ColorTable _activeColorTable;

        public static void CreateDefault()
        {
            _activeColorTable = new ColorTable();
        }

        public static ColorTable ActiveColorTable
        {
            get { return _activeColorTable; }
        }
    }
}
