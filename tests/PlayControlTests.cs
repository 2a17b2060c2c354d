/*
 * Tests of the play-control plug-in as loaded by Start: each tags copies of files from tests/data,
 * then checks which song becomes Active, how often Changed is raised, that Prev goes back to the
 * previous song, and that the playlist it plays from changes whenever the library activates
 * another one.
 */
using AudioPlayer.Plugin;
using AudioPlayer.Plugin.Storage;
using Xunit;

namespace AudioPlayer.Tests
{
    public class PlayControlTests : Fixture
    {
        private PlayControl PlayControl
        {
            // The cast gives access to Active, which IPlayControl does not declare; it throws if
            // the loaded play control is another class.
            get { return (PlayControl)Config.Plugins.PlayControl; }
        }

        [Fact]
        public void PlayMakesTheSongActiveAndRaisesChangedOnce()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            int changed = 0;
            // The handler fails if it is raised with any song other than alpha, and the count
            // catches a second raise.
            PlayControl.Changed += song => { Assert.Same(alpha, song); changed++; };

            PlayControl.Play(alpha);

            Assert.True(Config.Plugins.HasPlayback);
            Assert.Same(alpha, PlayControl.Active);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void PrevReturnsToTheSongBefore()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            PlayControl.Play(alpha);
            PlayControl.Play(Tag("beta.ogg"));

            PlayControl.Prev();

            Assert.Same(alpha, PlayControl.Active);
        }

        [Fact]
        public void PlayAndNextPlayNothingWithNoPlaylistOrAnEmptyOne()
        {
            Start();
            // With no playlist active, Play and Next are expected not to throw and to leave Active
            // null.
            Config.Library.Activate(null);
            PlayControl.Play();
            PlayControl.Next();
            Assert.Null(PlayControl.Active);

            // A playlist created just now has no songs, so Next still leaves nothing active.
            Config.Library.Activate(Config.Plugins.Storage.CreatePlaylist("New Playlist"));
            PlayControl.Next();
            Assert.Null(PlayControl.Active);
        }

        [Fact]
        public void ThePlaylistFollowsTheShownOne()
        {
            Start();
            ISong alpha = Tag("alpha.ogg");
            // Right after Start the play control is expected to use the library's Collection.
            Config.Plugins.Storage.Put(Config.Library.Collection, alpha);
            Assert.Same(Config.Library.Collection, PlayControl.Playlist);

            IPlaylist playlist = Config.Plugins.Storage.CreatePlaylist("New Playlist");
            Config.Library.Activate(playlist);
            Assert.Same(playlist, PlayControl.Playlist);

            Config.Library.Activate(Config.Library.Collection);
            // The Collection holds only alpha, so Next from no active song must land on it.
            PlayControl.Next();
            Assert.Same(alpha, PlayControl.Active);
        }
    }
}
