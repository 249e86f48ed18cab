using System;
using System.Data;
using System.IO;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.Export;
using Xunit;

namespace Easymap.Tests.Data
{
    public class ExcelRoundTripTests
    {
        [Fact]
        public void TableExportedAsXlsxIsImportedAgain()
        {
            DataTable source = new DataTable("Kunden");
            source.Columns.Add("Name", typeof(string));
            source.Columns.Add("Umsatz", typeof(double));
            source.Rows.Add("Nord", 1.5);
            source.Rows.Add("Sued", 20.25);
            string folder = Path.GetTempPath();
            string name = "Kunden" + Guid.NewGuid().ToString("N") + ".xlsx";

            var export = new ExcelDataExport { Folder = folder, Filename = name };
            export.StartExport();
            export.DoExport(new DataSource(source, true) { Caption = "Kunden" });
            export.EndExport();

            string file = Path.Combine(folder, name);
            try
            {
                var provider = new ExcelDataProvider { UseHeaders = true };
                // The import wizard's pages for the provider (file, then table), as "Weiter" adds them.
                Assert.Equal(2, provider.PropertyPages.Count);
                provider.Filename = file;
                provider.TableName = provider.TableNames[0];
                DataTable table = provider.Preview;

                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("Sued", table.Rows[1]["Name"]);
                Assert.Equal(20.25, Convert.ToDouble(table.Rows[1]["Umsatz"]), 6);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
