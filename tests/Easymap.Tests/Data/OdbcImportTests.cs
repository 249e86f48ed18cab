/*
 * Creates a uniquely named PostgreSQL table with an integer, a text and a floating-point column
 * and two rows, imports it through the ODBC data provider, and checks the provider's table list
 * and the imported column names, .NET types and values. The table is dropped in a finally block on
 * a second connection, so it is removed even when an assertion fails.
 */
using System;
using System.Data;
using System.Data.Odbc;
using BriveVik.Data.Providers.ODBCDataProvider;
using Xunit;

namespace Easymap.Tests.Data
{
    public class OdbcImportTests
    {
        // The database that .ci/run starts and prepares (PostgreSQL through Debian's unixODBC and psqlODBC).
        private const string ConnectionString = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=easymap_test;Uid=easymap;Pwd=easymap;";

        [Fact]
        public void DatabaseTableIsImportedThroughTheOdbcProviderWithColumnTypes()
        {
            // Eight hex digits of a fresh GUID give each run its own table name, so runs that
            // share the database cannot collide.
            string table = "kunden_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conn = new OdbcConnection(ConnectionString))
            {
                conn.Open();
                new OdbcCommand("CREATE TABLE " + table + " (id integer PRIMARY KEY, name varchar(40), umsatz double precision)", conn).ExecuteNonQuery();
                foreach (var (id, name, umsatz) in new[] { (1, "Meier", 2.5), (2, "Schulz", 4.25) })
                {
                    // The ? placeholders are positional: ODBC binds the parameters in the order
                    // they are added, and the names given here are not matched against the SQL.
                    var insert = new OdbcCommand("INSERT INTO " + table + " (id, name, umsatz) VALUES (?, ?, ?)", conn);
                    insert.Parameters.Add("id", OdbcType.Int).Value = id;
                    insert.Parameters.Add("name", OdbcType.NVarChar, 40).Value = name;
                    insert.Parameters.Add("umsatz", OdbcType.Double).Value = umsatz;
                    insert.ExecuteNonQuery();
                }
            }
            try
            {
                var provider = new ODBCDataProvider { ConnectionString = ConnectionString, TableName = table };
                // The wizard's table page lists the database's tables (Mono has no ODBC GetSchema).
                Assert.Contains("public." + table, provider.TableNames);

                DataTable imported = provider.Table;

                Assert.Equal(table, imported.TableName);
                Assert.Equal(new[] { "id", "name", "umsatz" }, new[] { imported.Columns[0].ColumnName, imported.Columns[1].ColumnName, imported.Columns[2].ColumnName });
                Assert.Equal(typeof(int), imported.Columns["id"].DataType);
                Assert.Equal(typeof(string), imported.Columns["name"].DataType);
                Assert.Equal(typeof(double), imported.Columns["umsatz"].DataType);
                Assert.Equal(2, imported.Rows.Count);
                Assert.Equal("Schulz", imported.Select("id = 2")[0]["name"]);
                // The value comes back boxed as a double and is compared to six decimal places.
                Assert.Equal(4.25, (double)imported.Select("id = 2")[0]["umsatz"], 6);
            }
            finally
            {
                using (var conn = new OdbcConnection(ConnectionString))
                {
                    conn.Open();
                    new OdbcCommand("DROP TABLE " + table, conn).ExecuteNonQuery();
                }
            }
        }
    }
}
