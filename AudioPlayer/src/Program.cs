/*
 * Initializes Config, runs plugin discovery through a PluginHost, shows MainForm until it closes,
 * then saves the plugin settings.
 */
using System;
using System.Windows.Forms;
using AudioPlayer.Plugin;

namespace AudioPlayer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Config.Init();

            PluginHost host = new PluginHost();
            host.Find<IPlugin>();

            // This has to run before any window is created, which is why it comes ahead of
            // Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.EnableVisualStyles();

            Application.Run(new MainForm());

            // Application.Run blocks, so this only runs after the main form has closed.
            Config.Plugins.SaveConfig();
        }
    }
}
