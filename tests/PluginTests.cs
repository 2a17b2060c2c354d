/*
 * Tests of plug-in loading. Config.Init is expected to fill one plug-in for each role, and to keep
 * load counts in Plugin.xml from one run to the next. PluginHash keeps only the first entry for
 * each Guid and filters by type. PluginLoader.ReadConfig skips an entry it cannot parse. Load
 * counts a failure, rather than throwing, when a plug-in's constructor throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using AudioPlayer.Plugin;
using Xunit;

namespace AudioPlayer.Tests
{
    public class PluginTests : Fixture
    {
        [Fact]
        public void StartLoadsOnePluginPerRoleAndKeepsTheCountsInPluginXml()
        {
            Config.Init();
            Assert.True(Config.Plugins.HasPlayback);
            Assert.True(Config.Plugins.HasStorage);
            Assert.True(Config.Plugins.HasPlayControl);
            Assert.True(Config.Plugins.HasTagProvider);
            Assert.NotNull(Config.Plugins.Watcher);
            // Five matches the five roles checked above.
            Assert.Equal(5, Config.Plugins.Plugins.Count);

            Config.Plugins.SaveConfig();
            Config.Init();

            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Folder, "Plugin", "Plugin.xml"));
            Assert.Equal(5, doc.DocumentElement.ChildNodes.Count);
            // Each Init counts one load, so after the saved counts are read back and a second Init
            // runs, the highest TotalLoad is 2.
            Assert.Equal(2, Config.Plugins.Plugins.ToArray().Max(p => p.TotalLoad));
        }

        [Fact]
        public void TheFirstRegistrationOfAGuidWins()
        {
            PluginHash hash = new PluginHash();
            PluginBase first = new PluginBase(typeof(DefaultWatcher));
            hash.Add(first);
            // The same type has the same GuidAttribute value, so this entry is dropped and the
            // count stays at 2.
            hash.Add(new PluginBase(typeof(DefaultWatcher)));
            hash.Add(new PluginBase(typeof(PlayControl)));

            Assert.Equal(2, hash.Count);
            Assert.Same(first, hash[typeof(DefaultWatcher).GUID]);
        }

        [Fact]
        public void AnEntryWithABadGuidIsSkippedAndTheOthersAreRead()
        {
            PluginLoader loader = new PluginLoader();
            loader.Plugins.Add(new PluginBase(typeof(DefaultWatcher)));
            // The file is written to the working directory, which the fixture set to Folder, so
            // the path passed at 471 names the same file.
            File.WriteAllText("config.xml", "<?xml version=\"1.0\"?><Plugins>" +
                "<Plugin Guid=\"not a guid\" AutoLoad=\"True\" Loaded=\"9\" Fail=\"9\" />" +
                "<Plugin Guid=\"" + typeof(DefaultWatcher).GUID + "\" AutoLoad=\"true\" Loaded=\"3\" Fail=\"1\" /></Plugins>");

            loader.ReadConfig(Path.Combine(Folder, "config.xml"));

            PluginBase plugin = loader.Plugins[typeof(DefaultWatcher).GUID];
            // The bad-Guid entry's 9s must not reach this plugin; only the valid entry's values
            // count.
            Assert.True(plugin.AutoLoad);
            Assert.Equal(3, plugin.TotalLoad);
            Assert.Equal(1, plugin.TotalFail);
        }

        [Fact]
        public void FindAllOfATypeThatIsNotAPluginGivesNull()
        {
            PluginHash hash = new PluginHash();
            hash.Add(new PluginBase(typeof(DefaultWatcher)));

            // A type that is not a plug-in gives null, not an empty list.
            Assert.Null(hash.FindAll<string>());
            Assert.Single(hash.FindAll<IWatcher>());
        }

        [Fact]
        public void APluginWhoseConstructorThrowsCountsAFailure()
        {
            PluginLoader loader = new PluginLoader();
            PluginBase plugin = new PluginBase(typeof(ThrowingPlugin));

            loader.Load(plugin);

            Assert.False(plugin.Loaded);
            Assert.Equal(1, plugin.TotalFail);
            Assert.Equal(0, plugin.TotalLoad);
        }

        /// <summary>
        /// Its constructor always throws, so every attempt to create it fails.
        /// </summary>
        public class ThrowingPlugin : IPlugin
        {
            public ThrowingPlugin()
            {
                throw new InvalidOperationException();
            }

            public void Dispose()
            {
            }
        }
    }
}
