/*
 * Imports two temporary text files through the text data providers and checks the resulting
 * DataTable. A semicolon-separated file with a header row must yield named columns with detected
 * types, and a file read as a single column must keep each line whole, spaces included. Each file
 * has a GUID in its name and is deleted in finally.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Data.Providers.TextDataProvider.LtSpecialTextFormats;
using Xunit;

namespace Easymap.Tests.Data
{
    public class TextImportTests
    {
        [Fact]
        public void CsvFileIsImportedWithColumnTypes()
        {
            string file = Path.Combine(Path.GetTempPath(), "Kunden" + Guid.NewGuid().ToString("N") + ".csv");
            // Header a;b;c and two rows: column a holds whole numbers, b decimals with a point,
            // read as such by the invariant culture, and c text.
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

                // The table takes the file's name without its extension.
                Assert.Equal(Path.GetFileNameWithoutExtension(file), table.TableName);
                Assert.Equal(new[] { "a", "b", "c" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
                Assert.Equal(2, table.Rows.Count);
                // The detected type of b is not asserted; the value is converted to double and
                // compared to six decimal places.
                Assert.Equal(2.5, Convert.ToDouble(table.Rows[0]["b"]), 6);
                Assert.Equal(typeof(string), table.Columns["c"].DataType);
                // For column a only "not text" is asserted, not which numeric type detection
                // chose.
                Assert.NotEqual(typeof(string), table.Columns["a"].DataType);
                Assert.Equal(0, provider.Schema.Rows.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SingleColumnSpecialTextFileKeepsEachLineWhole()
        {
            string file = Path.Combine(Path.GetTempPath(), "Orte" + Guid.NewGuid().ToString("N") + ".txt");
            // An empty line stands between the two place lines; only the presence of both whole
            // lines is checked, not the number of rows.
            File.WriteAllText(file, "Berlin Mitte\n\nHamburg Nord\n");
            try
            {
                var provider = new LtSpecialFormatTextProvider { AutoDetectColumnHeaders = false };
                provider.Filename = file;
                // A column count of 1: no separator splits a line.
                provider.MaxSeparators = 0;

                DataTable table = provider.Table;

                // One column and the space inside "Berlin Mitte" kept in the value show that no
                // character split the lines.
                Assert.Equal(1, table.Columns.Count);
                Assert.Contains(table.Rows.Cast<DataRow>(), r => Convert.ToString(r[0]) == "Berlin Mitte");
                Assert.Contains(table.Rows.Cast<DataRow>(), r => Convert.ToString(r[0]) == "Hamburg Nord");
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
