/*
 * Builds the main window once, from the constructor: a menu strip, a bar, a transport toolbar and
 * a split whose left side holds the music tree and whose right side holds a panel with the list
 * and a scroller. Toolbar clicks are forwarded to the PlayControl plugin found through Config. The
 * list's drag and wheel events are routed to the list's own handler methods. Every control is kept
 * in a field, and the final layout depends on the order in which controls are added.
 */
using System.Drawing;
using System.Windows.Forms;

using AudioPlayer.GUI;
using AudioPlayer.GUI.Container;
using AudioPlayer.GUI.Main;
using AudioPlayer.GUI.Music;
using AudioPlayer.GUI.Renderer;
using AudioPlayer.GUI.Splitter;

namespace AudioPlayer
{
    /// <summary>
    /// Main window. The Split is a direct child of the form and the MusicTree fills its first
    /// panel, which is the path ListDrag walks to find the playlist a drag is dropped on.
    /// </summary>
    class MainForm : Form
    {
        #region Fields
        private MainMenuStrip _menu;
        private MainBar _bar;
        private ToolStrip _tool;
        private Split _split;
        private MusicTree _tree;
        private MainPanel _panel;
        private GUI.List.ListControl _list;
        private Scroller _scroller;
        #endregion

        #region Initialize
        public MainForm()
        {
            Init();
        }

        private void Init()
        {
            Text = "AudioPlayer";
            Size = new Size(800, 500);

            _menu = new MainMenuStrip();
            _menu.Renderer = new MenuRenderer();
            _bar = new MainBar();
            _tool = new ToolStrip();
            _tool.Renderer = new ToolRenderer();
            // Each button has no text, only an image, and its delegate reads
            // Config.Plugins.PlayControl only when it is clicked, so the plugin is looked up at
            // click time rather than while the window is built.
            _tool.Items.Add(null, Config.Images.PlayerStart, delegate { Config.Plugins.PlayControl.Prev(); });
            _tool.Items.Add(null, Config.Images.PlayerPlay, delegate { Config.Plugins.PlayControl.Play(); });
            _tool.Items.Add(null, Config.Images.PlayerPause, delegate { Config.Plugins.PlayControl.Pause(); });
            _tool.Items.Add(null, Config.Images.PlayerStop, delegate { Config.Plugins.PlayControl.Stop(); });
            _tool.Items.Add(null, Config.Images.PlayerEnd, delegate { Config.Plugins.PlayControl.Next(); });

            _split = new Split();
            _split.Dock = DockStyle.Fill;
            _tree = new MusicTree();
            _tree.Dock = DockStyle.Fill;
            _split.Panel1.Controls.Add(_tree);

            _panel = new MainPanel();
            _panel.Dock = DockStyle.Fill;
            // The one-pixel padding keeps a margin of the panel itself visible around the docked
            // list and scroller.
            _panel.Padding = new Padding(1);
            _list = new GUI.List.ListControl();
            _list.Dock = DockStyle.Fill;
            _list.DragEnter += delegate(object sender, DragEventArgs e) { _list.DragDropEnter(e); };
            _list.DragOver += delegate(object sender, DragEventArgs e) { _list.DragDropOver(e); };
            // The cast on the next line is needed because on ListControl the name MouseWheel
            // refers to the method called inside the handler, so the event can only be reached
            // through the Control base type.
            _list.DragDrop += delegate(object sender, DragEventArgs e) { _list.DragDropDone(e); };
            ((Control)_list).MouseWheel += delegate(object sender, MouseEventArgs e) { _list.MouseWheel(e); };
            _scroller = new Scroller();
            _scroller.Dock = DockStyle.Right;
            // The scroller is added after the list, so by the docking rule noted below it takes
            // its right-hand strip first and the list fills whatever width is left.
            _panel.Controls.Add(_list);
            _panel.Controls.Add(_scroller);
            _split.Panel2.Controls.Add(_panel);

            // The last control added docks first, so the menu ends up on top.
            Controls.Add(_split);
            Controls.Add(_tool);
            Controls.Add(_bar);
            Controls.Add(_menu);
            // Here MainMenuStrip names the Form property rather than the type of _menu, and
            // setting it marks _menu as the form's main menu.
            MainMenuStrip = _menu;
        }
        #endregion
    }
}
