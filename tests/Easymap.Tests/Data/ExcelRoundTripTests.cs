/*
 * Both Excel providers are checked here. A small table is written to a uniquely named xlsx file in
 * the temp folder by the export and then read back through the provider's preview. The culture
 * picked on each provider's table page (page index 1) is checked to reach the provider outside the
 * import wizard. The export needs StartExport, DoExport and EndExport in that order before the
 * file can be read, and each test that writes a file deletes it in a finally block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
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
            // The "N" format gives 32 hex digits without hyphens, so repeated or concurrent runs
            // get distinct file names.
            string name = "Kunden" + Guid.NewGuid().ToString("N") + ".xlsx";

            var export = new ExcelDataExport { Folder = folder, Filename = name };
            export.StartExport();
            export.DoExport(new DataSource(source, true) { Caption = "Kunden" });
            export.EndExport();

            // The file is expected where the export was told to write it: its Folder joined with
            // its Filename.
            string file = Path.Combine(folder, name);
            try
            {
                var provider = new ExcelDataProvider { UseHeaders = true };
                // The import wizard's pages for the provider (file, then table), as "Weiter" adds them.
                Assert.Equal(2, provider.PropertyPages.Count);
                provider.Filename = file;
                // The export wrote one table, so the first listed name is taken.
                provider.TableName = provider.TableNames[0];
                DataTable table = provider.Preview;

                // With UseHeaders set, the header row is not expected among the data, so the two
                // exported rows come back as rows 0 and 1.
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("Sued", table.Rows[1]["Name"]);
                // The cell is converted because the type read back may differ, and the comparison
                // is to 6 decimal places.
                Assert.Equal(20.25, Convert.ToDouble(table.Rows[1]["Umsatz"]), 6);
            }
            finally
            {
                // This runs even when an assertion fails, and File.Delete raises no error if the
                // file is missing.
                File.Delete(file);
            }
        }

        // Where the Excel pages are shown in a wizard other than the import wizard, the culture picked on the table
        // page becomes the provider's, as it does in the import wizard.
        [Fact]
        public void TheCulturePickedOnTheExcelTablePageOutsideTheImportWizardIsTheProviders()
        {
            DataTable source = new DataTable("Kunden");
            source.Columns.Add("Umsatz", typeof(double));
            source.Rows.Add(1.5);
            string name = "Kunden" + Guid.NewGuid().ToString("N") + ".xlsx";
            var export = new ExcelDataExport { Folder = Path.GetTempPath(), Filename = name };
            export.StartExport();
            export.DoExport(new DataSource(source, true) { Caption = "Kunden" });
            export.EndExport();

            string file = Path.Combine(Path.GetTempPath(), name);
            try
            {
                var provider = new ExcelDataProvider { UseHeaders = true, Filename = file };
                using (var dialog = new BriveVik.Common.Controls.Wizard.WizardDialog())
                {
                    var page = provider.PropertyPages[1];
                    dialog.AddPage(page);
                    // The dialog is shown before the combo box is looked up and changed.
                    dialog.Show();
                    // Find searches all child controls, and Single fails the test unless exactly
                    // one control has that name.
                    var cultures = (System.Windows.Forms.ComboBox)page.Controls.Find("cmbCultures", true).Single();
                    // First throws if the list holds no fr-CH culture.
                    var swiss = cultures.Items.Cast<System.Globalization.CultureInfo>().First(c => c.Name == "fr-CH");

                    cultures.SelectedItem = swiss;

                    // Assert.Same requires the very instance that was picked, not merely an equal
                    // culture.
                    Assert.Same(swiss, provider.CultureInfo);
                    dialog.Close();
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        // The table page of the older (OLE DB) Excel provider gives it the picked culture outside the import wizard too.
        [Fact]
        public void TheCulturePickedOnTheOlderExcelTablePageOutsideTheImportWizardIsTheProviders()
        {
            // The test sets no file and uses only the table page's culture list.
            var provider = new BriveVik.Data.Providers.ExcelDataProvider_old.ExcelDataProvider();
            using (var dialog = new BriveVik.Common.Controls.Wizard.WizardDialog())
            {
                var page = provider.PropertyPages[1];
                dialog.AddPage(page);
                var cultures = (System.Windows.Forms.ComboBox)page.Controls.Find("cmbCultures", true).Single();
                var swiss = cultures.Items.Cast<System.Globalization.CultureInfo>().First(c => c.Name == "fr-CH");

                cultures.SelectedItem = swiss;

                Assert.Same(swiss, provider.CultureInfo);
            }
        }
    }
}
