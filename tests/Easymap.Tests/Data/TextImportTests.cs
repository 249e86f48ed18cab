using System;
using System.Data;
using System.Globalization;
using System.IO;
using BriveVik.Data.Providers.TextDataProvider;
using Xunit;

namespace Easymap.Tests.Data
{
    public class TextImportTests
    {
        [Fact]
        public void CsvFileIsImportedWithColumnTypes()
        {
            string file = Path.Combine(Path.GetTempPath(), "Kunden" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, "a;b;c\n1;2.5;x\n3;4.5;y\n");
            try
            {
                var provider = new TextDataProvider
                {
                    SeperatorChar = ';',
                    CultureInfo = CultureInfo.InvariantCulture,
                    AutoDetectColumnHeaders = true,
                    AutoDetectDataTypes = true
                };
                provider.Filename = file;

                DataTable table = provider.Table;

                Assert.Equal(Path.GetFileNameWithoutExtension(file), table.TableName);
                Assert.Equal(new[] { "a", "b", "c" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal(2.5, Convert.ToDouble(table.Rows[0]["b"]), 6);
                Assert.Equal(typeof(string), table.Columns["c"].DataType);
                Assert.NotEqual(typeof(string), table.Columns["a"].DataType);
                Assert.Equal(0, provider.Schema.Rows.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
