// Stand-in for ODP.NET's OracleDataAdapter (Oracle.DataAccess.Client): fills through OracleCommand.
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Unlike ODP.NET, no constructor here takes a connection string.
    /// </summary>
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }
    }
}
