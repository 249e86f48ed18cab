/*
 * Checks that an Isolinienanalyse inserted from the dropped column Umsatz classifies that column
 * on its Reichweite page. The test collects the analysis's property pages and walks every control
 * tree. It picks the one PageKlassifizierung whose edit control edits EditedFeature.Reichweite,
 * then releases the pages before the document is closed.
 */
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
                // The table's column Umsatz dropped on the map, then Isolinienanalyse.
                var analysis = LocationAnalysisTests.Insert(doc, folder, "Isolinienanalyse", null, "Umsatz");

                // Eigenschaften: the Reichweite page classifies Umsatz.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Declared as null first so that the lambda's body can call itself.
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                // Yields each control before its children, including the page itself.
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Single throws when no page, or more than one, edits Reichweite.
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
