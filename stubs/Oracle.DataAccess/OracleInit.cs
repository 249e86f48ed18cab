// Stand-in for ODP.NET's OracleInit (Oracle.DataAccess.Client), which the program calls by reflection to
// see whether the client is installed: the SQLite hand-on needs no set-up.
namespace Oracle.DataAccess.Client
{
    public static class OracleInit
    {
        public static void Initialize()
        {
        }
    }
}
