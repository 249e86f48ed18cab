// Stand-in for System.Data.SQLite's SQLiteException and SQLiteErrorCode: carries the SQLite result code of a
// Microsoft.Data.Sqlite error.
using System.Data.Common;

namespace System.Data.SQLite
{
    /// <summary>SQLite result codes (only those the program tests for).</summary>
    public enum SQLiteErrorCode
    {
        Corrupt = 11,
        NotADb = 26,
    }

    [Serializable]
    public sealed class SQLiteException : DbException
    {
        private readonly int _errorCode;

        private SQLiteException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            _errorCode = errorCode;
            HResult = errorCode;
        }

        internal static SQLiteException From(Microsoft.Data.Sqlite.SqliteException xcp)
        {
            return new SQLiteException(xcp.SqliteErrorCode, xcp.Message, xcp);
        }

        /// <summary>The SQLite result code.</summary>
        public override int ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
