using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.UI.Optimierungswizard;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class BalanceToFewerDistrictsTests
    {
        [Fact]
        public void TheCountPageShowsEveryDistrictAndFewerLeadToThePageThatAsksWhichToDrop()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-fewer");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                // Nord and Sued; the wizard as CommandGebietsoptimierung sets it up, Ausbalancieren, on its count page.
                var bezirke = TerritoryTests.NewHierarchy(folder, out doc);
                var values = new DataTable();
                values.Columns.Add("KEY", typeof(string));
                values.Columns.Add("Wert", typeof(double));
                var options = new EMOptimierungsoptionen { ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen };
                options.Data = new DataSourceAdapter { DataTable = new DataSource(values, true), KeyColumnName = "KEY", ValueColumnName = "Wert", MatchingStructure = bezirke.RootLayer };
                using (var wiz = new Optimierungswizard { Document = doc, WiderStructures = new AggregationStructure[] { bezirke }, FinerStructures = new AggregationStructure[] { bezirke }, Optionen = options })
                {
                    wiz.Show();
                    var countPage = wiz.Pages.OfType<PageAskAggregatesCount>().Single();
                    wiz.ActivePage = countPage;
                    var grid = countPage.Controls.Find("dgvAnzahlAggregate", true).OfType<DataGridView>().Single();
                    var row = grid.Rows[0];
                    Assert.Equal(2, row.Cells[0].Value);
                    // One district after, typed into its cell and left: Weiter asks which to drop.
                    grid.CurrentCell = row.Cells[1];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "1";
                    grid.CurrentCell = row.Cells[0];
                    wiz.NextButton.PerformClick();
                    Assert.IsType<PageAskDroppedDistricts>(wiz.ActivePage);
                    wiz.Close();
                }
            }
            finally
            {
                if (doc != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
