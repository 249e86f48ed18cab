/*
 * Tests dropping a linked table, or only some of its columns, onto the map. Drop builds the
 * squares layer and its table and registers a link on Gebiet. It then creates the non-public
 * DragDropDataSourceFactory by reflection and calls CreateAndInsert, which shows a modal dialog. A
 * WinForms timer, running on the same thread through that dialog's message loop, reads the page's
 * offer and clicks Fertig stellen. Each test then takes the single inserted analysis layer and
 * checks its data source, its layer, the offered text or its class limits.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Special;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class DroppedTableAnalysisTests
    {
        // The squares' table, linked in the register by Gebiet, dragged from the table list onto the map (the factory StartDragDrop
        // hands on), or only its columns named; its dialog's page read, Fertig stellen. Returns what the page offered.
        static string Drop(EMDocument doc, string folder, out EMDataSource table, out BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer layer, params string[] columns)
        {
            layer = KopplungTests.SquaresAndTable(doc, folder, out table);
            KopplungHelper.AddKopplung(doc, new StructuralKopplungDefinition { DataSource = table, BoundColumn = table.Columns["Gebiet"], SampleStructure = layer.LogicalLayer });
            // The factory type is found by name and built with nonPublic true. If a property name
            // below does not match, GetProperty returns null and SetValue throws.
            var factory = (ElementFactory)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Factories.Extended.DragDropDataSourceFactory"), true);
            factory.GetType().GetProperty("Document").SetValue(factory, doc);
            factory.GetType().GetProperty("DataSource").SetValue(factory, table);
            var tableColumns = table.Columns;
            // Columns is set only when names were passed; otherwise the factory works from the
            // whole table.
            if (columns.Length > 0)
                factory.GetType().GetProperty("Columns").SetValue(factory, columns.Select(c => tableColumns[c]).ToArray());
            string offered = null;
            // This is System.Windows.Forms.Timer, whose Tick runs on this thread. That is how it
            // reaches the dialog while CreateAndInsert is still blocked showing it.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // Until a modal form holding the page exists, the lookup yields null and the
                // handler waits for the next tick, every 500 ms.
                var page = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.Controls.Find("PageSelectDropTableMode", true).FirstOrDefault();
                if (page == null)
                    return;
                // Stopped before clicking, so the handler does not run again while the dialog
                // closes.
                timer.Stop();
                var combo = page.Controls.Find("comboAuswahl", true)[0];
                object item = combo.GetType().GetProperty("SelectedItem").GetValue(combo);
                // Gives "caption / link text"; for the first test that is "Flächenfärbung / "
                // followed by the layer's caption and " (Gebiet)".
                offered = item.GetType().GetProperty("Caption").GetValue(item) + " / " + page.Controls.Find("comboKopplung", true)[0].Text;
                ((Button)page.FindForm().Controls.Find("btnFinish", true)[0]).PerformClick();
            };
            timer.Start();
            Assert.True(factory.CreateAndInsert(layer.GeographicArea));
            // Stopped here as well, for the case where the handler never found the page.
            timer.Stop();
            return offered;
        }

        [Fact]
        public void LinkedTableDroppedOnTheMapInsertsTheChosenAnalysisWithItsLink()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-droptable");
            try
            {
                // The dialog offers "Analysen - Flächenfärbungen - Flächenfärbung" with the link of the register.
                string offered = Drop(doc, folder, out EMDataSource table, out var layer);
                // Single requires exactly one analysis layer in the document after the drop.
                var analysis = doc.NodeManager.FindByType<IAnalysisLayer>(false).Single().Analysis;
                Assert.Equal("Flächenfärbung / " + layer.Caption + " (Gebiet)", offered);
                Assert.Same(table, analysis.DataSource);
                Assert.Same(layer, ((BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis)analysis).Layer);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ColumnDroppedOnTheMapGetsClassesOfItsNumbers()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-dropcolumn");
            try
            {
                // The column Umsatz (9, 55, 100) dropped: the class limits follow the numbers (as text "9" lies above "55").
                Drop(doc, folder, out _, out _, "Umsatz");
                var analysis = (IKlassifizierteAnalyseImplementationProvider)doc.NodeManager.FindByType<IAnalysisLayer>(false).Single().Analysis;
                // Classes whose upper limit bis is null are skipped, and the rest are converted to
                // double for comparison.
                var limits = analysis.AnalysisImplementation.GetKlassifizierung(0).Cast<BriveVik.Classify.Werteklasse>().Where(w => w.bis != null).Select(w => Convert.ToDouble(w.bis)).ToList();
                Assert.True(limits.Count > 1);
                // The list must equal its sorted copy. Compared as text, the limits would run
                // "100" < "55" < "9", so this holds only for numeric limits.
                Assert.Equal(limits.OrderBy(l => l), limits);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
