// Stand-in for System.Data.SQLite's SQLiteTransaction: BEGIN / COMMIT / ROLLBACK sent as plain statements
// on the Microsoft.Data.Sqlite connection behind SQLiteConnection.
using System.Data;
using System.Data.Common;

namespace System.Data.SQLite
{
    public sealed class SQLiteTransaction : DbTransaction
    {
        private SQLiteConnection _connection;
        private readonly IsolationLevel _isolationLevel;

        internal SQLiteTransaction(SQLiteConnection connection, IsolationLevel isolationLevel)
        {
            _connection = connection;
            _isolationLevel = isolationLevel;
            // This stub sends a plain deferred BEGIN whatever the isolation level, which it only
            // reports back. System.Data.SQLite sends BEGIN IMMEDIATE for its default Serializable
            // level.
            Run("BEGIN");
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return _isolationLevel; }
        }

        public override void Commit()
        {
            Run("COMMIT");
            _connection = null;
        }

        public override void Rollback()
        {
            Run("ROLLBACK");
            _connection = null;
        }

        private void Run(string sql)
        {
            if (_connection == null)
                throw new InvalidOperationException("The transaction has already been completed.");

            try
            {
                _connection.ExecuteRaw(sql);
            }
            catch (Microsoft.Data.Sqlite.SqliteException xcp)
            {
                throw SQLiteException.From(xcp);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _connection != null && _connection.State == ConnectionState.Open)
                Rollback();

            base.Dispose(disposing);
        }
    }
}
