/*
 * Checks the area legend that a map layer's command inserts on the page. The first two tests write
 * a GeoJSON file of squares into a temp folder, insert it as a map through the geographic layer
 * factory, and find the command by its type name among the commands of the sheet's top-level
 * components. They run it, lay the page out and measure the legend directly or in a PNG export.
 * The third test writes an AreaLegend to XML and reads it into a new one. Both document tests
 * close their document and delete their folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Factories;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using Xunit;

namespace Easymap.Tests.Components
{
    // The Gebietslegende as the map's command "Neue Gebietslegende auf Blatt" puts it on the page.
    public class AreaLegendLayoutTests
    {
        [Fact]
        public void TheGebietslegendesEntriesStandInTheLegendFontWithinItsFrameInThePngExport()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-area-legend-layout");
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "kreise.geojson");
            // Two one-degree squares side by side, lon 8–9 and 9–10 at lat 48–49, keyed Nordkreis
            // and Suedkreis in their KEY property.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""Nordkreis""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""Suedkreis""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The connection string names the GEOJSON provider and gives the file as its DSN.
                // The assertion stops the test at once if the factory reports that nothing was
                // inserted.
                Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                // The command is matched by its type name, not by its type. The first match across
                // all top-level components is run, which is the one on the inserted map's layer.
                sheet.FindByType<WindowlessComponent>(false).SelectMany(c => c.Commands.Cast<Command>()).First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                // Laying the page out now gives the legend's entries and frame their sizes before
                // the font is measured and the legend exported.
                doc.ActivePage.MapContainer.DoPerformLayout();
                var legend = sheet.FindByType<LegendComponent>(false).Single();
                // Its entries in the settings' legend font, in points.
                Assert.Equal(BriveVik.Easymap.GlobalSettings.Current.DefaultLegendFont.Size, LayoutMetricHelper.GetCoordsFontInPoints(legend.Font, legend).Size, 1);
                string png = Path.Combine(folder, "gebietslegende.png");
                // Only the legend is exported, at 300 dpi, into the PNG that the frame check then
                // scans.
                doc.Export(png, legend, 0, 300);
                // No letter of its entries runs into its frame.
                ScaleAndElementTests.AssertNoLetterReachesTheRightFrame(png);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheGebietslegendesSamplesEnlargedTwiceStandTwiceTheLegendFontTall()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-area-legend-enlarged");
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "kreise.geojson");
            // One feature is enough here, because the test looks for exactly one sample box.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""Nordkreis""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                sheet.FindByType<WindowlessComponent>(false).SelectMany(c => c.Commands.Cast<Command>()).First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                var legend = sheet.FindByType<LegendComponent>(false).Single();
                // Symbol enlargement 2, as the legend's settings page sets it: the sample's height is twice the font, its width wider by the sample column's factor.
                ((BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.LegendEntryListBuilder)legend.LegendBuilder).SymbolEnlargement = 2;
                legend.RebuildLegend();
                doc.ActivePage.MapContainer.DoPerformLayout();
                // Single searches all nested components and requires exactly one
                // LegendEntrySampleBox, which the one-feature map provides.
                var sample = legend.FindByType<WindowlessComponent>(true).Single(c => c.GetType().Name == "LegendEntrySampleBox");
                // Both sides are in the legend's coordinate units. For example, a font size of 0.4
                // with enlargement 2 needs a sample 0.8 high, compared to two decimals.
                Assert.Equal(legend.Font.Size * 2, sample.Location.Bounds.Height, 2);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnAreaLegendWithoutARowLimitHasNoRowLimitWhenReadAgain()
        {
            // MaxRows switched off (no cap, no ellipsis row), the legend written and read as the document does.
            var legend = new BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend { MaxRows = null, Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(2, 2, 6, 4)) };
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                // The caller writes the AreaLegend element around WriteXml, and MoveToContent
                // later puts the reader on that same element for ReadXml.
                writer.WriteStartElement("AreaLegend");
                legend.WriteXml(writer);
                writer.WriteEndElement();
            }
            // A fresh AreaLegend is read into, so a null found afterwards comes from the XML and
            // not from the object that was written.
            var read = new BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend();
            using (var reader = System.Xml.XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                read.ReadXml(reader);
            }
            Assert.Null(read.MaxRows);
        }
    }
}
