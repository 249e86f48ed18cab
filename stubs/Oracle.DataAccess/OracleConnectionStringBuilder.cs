// Stand-in for ODP.NET's OracleConnectionStringBuilder (Oracle.DataAccess.Client): the keys the program sets.
using System;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource
        {
            get { return Get("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string UserID
        {
            get { return Get("User Id"); }
            set { this["User Id"] = value; }
        }

        public string Password
        {
            get { return Get("Password"); }
            set { this["Password"] = value; }
        }

        /// <summary>Seconds; 15 when not set, as in ODP.NET.</summary>
        public int ConnectionTimeout
        {
            get
            {
                string value = Get("Connection Timeout");
                return string.IsNullOrEmpty(value) ? 15 : Convert.ToInt32(value);
            }
            set { this["Connection Timeout"] = value; }
        }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) ? Convert.ToString(value) : string.Empty;
        }
    }
}
