/*
 * Holds one process-wide SQL Server Compact connection to Plugin\Library.sdf, relative to the
 * working directory, and opens it only when that file already exists. Ready is true only while the
 * connection is open.
 */
namespace AudioPlayer.Storage
{
    using System.Data.SqlServerCe;
	using System.IO;
	using System.Data;

    public static class SqlCeData
    {
        private static SqlCeConnection _connection;
        public static void Open()
        {
            try
            {
				// Any failure is swallowed, which leaves the connection null or closed, so Ready
				// returns false.
				if (File.Exists(Path.Combine("Plugin", "Library.sdf")))
				{
					_connection = new SqlCeConnection(@"Data Source=Plugin\Library.sdf");
					_connection.Open();
				}
            }
			catch { }
        }

        public static void Close()
        {
            if (SqlCeData.Ready) _connection.Close();
        }
        
        public static SqlCeConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        public static bool Ready
        {
            get
            {
                if (_connection != null && _connection.State == ConnectionState.Open)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
