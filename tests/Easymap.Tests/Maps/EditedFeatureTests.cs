using System.Linq;
using BriveVik.Classify;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class EditedFeatureTests
    {
        [Fact]
        public void IsolineAnalysisFromADroppedTableTakesItsColumnForTheRanges()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-isolines-column");
            try
            {
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = System.IO.Path.Combine(folder, "Orte.csv");
                System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz\nA;8.5;48.5;10\nB;9.5;48.5;55\nC;10.5;48.5;90\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Orte" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Isolinienanalyse"].Derivate.Single();
                var sample = (BriveVik.Maps.Analysis.Analysis)System.Activator.CreateInstance(derivat.ImplementingType);
                var page = (BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings)BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.CreatePage(sample);
                BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, sample, doc, false, false);
                page.DataSource = table;
                page.Geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
                Assert.True(page.ValidatePage(true));

                // The table's column Umsatz dropped on the map, as the drop page's factory hands it on.
                var settings = page.Settings;
                settings.PreselectedDataColumns = new[] { table.Columns["Umsatz"] };
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                page.Dispose();

                // Eigenschaften: the Reichweite page classifies Umsatz.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var range = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == EditedFeature.Reichweite);
                Assert.Equal("Umsatz", range.DataColumnName);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }
    }
}
