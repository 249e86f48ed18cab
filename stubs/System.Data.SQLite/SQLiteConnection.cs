// Stand-in for System.Data.SQLite's SQLiteConnection (the real provider has no Linux Arm64 native library).
// Hands on to Microsoft.Data.Sqlite; translates the System.Data.SQLite connection string keys the program uses.
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SQLite
{
    public sealed class SQLiteConnection : DbConnection
    {
        static SQLiteConnection()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        private string _connectionString;
        private SqliteConnection _inner;
        private string _journalMode;
        private int? _busyTimeout;

        public SQLiteConnection()
            : this(string.Empty)
        {
        }

        public SQLiteConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (_inner != null && _inner.State != ConnectionState.Closed)
                    throw new InvalidOperationException("Connection is open.");

                _connectionString = value ?? string.Empty;
                _inner?.Dispose();
                _inner = new SqliteConnection(Translate(_connectionString, out _journalMode, out _busyTimeout));
            }
        }

        /// <summary>
        /// "Data Source" and "Pooling" go to Microsoft.Data.Sqlite (pooling off unless asked for, as in
        /// System.Data.SQLite); "Journal Mode" and "BusyTimeout" become pragmas run at Open; "Version" is
        /// always 3 and has no counterpart.
        /// </summary>
        private static string Translate(string connectionString, out string journalMode, out int? busyTimeout)
        {
            journalMode = null;
            busyTimeout = null;

            var source = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var target = new SqliteConnectionStringBuilder { Pooling = false };

            // This stub drops any key not matched below, such as Read Only or Password, without
            // error. System.Data.SQLite acts on those keys.
            foreach (string key in source.Keys)
            {
                string value = Convert.ToString(source[key]);
                switch (key.Replace(" ", string.Empty).ToLowerInvariant())
                {
                    case "datasource":
                        target.DataSource = value;
                        break;
                    case "pooling":
                        target.Pooling = bool.Parse(value);
                        break;
                    case "journalmode":
                        journalMode = value;
                        break;
                    case "busytimeout":
                        busyTimeout = int.Parse(value);
                        break;
                }
            }

            return target.ConnectionString;
        }

        public override string Database
        {
            get { return _inner.Database; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void Open()
        {
            try
            {
                _inner.Open();

                if (_busyTimeout.HasValue)
                    ExecuteRaw("PRAGMA busy_timeout=" + _busyTimeout.Value + ";");
                if (!string.IsNullOrEmpty(_journalMode))
                    ExecuteRaw("PRAGMA journal_mode=" + JournalModeName(_journalMode) + ";");
            }
            catch (SqliteException xcp)
            {
                _inner.Close();
                throw SQLiteException.From(xcp);
            }
        }

        private static string JournalModeName(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "delete":
                case "truncate":
                case "persist":
                case "memory":
                case "wal":
                case "off":
                    return value.ToUpperInvariant();
                default:
                    throw new ArgumentException("Unknown journal mode: " + value);
            }
        }

        internal void ExecuteRaw(string sql)
        {
            using (var command = _inner.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        public new SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SQLiteTransaction(this, isolationLevel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();

            base.Dispose(disposing);
        }
    }
}
