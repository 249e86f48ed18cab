// Stand-in for ODP.NET's OracleException (Oracle.DataAccess.Client): an Oracle error number and its message.
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleException : DbException
    {
        public OracleException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
