/*
 * Tests the label layer that the geographic layer factory inserts next to a GeoJSON area layer.
 * One test runs the label layer's "Layer.AttachPlacement" command and presses its wizard's Finish
 * button from a WinForms timer, then checks each label's position against its area's symbol from a
 * symbol analysis. Two tests change the label analysis's TextFormat and read back each area's
 * label text. Each test makes its own document and temp folder and closes and deletes both in
 * finally.
 */
using System.IO;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;
using Xunit;

namespace Easymap.Tests.Maps
{
    // The label layer's command "Elemente an anderen Elementen ausrichten", on the squares' labels and a symbol analysis.
    public class LabelAlignmentTests
    {
        [Fact]
        public void AligningTheLabelsToTheSymbolsOpensItsWizardAndPutsEachLabelBelowItsSymbol()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-label-alignment");
            // Created before the try so that finally can dispose it. Each tick runs on this
            // thread's message loop while the wizard is shown modally, which is how Finish gets
            // pressed during the command.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            try
            {
                // The helper's squares lie at longitudes 8–9, 9–10 and 10–11 (keys A, B, C), all
                // from latitude 48 to 49, and the table binds the rows A/B/C to them through its
                // Gebiet column.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                // Create, InitializeAnalysis and Insert run in the wizard's order; only after
                // Insert is the SymbolAnalysisLayer in the document for the lookup below.
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Symbolanalyse) };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                var labels = doc.NodeManager.FindByType<EMGeographicAreatextLayer>(false).Single();
                var symbols = doc.NodeManager.FindByType<SymbolAnalysisLayer>(false).Single();

                // The command with its wizard (Platzierungsvorgaben: Ausrichtung below, Abstand 0.1 mm; the symbols chosen), Fertig stellen.
                var command = labels.Commands.Cast<Command>().Single(c => c.Name == "Layer.AttachPlacement");
                // Presses btnFinish on the last open modal form. The null-conditionals make ticks
                // that come before the wizard appears do nothing, and the timer is not stopped, so
                // it keeps trying every 500 ms until it is disposed.
                timer.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
                timer.Start();
                // The task is not awaited; the assertion only checks that it has not faulted by
                // the time ExecuteAsync returns.
                var task = command.ExecuteAsync();
                Assert.Null(task.Exception);

                // Each label stands 0.1 mm below the bottom of its area's symbol.
                float buffer = new BriveVik.Common.Graphics.Metric.MetricFloat(0.1f, BriveVik.Common.Graphics.Metric.MetricUnit.MM).GetDistanceInCoords(labels);
                Assert.Equal(3, labels.VChildCount);
                for (int i = 0; i < labels.VChildCount; i++)
                {
                    var label = (BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper)labels.GetVChild(i);
                    // The symbol is looked up by the label's ElementKey, the area key, so each
                    // label is paired with its own area's symbol.
                    var symbol = ((IWindowlessComponent)symbols.GetVChild(label.ElementKey)).Location.Bounds;
                    // A precision of 0 rounds both values to whole coordinate units before
                    // comparing them.
                    Assert.Equal(symbol.Top - buffer, label.Location.Bounds.Y, 0);
                }
            }
            finally
            {
                // The timer is disposed first, so no tick fires while the document closes.
                timer.Dispose();
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // A map of the areas A and L3, "Nr " typed before the label layer's [Standardbeschriftung]: each area's label is its own
        // ("Nr A", "Nr L3"), also after the layer built L3's label (the label analysis took the name of the area drawn last).
        [Fact]
        public void EachAreasLabelOnTheLabelLayerHasItsOwnStandardLabel()
        {
            var doc = HierarchyTests.NewDocument();
            // The GUID makes the folder unique, so runs of this test do not share files.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-label-own-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(folder);
                string json = Path.Combine(folder, "areas.geojson");
                // Feature order matters: A is element 0 and L3 is element 1, the last one built.
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},{""type"":""Feature"",""properties"":{""KEY"":""L3""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
                var labels = doc.NodeManager.FindByType<EMGeographicAreatextLayer>(false).Single();
                // Prepends to the existing format and keeps its standard-label placeholder, so
                // area A's label becomes "Nr A".
                labels.AreatextAnalysis.TextFormat = "Nr " + labels.AreatextAnalysis.TextFormat;
                // Elements is indexed by uint. EffectiveText is the text the layer built for L3.
                Assert.Equal("Nr L3", ((BriveVik.Maps.Providers.SHP.Element.TextElement)labels.LogicalLayer.Elements[1u]).EffectiveText);
                Assert.Equal(new[] { "Nr A", "Nr L3" }, new[] { labels.AreatextAnalysis.GetObjectLabel(0), labels.AreatextAnalysis.GetObjectLabel(1) });
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The label layer's text typed in braces around its [Standardbeschriftung]: each area's label shows the braces.
        [Fact]
        public void ALabelTextInBracesShowsTheBracesAroundEachAreasLabel()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-label-braces-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(folder);
                string json = Path.Combine(folder, "areas.geojson");
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
                var labels = doc.NodeManager.FindByType<EMGeographicAreatextLayer>(false).Single();
                // The braces are literal text around the placeholder; for area A the expected
                // label is "{A}".
                labels.AreatextAnalysis.TextFormat = "{" + labels.AreatextAnalysis.TextFormat + "}";
                Assert.Equal("{A}", labels.AreatextAnalysis.GetObjectLabel(0));
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
