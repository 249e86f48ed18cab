// Stand-in for ODP.NET's OracleConnection (Oracle.DataAccess.Client). No Oracle client runs here: the
// connection is handed on to an SQLite database file. The data source (a TNS descriptor or a net service
// name) names the file: the SERVICE_NAME (or SID) of a descriptor, else the data source itself, plus ".db",
// in the folder given by the environment variable ORACLE_SQLITE_DIR (default: the "OracleSQLite" folder
// in the user's local application data). A database that has no file there cannot be reached, like an
// Oracle service that does not answer. User and password are not checked.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        private string _connectionString = string.Empty;
        private SQLiteConnection _inner;
        private string _dataSource = string.Empty;

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SQLiteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (State != ConnectionState.Closed)
                    throw new InvalidOperationException("Connection is open.");
                _connectionString = value ?? string.Empty;
                _dataSource = new OracleConnectionStringBuilder(_connectionString).DataSource;
            }
        }

        public override string Database
        {
            get { return ServiceName(_dataSource); }
        }

        public override string DataSource
        {
            get { return _dataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner != null ? _inner.ServerVersion : string.Empty; }
        }

        public override ConnectionState State
        {
            get { return _inner != null ? _inner.State : ConnectionState.Closed; }
        }

        /// <summary>Folder of the database files that stand for Oracle services.</summary>
        public static string DatabaseFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ORACLE_SQLITE_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OracleSQLite");
                return folder;
            }
        }

        /// <summary>The service named by a TNS descriptor, or the net service name itself.</summary>
        internal static string ServiceName(string dataSource)
        {
            if (string.IsNullOrEmpty(dataSource))
                return string.Empty;
            Match m = Regex.Match(dataSource, @"\((SERVICE_NAME|SID)\s*=\s*([^)\s]+)\s*\)", RegexOptions.IgnoreCase);
            string name = m.Success ? m.Groups[2].Value : dataSource.Trim();
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("Connection is already open.");
            string service = ServiceName(_dataSource);
            string file = Path.Combine(DatabaseFolder, service + ".db");
            if (string.IsNullOrEmpty(service) || !File.Exists(file))
                throw new OracleException(12154, "ORA-12154: TNS:could not resolve the connect identifier specified (" + _dataSource + ")");
            _inner = new SQLiteConnection("Data Source=" + file);
            _inner.Open();
        }

        public override void Close()
        {
            if (_inner != null)
            {
                _inner.Close();
                _inner.Dispose();
                _inner = null;
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return OpenInner().BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// "Tables" (OWNER, TABLE_NAME, TYPE: "User") and "Views" (OWNER, VIEW_NAME), read from the
        /// database's catalogue. The owner stays empty: the file has one schema.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            string kind;
            DataTable tbl = new DataTable(collectionName);
            tbl.Columns.Add("OWNER", typeof(string));
            if (string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase))
            {
                kind = "table";
                tbl.Columns.Add("TABLE_NAME", typeof(string));
                tbl.Columns.Add("TYPE", typeof(string));
            }
            else if (string.Equals(collectionName, "Views", StringComparison.OrdinalIgnoreCase))
            {
                kind = "view";
                tbl.Columns.Add("VIEW_NAME", typeof(string));
            }
            else
            {
                throw new ArgumentException("Unsupported schema collection: " + collectionName);
            }

            using (var cmd = OpenInner().CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = @kind AND name NOT LIKE 'sqlite_%' ORDER BY name";
                var p = cmd.CreateParameter();
                p.ParameterName = "@kind";
                p.Value = kind;
                cmd.Parameters.Add(p);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (kind == "table")
                            tbl.Rows.Add(string.Empty, reader.GetString(0), "User");
                        else
                            tbl.Rows.Add(string.Empty, reader.GetString(0));
                    }
                }
            }
            return tbl;
        }

        internal SQLiteConnection OpenInner()
        {
            if (_inner == null || _inner.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection is not open.");
            return _inner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
