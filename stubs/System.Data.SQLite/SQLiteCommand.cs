// Stand-in for System.Data.SQLite's SQLiteCommand: runs its text on the Microsoft.Data.Sqlite connection behind
// SQLiteConnection, binding its parameters anew on each run (null binds as NULL, as in System.Data.SQLite).
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SQLite
{
    public sealed class SQLiteCommand : DbCommand
    {
        private readonly SQLiteParameterCollection _parameters = new SQLiteParameterCollection();
        private SQLiteConnection _connection;
        private SqliteCommand _inner;

        public SQLiteCommand()
            : this(null, null)
        {
        }

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; } = 30;

        /// <summary>
        /// The stub stores any CommandType and never passes it on, so the text always runs as SQL.
        /// System.Data.SQLite's setter throws NotSupportedException for anything but Text.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SQLiteParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (SQLiteConnection)value;
                _inner?.Dispose();
                _inner = null;
            }
        }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameter CreateDbParameter()
        {
            return new SQLiteParameter();
        }

        private SqliteCommand Bind()
        {
            if (_connection == null)
                throw new InvalidOperationException("No connection associated with this command.");

            if (_inner == null)
                _inner = _connection.Inner.CreateCommand();

            _inner.CommandText = CommandText;
            _inner.CommandTimeout = CommandTimeout;
            _inner.Parameters.Clear();

            foreach (SQLiteParameter parameter in _parameters.Items)
            {
                var bound = new SqliteParameter();
                bound.ParameterName = parameter.ParameterName;
                if (parameter.HasDbType)
                    bound.DbType = parameter.DbType;
                bound.Value = parameter.Value ?? DBNull.Value;
                _inner.Parameters.Add(bound);
            }

            return _inner;
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                return Bind().ExecuteNonQuery();
            }
            catch (SqliteException xcp)
            {
                throw SQLiteException.From(xcp);
            }
        }

        public override object ExecuteScalar()
        {
            try
            {
                return Bind().ExecuteScalar();
            }
            catch (SqliteException xcp)
            {
                throw SQLiteException.From(xcp);
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try
            {
                return Bind().ExecuteReader(behavior);
            }
            catch (SqliteException xcp)
            {
                throw SQLiteException.From(xcp);
            }
        }

        /// <summary>
        /// This stub's Prepare lets a Microsoft.Data.Sqlite SqliteException through unwrapped,
        /// unlike System.Data.SQLite, which reports such errors as SQLiteException, so a catch for
        /// SQLiteException does not see failures here.
        /// </summary>
        public override void Prepare()
        {
            Bind().Prepare();
        }

        public override void Cancel()
        {
            _inner?.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner?.Dispose();
                _inner = null;
            }

            base.Dispose(disposing);
        }
    }
}
