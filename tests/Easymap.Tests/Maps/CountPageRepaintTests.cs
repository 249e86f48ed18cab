using System.Data;
using System.Drawing;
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
    public class CountPageRepaintTests
    {
        [Fact]
        public void TheCountPagesGridPaintedAgainAsksForNoFurtherPaint()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-repaint");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                // The wizard as CommandGebietsoptimierung sets it up, Ausbalancieren, on its count page.
                var bezirke = TerritoryTests.NewHierarchy(folder, out doc);
                var values = new DataTable();
                values.Columns.Add("KEY", typeof(string));
                values.Columns.Add("Wert", typeof(double));
                var options = new EMOptimierungsoptionen { ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen };
                options.Data = new DataSourceAdapter { DataTable = new DataSource(values, true), KeyColumnName = "KEY", ValueColumnName = "Wert", MatchingStructure = bezirke.RootLayer };
                using (var wiz = new Optimierungswizard { Document = doc, WiderStructures = new AggregationStructure[] { bezirke }, FinerStructures = new AggregationStructure[] { bezirke }, Optionen = options })
                using (var bitmap = new Bitmap(800, 600))
                {
                    wiz.Show();
                    var countPage = wiz.Pages.OfType<PageAskAggregatesCount>().Single();
                    wiz.ActivePage = countPage;
                    var grid = countPage.Controls.Find("dgvAnzahlAggregate", true).OfType<DataGridView>().Single();
                    // The first paint fills the Ziel cell; painting again must not invalidate it once more (a paint without end).
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    int invalidated = 0;
                    grid.Invalidated += (s, e) => invalidated++;
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    Assert.Equal(0, invalidated);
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
