/*
 * Tests the library and storage plugins end to end. Each test calls Start, acts through
 * Config.Library or Config.Plugins.Storage, and often calls Restart so that it checks what comes
 * back from the store rather than from memory. Rows counts rows straight from the SQLite file
 * under Folder, and Stored finds a playlist by name. Start, Restart, Copy, Tag and Folder are
 * inherited from Fixture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AudioPlayer.Plugin.Storage;
using Mono.Data.Sqlite;
using Xunit;

namespace AudioPlayer.Tests
{
    public class LibraryTests : Fixture
    {
        /// <summary>
        /// Each call opens a new connection, so it sees whatever has been written to the file at
        /// that moment, which the polling loop below relies on. COUNT(*) comes back as a long,
        /// hence the cast.
        /// </summary>
        private long Rows(string table)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Folder, "Plugin", "Library.sdf")))
            {
                connection.Open();
                return (long)new SqliteCommand("SELECT COUNT(*) FROM " + table, connection).ExecuteScalar();
            }
        }

        private IPlaylist Stored(string name)
        {
            // Gives null when no playlist has the name, which is how the rename test shows the old
            // name has gone. If two playlists share a name, the first one wins.
            return Config.Library.Playlists.FirstOrDefault(p => p.Name == name);
        }

        [Fact]
        public void DroppedFilesAreTaggedAndAddedAndOtherFilesAreLeftOut()
        {
            Start();

            // Unlike the folder test there is no waiting here, so the assertions expect Scan of
            // single files to have filled Active in order (alpha, then beta) by the time it
            // returns. The .txt file is not counted.
            Config.Library.Scan(new[] { Copy("alpha.ogg"), Copy("beta.ogg"), Copy("notes.txt") });

            Assert.Equal(2, Config.Library.Active.Count);
            Assert.Equal("Alpha Song", Config.Library.Active[0].Title);
            Assert.Equal("Tester", Config.Library.Active[0].Artist);
            Assert.Equal(2, Config.Library.Active[1].Length);
        }

        [Fact]
        public void ADroppedFolderIsScannedStoredOnceAndShownAfterARestart()
        {
            Start();
            Copy("alpha.ogg", "music");
            // The song and the text file sit in a subfolder, so the count of two shows that Scan
            // goes into subfolders and skips files that are not audio.
            Copy("untitled.ogg", Path.Combine("music", "sub"));
            Copy("notes.txt", Path.Combine("music", "sub"));

            Config.Library.Scan(new[] { Path.Combine(Folder, "music") });
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms for up to 10 s until both songs have rows. A timeout does not fail
            // the loop itself; the count assertion below catches it instead. The further 200 ms
            // gives time for anything that follows those writes.
            while (Rows("Items") < 2 && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            Thread.Sleep(200);

            Assert.Equal(2, Config.Library.Active.Count);
            Restart();
            Assert.Equal(2, Config.Library.Active.Count);
            // Contains is used because the test does not fix the order of the two songs after a
            // restart.
            Assert.Contains(Config.Library.Active[0].Title, new[] { "Alpha Song", "untitled" });
        }

        [Fact]
        public void ANewPlaylistIsStored()
        {
            Start();

            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");
            Restart();

            // Comparing Guid rather than only the name shows that the stored playlist is the same
            // record that was created.
            Assert.Equal(playlist.Guid, Stored("New Playlist").Guid);
        }

        [Fact]
        public void ARenameIsStored()
        {
            Start();
            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");

            playlist.Name = "Road";
            Config.Plugins.Storage.Update(playlist);
            Restart();

            Assert.Null(Stored("New Playlist"));
            Assert.NotNull(Stored("Road"));
        }

        [Fact]
        public void SongsPutIntoAPlaylistShowWhenItIsOpenedAlsoAfterARestart()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            ISong beta = Tag("beta.ogg");
            // The songs are put into the library collection first, which is why Active holds two
            // songs again after the restart.
            Config.Plugins.Storage.Put(Config.Library.Collection, alpha, beta);
            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");

            Config.Plugins.Storage.Put(playlist, beta);
            Config.Library.Activate(playlist);
            // Before the restart the same object comes back. After it, the objects are rebuilt, so
            // only the Guid can be compared.
            Assert.Same(beta, Config.Library.Active[0]);

            Restart();
            Assert.Equal(2, Config.Library.Active.Count);
            Config.Library.Activate(Stored("New Playlist"));
            Assert.Equal(1, Config.Library.Active.Count);
            Assert.Equal(beta.Guid, Config.Library.Active[0].Guid);
            // Activating null clears Active to null instead of going back to the library.
            Config.Library.Activate(null);
            Assert.Null(Config.Library.Active);
        }

        [Fact]
        public void ADeletedPlaylistDoesNotComeBack()
        {
            Start();
            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");

            Config.Plugins.Storage.Delete(playlist);
            Restart();

            // Empty shows that the library collection itself is not listed among Playlists.
            Assert.Empty(Config.Library.Playlists);
        }

        [Fact]
        public void ASongIsStoredOnceAndFoundByGuidOrElseByPath()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");

            Config.Plugins.Storage.Put(Config.Library.Collection, alpha);
            Config.Plugins.Storage.Put(playlist, alpha);
            // A fresh read with no Guid forces Put to match the song by Filename. It then reuses
            // the existing row and copies alpha's Guid onto samePath.
            ISong samePath = Config.Plugins.TagProvider.Read(alpha.Filename);
            samePath.Guid = null;
            Config.Plugins.Storage.Put(playlist, samePath);

            Assert.Equal(1, Rows("Items"));
            Assert.Equal(1, Rows("Songs"));
            // There is one map row per Put (collection plus alpha, playlist plus alpha, playlist
            // plus samePath), so 3, while the song itself is stored once.
            Assert.Equal(3, Rows("PlaylistMap"));
            Assert.Equal(alpha.Guid, samePath.Guid);
        }

        [Fact]
        public void TitlesAndPathsAreStoredAsTheyAreAndANullTitleAsEmpty()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            // The apostrophes in the path and the title check that both survive the round trip
            // unchanged.
            alpha.Filename = Path.Combine(Folder, "Don't.ogg");
            alpha.Title = "Don't Stop";
            ISong beta = Tag("beta.ogg");
            beta.Title = null;

            Config.Plugins.Storage.Put(Config.Library.Collection, alpha, beta);
            Restart();

            // OrderBy on a bool puts false before true, so alpha ends up at index 0 and beta at
            // index 1.
            ISong[] stored = Enumerable.Range(0, 2).Select(i => Config.Library.Active[i]).OrderBy(s => s.Guid == beta.Guid).ToArray();
            Assert.Equal("Don't Stop", stored[0].Title);
            Assert.Equal(alpha.Filename, stored[0].Filename);
            Assert.Equal("", stored[1].Title);
        }

        [Fact]
        public void TheTagProviderFallsBackToTheFileNameAndGivesNullForAFileItCannotRead()
        {
            Start();

            // A file with no title tag takes its title from the file name without the extension,
            // and a file that cannot be read gives null.
            Assert.Equal("untitled", Tag("untitled.ogg").Title);
            Assert.Null(Tag("notes.txt"));
        }
    }
}
