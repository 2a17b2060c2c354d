// Stand-in for SQL Server Compact's System.Data.SqlServerCe, which exists only on Windows. It hands
// the work to SQLite through Mono.Data.Sqlite, on the file that the data source names, and turns
// the few SQL Server Compact forms that SQLite does not take into SQLite's.
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        private SqliteConnection _connection;

        public SqlCeConnection(string connectionString)
        {
            _connection = new SqliteConnection("Data Source=" + SqlCeEngine.FileName(connectionString));
        }

        public void Open()
        {
            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        public ConnectionState State
        {
            get { return _connection.State; }
        }

        internal SqliteConnection Connection
        {
            get { return _connection; }
        }
    }

    public class SqlCeEngine
    {
        private string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(FileName(_connectionString));
        }

        /// <summary>
        /// The file behind "Data Source=…", with the backslashes that native SQLite does not map.
        /// </summary>
        internal static string FileName(string connectionString)
        {
            string source = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            return source.Trim().Replace('\\', IO.Path.DirectorySeparatorChar);
        }
    }

    public class SqlCeCommand : IDisposable
    {
        private SqliteCommand _command;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            // SQL Server Compact takes DELETE without FROM; SQLite does not.
            commandText = Regex.Replace(commandText, @"^\s*DELETE\s+(?!FROM\b)", "DELETE FROM ", RegexOptions.IgnoreCase);
            _command = new SqliteCommand(commandText, connection != null ? connection.Connection : null);
        }

        public SqlCeParameterCollection Parameters
        {
            get { return new SqlCeParameterCollection(_command.Parameters); }
        }

        public int ExecuteNonQuery()
        {
            return _command.ExecuteNonQuery();
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(_command.ExecuteReader());
        }

        public void Dispose()
        {
            _command.Dispose();
        }
    }

    public class SqlCeParameterCollection
    {
        private SqliteParameterCollection _parameters;

        internal SqlCeParameterCollection(SqliteParameterCollection parameters)
        {
            _parameters = parameters;
        }

        public void AddWithValue(string parameterName, object value)
        {
            _parameters.AddWithValue(parameterName, value);
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        private SqliteDataReader _reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            _reader = reader;
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public string GetString(int i)
        {
            return _reader.GetString(i);
        }

        public int GetInt32(int i)
        {
            return _reader.GetInt32(i);
        }

        public bool IsDBNull(int i)
        {
            return _reader.IsDBNull(i);
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
