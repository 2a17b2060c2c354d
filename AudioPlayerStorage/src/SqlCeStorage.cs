/*
 * Stores a music library and its playlists in a SQL Server Compact file through the shared
 * SqlCeData connection, and mirrors them in memory as objects the host creates. Setting Host
 * creates the file if it is missing, opens the connection and resets the in-memory lists, so it
 * has to come before the other calls. Read fills Library from a join of the song tables and fills
 * Playlists with headers whose songs are not yet loaded. Load then fills one playlist by matching
 * its PlaylistMap keys against Library. Put stores songs that are not yet present in Items, Songs,
 * Locations and Playcounter, then maps each one to the playlist. Songs and playlists without a key
 * get a new GUID string when first inserted.
 */
namespace AudioPlayer.Storage
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlServerCe;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;
	using AudioPlayer.Plugin;
	using AudioPlayer.Plugin.Storage;

	[Guid("5e61e9e4-74f3-44fe-8b67-ccd6e05b34c5")]
	public class SqlCeStorage : IStorage, IPluginHost, IPlugin, IDisposable
	{
		/// <summary>
		/// Primary playlist that holds the songs Read found; FindSong searches only this, so Load
		/// can match only songs that Read put here.
		/// </summary>
		private IPlaylist _collection;
		/// <summary>
		/// Playlist headers from Read; their songs stay unloaded until Load runs.
		/// </summary>
		private IList<IPlaylist> _playlists;
		private IHost _host;

		/// <summary>
		/// Replaces the library and playlist list with empty instances, so callers lose any earlier
		/// in-memory contents each time Open, Read or the Host setter runs.
		/// </summary>
		private void Init()
		{
			// Needs _host to be set, or this throws; the Host setter sets it before calling here.
			this._collection = this._host.CreatePlaylist(); 
			this._collection.Primary = true;
			this._playlists = new List<IPlaylist>();
		}

		/// <summary>
		/// Creates Plugin\Library.sdf with the tables that the queries name, when it is missing.
		/// </summary>
		private void CreateDatabase()
		{
			// An existing file is left as it is, so table definitions changed here never reach a
			// database that was already created.
			if (File.Exists(Path.Combine("Plugin", "Library.sdf")) == false)
			{
				string[] tables = {
					"CREATE TABLE Items (Item nvarchar(40) PRIMARY KEY)",
					"CREATE TABLE Songs (Item nvarchar(40), Artist nvarchar(255), Album nvarchar(255), Title nvarchar(255), Genre nvarchar(255), Comment nvarchar(255), Length int, Year int, Track int, Disc int)",
					"CREATE TABLE Locations (Item nvarchar(40), Path nvarchar(255))",
					"CREATE TABLE Playcounter (Item nvarchar(40), PlayUser int, PlayAuto int, PlaySkip int)",
					"CREATE TABLE Playlist (Playlist nvarchar(40), Name nvarchar(255), Description nvarchar(255))",
					"CREATE TABLE PlaylistMap (Playlist nvarchar(40), Song nvarchar(40))" };
				// The engine creates the empty file, then a separate connection runs each CREATE
				// TABLE and is closed, because the Host setter opens SqlCeData's own connection
				// afterwards.
				new SqlCeEngine(@"Data Source=Plugin\Library.sdf").CreateDatabase();
				SqlCeConnection connection = new SqlCeConnection(@"Data Source=Plugin\Library.sdf");
				connection.Open();
				foreach (string table in tables)
				{
					new SqlCeCommand(table, connection).ExecuteNonQuery();
				}
				connection.Close();
			}
		}

		private static void AddParameter(SqlCeCommand cmd, string name, object value)
		{
			// Null values become empty strings, so text columns written here never hold NULL and
			// ReadSongs can call GetString on them.
			cmd.Parameters.AddWithValue(name, value ?? string.Empty);
		}

		private void CreateGuid(ISong song)
		{
			StringBuilder build = new StringBuilder(512);
			// A song that arrives with a key not yet in Items keeps that key. Only an empty key
			// gets a new GUID, which the later inserts in CreateSong reuse.
			if (string.IsNullOrEmpty(song.Guid)) song.Guid = Guid.NewGuid().ToString();
			build.Append("INSERT INTO Items (Item) VALUES (");
			build.Append("@Item");
			build.Append(")");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Item", song.Guid);
			cmd.ExecuteNonQuery();
		}

		private void CreateInfo(ISong song)
		{
			StringBuilder build = new StringBuilder(1024);
			// Length, Year, Track and Disc go into int columns, which ReadSongs reads back with
			// GetInt32.
			build.Append("INSERT INTO Songs (Item, Artist, Album, Title, Genre, Comment,Length,Year,Track,Disc) VALUES (");
			build.Append("@Item,");
			build.Append("@Artist,");
			build.Append("@Album,");
			build.Append("@Title,");
			build.Append("@Genre,");
			build.Append("@Comment,");
			build.Append("@Length,");
			build.Append("@Year,");
			build.Append("@Track,");
			build.Append("@Disc)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Item", song.Guid);
			AddParameter(cmd, "@Artist", song.Artist);
			AddParameter(cmd, "@Album", song.Album);
			AddParameter(cmd, "@Title", song.Title);
			AddParameter(cmd, "@Genre", song.Genre);
			AddParameter(cmd, "@Comment", song.Comment);
			AddParameter(cmd, "@Length", song.Length);
			AddParameter(cmd, "@Year", song.Year);
			AddParameter(cmd, "@Track", song.Track);
			AddParameter(cmd, "@Disc", song.Disc);
			cmd.ExecuteNonQuery();
		}

		private void CreatePath(ISong song)
		{
			StringBuilder build = new StringBuilder(1024);
			build.Append("INSERT INTO Locations (Item,Path) VALUES (");
			build.Append("@Item,");
			build.Append("@Path)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Item", song.Guid);
			// When a song has no key, Exists matches on this path, so the same file put again
			// without a key is found instead of inserted twice.
			AddParameter(cmd, "@Path", song.Filename);
			cmd.ExecuteNonQuery();
		}

		private void CreateCounter(ISong song)
		{
			StringBuilder build = new StringBuilder(512);
			// Counts are written as the song holds them now; UpdateSong changes only the Songs
			// row, never this one.
			build.Append("INSERT INTO Playcounter (Item,PlayUser,PlayAuto,PlaySkip) Values (");
			build.Append("@Item,");
			build.Append("@PlayUser,");
			build.Append("@PlayAuto,");
			build.Append("@PlaySkip)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Item", song.Guid);
			AddParameter(cmd, "@PlayUser", song.PlayUser);
			AddParameter(cmd, "@PlayAuto", song.PlayAuto);
			AddParameter(cmd, "@PlaySkip", song.PlaySkip);
			cmd.ExecuteNonQuery();
		}

		private void CreateSong(ISong s, IPlaylist pl)
		{
			// Exists may copy the stored key into s.Guid from a matching path, so the mapping
			// below uses that key. CreateGuid runs first so the three later rows share the key it
			// settles.
			if (Exists(s) == false)
			{
				this.CreateGuid(s);
				this.CreateInfo(s);
				this.CreatePath(s);
				this.CreateCounter(s);
			}

			// The mapping row is added even when the song is already in this playlist, so putting
			// a song twice gives two PlaylistMap rows, and Load adds it once per row.
			string query =  "INSERT INTO PlaylistMap (Playlist,Song) Values (@Playlist,@Song)";
			SqlCeCommand cmd = new SqlCeCommand(query, SqlCeData.Connection);
			AddParameter(cmd, "@Playlist", pl.Guid);
			AddParameter(cmd, "@Song", s.Guid);
			cmd.ExecuteNonQuery();
		}

		private void CreatePlaylist(IPlaylist pl)
		{
			// An empty key means the playlist was never stored, so it gets a new GUID and a row. A
			// playlist with a key only has its name and description rewritten.
			if (string.IsNullOrEmpty(pl.Guid))
			{
				StringBuilder build = new StringBuilder(512);
				build.Append("INSERT INTO Playlist (Playlist,Name,Description) VALUES (");
				pl.Guid = Guid.NewGuid().ToString();
				build.Append("@Playlist,");
				build.Append("@Name,");
				build.Append("@Description)");
				SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
				AddParameter(cmd, "@Playlist", pl.Guid);
				AddParameter(cmd, "@Name", pl.Name);
				AddParameter(cmd, "@Description", pl.Description);
				cmd.ExecuteNonQuery();
			}
			else
			{
				Update(pl);
			}

		}

		/// <summary>
		/// Looks up by key when the song has one, otherwise by file path, where a found song takes
		/// the stored key.
		/// </summary>
		private bool Exists(ISong s)
		{
			// Find by Guid
			if (string.IsNullOrEmpty(s.Guid) == false)
			{
				StringBuilder build = new StringBuilder();
				build.Append("SELECT * FROM Items WHERE (Item = ");
				build.Append("@Item");
				build.Append(")");
				using SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
				AddParameter(cmd, "@Item", s.Guid);
				using SqlCeDataReader rd = cmd.ExecuteReader();
				
				// Returns on the first row, so any match counts and an empty result gives false.
				while (rd.Read())
				{
					return true;
				}

				return false;
			}

			// Find by Location
			else
			{
				StringBuilder build = new StringBuilder();
				build.Append("SELECT * FROM Locations WHERE (Path = ");
				build.Append("@Path");
				build.Append(")");
				using SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
				AddParameter(cmd, "@Path", s.Filename);
				using SqlCeDataReader rd = cmd.ExecuteReader();

				while (rd.Read())
				{
					// Column 0 of Locations is Item, as CreateDatabase defines it, so the song
					// takes the key of the first row with this path.
					s.Guid = rd.GetString(0);
					return true;
				}

				return false;
			}
		}

		private void UpdateSong(ISong song)
		{
			this.UpdateSongInfo(song);
		}

		private void UpdateSongInfo(ISong song)
		{
			StringBuilder build = new StringBuilder(1024);
			build.Append("UPDATE Songs SET ");
			build.Append("Artist = @Artist,");
			build.Append("Album = @Album,");
			build.Append("Title = @Title,");
			build.Append("Genre = @Genre,");
			build.Append("Comment = @Comment,");
			build.Append("Length = @Length,");
			build.Append("Year = @Year,");
			build.Append("Track = @Track,");
			build.Append("Disc = @Disc");
			// A song whose key is in no Songs row changes nothing.
			build.Append(" WHERE (Songs.Item = @Item)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Artist", song.Artist);
			AddParameter(cmd, "@Album", song.Album);
			AddParameter(cmd, "@Title", song.Title);
			AddParameter(cmd, "@Genre", song.Genre);
			AddParameter(cmd, "@Comment", song.Comment);
			AddParameter(cmd, "@Length", song.Length);
			AddParameter(cmd, "@Year", song.Year);
			AddParameter(cmd, "@Track", song.Track);
			AddParameter(cmd, "@Disc", song.Disc);
			AddParameter(cmd, "@Item", song.Guid);
			cmd.ExecuteNonQuery();
		}

		private void UpdateSongCounter(ISong song)
		{
		}
		private void UpdateSongLocation(ISong song)
		{
		}

		private void ReadSongs()
		{
			// The inner joins keep only items that have a row in all four tables, so a song
			// missing any one of them is not read.
			string query = "SELECT Items.Item, Songs.Artist, Songs.Album, Songs.Title, \r\n\t\t\tSongs.Genre, Songs.Comment,Songs.Length,Songs.Year,Songs.Track,Songs.Disc,Locations.Path,\r\n\t\t\tPlayCounter.PlayUser,PlayCounter.PlayAuto,PlayCounter.PlaySkip FROM Items INNER JOIN Locations ON Items.Item = Locations.Item INNER JOIN Songs ON Items.Item = Songs.Item INNER JOIN Playcounter ON Items.Item = Playcounter.Item";
			using SqlCeCommand cmd = new SqlCeCommand(query, SqlCeData.Connection);
			// Any error, such as a NULL reaching GetString or GetInt32, stops reading without a
			// trace and leaves Library with the songs read so far.
			try
			{
				using SqlCeDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					ISong s = _host.CreateSong();
					s.Guid = dr.GetString(0);
					s.Artist = dr.GetString(1);
					s.Album = dr.GetString(2);
					s.Title = dr.GetString(3);
					s.Genre = dr.GetString(4);
					s.Comment = dr.GetString(5);
					s.Length = dr.GetInt32(6);
					s.Year = dr.GetInt32(7);
					s.Track = dr.GetInt32(8);
					s.Disc = dr.GetInt32(9);
					s.Filename = dr.GetString(10);
					s.PlayUser = dr.GetInt32(11);
					s.PlayAuto = dr.GetInt32(12);
					s.PlaySkip = dr.GetInt32(13);
					// Adds to the primary playlist that Init has just recreated, because Read
					// calls Init first.
					this.Library.Add(s);
				}
			}
			catch { }
		}

		private void ReadPlaylist()
		{
			string query = "SELECT Playlist,Name,Description FROM Playlist";
			using SqlCeCommand cmd = new SqlCeCommand(query, SqlCeData.Connection);
			using SqlCeDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				IPlaylist pl = _host.CreatePlaylist();
				pl.Guid = dr.GetString(0);
				pl.Name = dr.GetString(1);
				pl.Description = !dr.IsDBNull(2) ? dr.GetString(2) : null;
				pl.Primary = false;
				// Loaded set to false makes Put call Load before it appends songs.
				pl.Loaded = false;
				Playlists.Add(pl);
			}
		}

		private void ReadPlaylist(IPlaylist pl)
		{
			if (pl != null && string.IsNullOrEmpty(pl.Guid) == false)
			{
				string query = "SELECT Song FROM PlaylistMap WHERE (Playlist = @Playlist)";
				using SqlCeCommand cmd = new SqlCeCommand(query, SqlCeData.Connection);
				AddParameter(cmd, "@Playlist", pl.Guid);
				using SqlCeDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					string guid = dr.GetString(0);
					// Keys with no song in Library, for example songs the ReadSongs join left out,
					// are dropped without notice.
					if (string.IsNullOrEmpty(guid) == false)
					{
						var song = this.FindSong(guid);
						if (song != null) pl.Add(song);
					}
				}
			}

			// The playlist counts as loaded even when it had no key, so Put will not try to load
			// it again.
			pl.Loaded = true;
		}

		private void UpdatePlaylistInfo(IPlaylist playlist)
		{
			StringBuilder build = new StringBuilder();
			build.Append("UPDATE Playlist SET ");
			build.Append("Name = @Name,");
			build.Append("Description = @Description");
			build.Append(" WHERE (Playlist = @Playlist)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Name", playlist.Name);
			AddParameter(cmd, "@Description", playlist.Description);
			AddParameter(cmd, "@Playlist", playlist.Guid);
			cmd.ExecuteNonQuery();
		}

		private ISong FindSong(string guid)
		{

			// Linear scan, so loading m songs against a library of n costs up to m times n
			// comparisons.
			for (int i = 0; i < this.Library.Count; i++)
			{
				if (this.Library[i].Guid == guid) return this.Library[i];
			}
			return null;
		}

		public void Open()
		{
			// Only resets the in-memory lists; the Host setter already opened the connection.
			this.Init();
		}

		public void Close()
		{
		}

		public void Read()
		{
			// Discards the previous lists first, so objects kept from an earlier Read are no
			// longer in Library or Playlists. OnUpdate fires only after both reads finish.
			this.Init();
			this.ReadSongs();
			this.ReadPlaylist();
			this.RaiseUpdate();
		}

		public void Load(IPlaylist pl)
		{
			// The library is kept, so FindSong matches the playlist's songs against it.
			this.ReadPlaylist(pl);
		}

		public void Delete(IPlaylist playlist)
		{
			StringBuilder build = new StringBuilder();
			// The playlist row is removed, and then its PlaylistMap rows.
			build.Append("DELETE Playlist WHERE (Playlist = @Playlist)");
			SqlCeCommand cmd = new SqlCeCommand(build.ToString(), SqlCeData.Connection);
			AddParameter(cmd, "@Playlist", playlist.Guid);
			cmd.ExecuteNonQuery();
			cmd = new SqlCeCommand("DELETE PlaylistMap WHERE (Playlist = @Playlist)", SqlCeData.Connection);
			AddParameter(cmd, "@Playlist", playlist.Guid);
			cmd.ExecuteNonQuery();
		}

		public void Put(IPlaylist playlist, params ISong[] songs)
		{
			// Loading first makes the playlist hold its stored songs before the new ones are
			// appended, which keeps it in step with PlaylistMap.
			if (playlist.Loaded == false) this.Load(playlist);
			foreach (ISong s in songs)
			{
				this.CreateSong(s, playlist);
				playlist.Add(s);
			}
		}

		public void Put(params IPlaylist[] playlists)
		{
		}

		public void Update(ISong song)
		{
			this.UpdateSong(song);
		}

		public void Update(IPlaylist playlist)
		{
			this.UpdatePlaylistInfo(playlist);
		}

		public IPlaylist CreatePlaylist(string name)
		{
			// Without a host there is nothing to create a playlist with, so null is returned and
			// no row is written.
			if (_host != null)
			{
				var pl = _host.CreatePlaylist();
				pl.Name = name;
				this.CreatePlaylist(pl);
				// A playlist inserted with a new key has no PlaylistMap rows yet, so there is
				// nothing to load.
				pl.Loaded = true;
				return pl;
			}
			return null;
		}

		public IList<ISong> GetSongs()
		{
			return null;
		}

		public event EventHandler OnUpdate;
		public IList<IPlaylist> Playlists
		{
			get { return _playlists; }
		}

		protected void RaiseUpdate()
		{
			if (OnUpdate != null) OnUpdate.Invoke(this, EventArgs.Empty);
		}

		public IPlaylist Library
		{
			get { return _collection; }
		}

		public bool Valid
		{
			// Reflects only whether the shared connection is open; it is false, for example, when
			// Library.sdf could not be opened.
			get { return SqlCeData.Ready; }
		}

		public void Dispose()
		{
			// The connection is static, so disposing any instance closes it for all of them.
			SqlCeData.Close();
		}


		public IHost Host
		{
			get { return _host; }
			set 
			{ 
				// Order matters: the file must exist before SqlCeData.Open, which opens nothing
				// when it is missing, and Init needs the host that was just set.
				_host = value;
				this.CreateDatabase();
				SqlCeData.Open();
				this.Init();
			}
		}
	}
}
