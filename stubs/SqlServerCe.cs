// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which runs only on Windows devices.
// It has just the members SermonTracker calls and hands the real work to SQLite through
// Mono.Data.Sqlite. The database password in the connection string is not handed to SQLite:
// Debian's SQLite has no encryption, so SermonTracker.sdf is a plain SQLite file.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        private readonly SqliteConnection _connection;

        public SqlCeConnection(string connectionString)
        {
            _connection = new SqliteConnection("Data Source=" + GetFilePath(connectionString));
        }

        public ConnectionState State
        {
            get { return _connection.State; }
        }

        public void Open()
        {
            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(_connection.CreateCommand());
        }

        /// <summary>
        /// The program names the file as a device path beside its CodeBase, such as
        /// "file:/opt/app\SermonTracker.sdf": the "file:" prefix goes and backslashes become slashes.
        /// </summary>
        private static string GetFilePath(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            string path = (string)builder["Data Source"];
            if (path.StartsWith("file:"))
                path = path.Substring("file:".Length);
            return path.Replace('\\', '/');
        }
    }

    public class SqlCeCommand
    {
        private readonly SqliteCommand _command;
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        internal SqlCeCommand(SqliteCommand command)
        {
            _command = command;
        }

        public CommandType CommandType
        {
            get { return _command.CommandType; }
            set { _command.CommandType = value; }
        }

        public string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        public SqlCeParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public int ExecuteNonQuery()
        {
            BindParameters();
            return _command.ExecuteNonQuery();
        }

        public SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            BindParameters();
            return new SqlCeDataReader(_command.ExecuteReader(behavior));
        }

        private void BindParameters()
        {
            _command.Parameters.Clear();
            foreach (SqlCeParameter parameter in _parameters)
                _command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value));
        }
    }

    public class SqlCeParameter
    {
        private readonly string _name;

        internal SqlCeParameter(string name)
        {
            _name = name;
        }

        public string ParameterName
        {
            get { return _name; }
        }

        public object Value { get; set; }
    }

    public class SqlCeParameterCollection : Collections.Generic.List<SqlCeParameter>
    {
        /// <summary>
        /// SQLite keeps a value's own type, so the SQL Server type is not needed to bind it.
        /// </summary>
        public SqlCeParameter Add(string parameterName, SqlDbType type)
        {
            SqlCeParameter parameter = new SqlCeParameter(parameterName);
            Add(parameter);
            return parameter;
        }
    }

    public class SqlCeDataReader
    {
        private readonly SqliteDataReader _reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            _reader = reader;
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public bool IsDBNull(int ordinal)
        {
            return _reader.IsDBNull(ordinal);
        }

        public string GetString(int ordinal)
        {
            return _reader.GetString(ordinal);
        }

        public DateTime GetDateTime(int ordinal)
        {
            return _reader.GetDateTime(ordinal);
        }

        public bool GetBoolean(int ordinal)
        {
            return _reader.GetBoolean(ordinal);
        }

        public long GetInt64(int ordinal)
        {
            return _reader.GetInt64(ordinal);
        }

        public void Close()
        {
            _reader.Close();
        }
    }
}
