/*
 * Declares the storage plugin contract and the playlist and song shapes that pass through it. A
 * storage exposes one library playlist and a list of other playlists, raises OnUpdate, reads its
 * store, loads the songs of a single playlist, and puts songs into playlists, updates them or
 * deletes them. IPicture and IUserSettings declare no members.
 */
using System;
using System.Collections.Generic;

namespace AudioPlayer.Plugin.Storage
{
    public interface IStorage : IPlugin
    {
        event EventHandler OnUpdate;
        IPlaylist Library { get; }
        IList<IPlaylist> Playlists { get; }
        void Read();
        void Load(IPlaylist pl);
        /// <summary>
        /// Because songs is a params array, callers can pass several songs at once, as in
        /// Put(collection, alpha, beta).
        /// </summary>
        void Put(IPlaylist playlist, params ISong[] songs);
        void Delete(IPlaylist playlist);
        void Update(IPlaylist playlist);
        IPlaylist CreatePlaylist(string name);
    }

    public interface IPlaylist
    {
        string Guid { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        bool Loaded { get; set; }
        bool Primary { get; set; }
        int Count { get; }
        ISong this[int index] { get; }
        void Add(ISong song);
    }

    public interface ISong
    {
        string Guid { get; set; }
        string Filename { get; set; }
        string Artist { get; set; }
        string Title { get; set; }
        string Album { get; set; }
        string Genre { get; set; }
        string Comment { get; set; }
        int Track { get; set; }
        int Disc { get; set; }
        int Year { get; set; }
        /// <summary>
        /// Rating and Valid have no setter, so callers can only read them.
        /// </summary>
        int Rating { get; }
        int Length { get; set; }
        int PlayAuto { get; set; }
        int PlayUser { get; set; }
        int PlaySkip { get; set; }
        bool Valid { get; }
    }

    public interface IPicture
    {
    }

    public interface IUserSettings
    {
    }
}
