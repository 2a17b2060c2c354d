/*
 * Paints the bar each time the control repaints: OnPaint calls Draw, which first fills the whole
 * DisplayRectangle with the grey gradient and then paints the search strip over it, so the strip
 * must be drawn second to stay visible. SearchBarStart moves the strip's left edge, and its setter
 * does not invalidate, so a new value shows only on the next paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AudioPlayer.GUI.Main
{
    /// <summary>
    /// Top-docked bar that paints a vertical grey gradient with a lighter search strip along the
    /// bottom 20 pixels.
    /// </summary>
    class MainBar : Control
    {
        private Color _colorBackground1;
        private Color _colorBackground2;

        private Color _colorSearchBg1;
        private Color _colorSearchBg2;

        /// <summary>
        /// Default left edge of the search strip, in pixels from the bar's left side.
        /// </summary>
        private int _searchBarStart = 100;

        public MainBar ( )
        {
            Init( );
        }

        private void Init ( )
        {
            InitStyle( );
            InitControl( );
        }

        private void InitStyle ( )
        {
            // Vertical mode runs from the first colour at the top to the second at the bottom, so
            // the bar lightens downward.
            _colorBackground1 = Color.FromArgb( 192, 192, 192 );
            _colorBackground2 = Color.FromArgb( 232, 232, 232 );

            _colorSearchBg1 = Color.FromArgb( 232, 232, 232 );
            _colorSearchBg2 = Color.FromArgb( 242, 242, 242 );
        }

        private void InitControl ( )
        {
            // Height 60 keeps room for the search strip drawn at y 40 to 60.
            MinimumSize = new Size( 100, 60 );
            Dock = DockStyle.Top;
        }

        private void Draw ( Graphics g )
        {
            DrawBackground( g );
            DrawSearchBar( g );
        }

        private void DrawBackground ( Graphics g )
        {
            var background = new LinearGradientBrush(DisplayRectangle, 
                _colorBackground1, _colorBackground2, LinearGradientMode.Vertical);
            g.FillRectangle( background, DisplayRectangle );
            background.Dispose( );
        }

        private void DrawSearchBar ( Graphics g )
        {
            // The strip starts at SearchBarStart.
            Rectangle bar = new Rectangle(_searchBarStart, 40, Width - _searchBarStart, 20);
            // With Width 400 and start 100, the strip covers x 100 to 400, width 300.
            var background = new LinearGradientBrush(bar, _colorSearchBg1, _colorSearchBg2, LinearGradientMode.Vertical);
            g.FillRectangle( background, bar );
            // A new brush is made on every paint, so each one is disposed once its fill is done.
            background.Dispose( );
        }

        protected override void OnPaint ( PaintEventArgs e )
        {
            Draw( e.Graphics );
        }

        public int SearchBarStart
        {
            get
            {
                return _searchBarStart;
            }
            set
            {
                _searchBarStart = value;
            }
        }
    }
}
