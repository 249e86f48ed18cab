// Stand-in for ODP.NET's OracleCommand (Oracle.DataAccess.Client): runs its text on the SQLite database
// behind OracleConnection (see there); parameters are handed on as they are (":name" binds in SQLite too).
// Oracle's row limit "WHERE ROWNUM<n" (the import preview's) runs as SQLite's LIMIT.
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        private readonly SQLiteCommand _inner = new SQLiteCommand();
        private OracleConnection _connection;

        public OracleCommand()
        {
        }

        public OracleCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set
            {
                // Unlike ODP.NET, which sends the text to Oracle unchanged, this cuts out the
                // first "WHERE ROWNUM < n" and appends LIMIT n-1, because ROWNUM<n keeps rows 1 to
                // n-1: "SELECT * FROM T WHERE ROWNUM<11" becomes "SELECT * FROM T LIMIT 10".
                Match rowNum = Regex.Match(value ?? string.Empty, @"\s+WHERE\s+ROWNUM\s*<\s*(\d+)", RegexOptions.IgnoreCase);
                if (rowNum.Success)
                    value = value.Remove(rowNum.Index, rowNum.Length) + " LIMIT " + (int.Parse(rowNum.Groups[1].Value) - 1);
                _inner.CommandText = value;
            }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OracleConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (OracleConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = value; }
        }

        protected override DbParameter CreateDbParameter()
        {
            // This gives an SQLiteParameter, where ODP.NET gives an OracleParameter.
            return _inner.CreateParameter();
        }

        private SQLiteCommand Bind()
        {
            if (_connection == null)
                throw new InvalidOperationException("No connection associated with this command.");
            SQLiteConnection conn = _connection.OpenInner();
            if (_inner.Connection != conn)
                _inner.Connection = conn;
            return _inner;
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            return Bind().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Bind().ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Bind().ExecuteReader(behavior);
        }

        public override void Prepare()
        {
            Bind().Prepare();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
