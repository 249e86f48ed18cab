/*
 * Builds a document over the squares A, B and C from KopplungTests, loads CSV tables through
 * Table, and creates multi-colour area and graph analyses through Insert the way their wizards
 * would. The tests then check painting, labels, tooltips, property pages, PNG exports, shadows and
 * undo. Three places store the test thread's id in the private static nThreadID field of
 * BriveVik.Common.Deferrer. This lets edits on property pages queue deferred actions, which
 * RunPendingActions then executes; the former id is restored in finally. Each test uses its own
 * folder under the temp path and, in finally, closes the document and deletes that folder
 * recursively.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.PropertyPages;
using Xunit;

namespace Easymap.Tests.Maps
{
    /// <summary>
    /// Each test builds and disposes its own document and folder, so tests do not depend on each
    /// other's state.
    /// </summary>
    public class MultiColumnAnalysisTests
    {
        [Fact]
        public void MehrfacheFlaechenfaerbungFromItsWizardHatchesAnAreaInTheColoursOfItsRowsAndOpensItsPages()
        {
            var doc = HierarchyTests.NewDocument();
            // A folder name per test keeps the CSV files of different tests apart; the finally
            // block deletes it with everything in it.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-mehrfache-flaechenfaerbung");
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The former id is kept so the finally block can put it back, and later tests then
            // start with the value they had before.
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                // The out parameter of SquaresAndTable is discarded; only the layer is used, and
                // its elements are looked up by the keys A, B and C.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Area A has two rows (9 and 100), B and C one each.
                var table = Table(doc, folder, "Zeilen", "Gebiet;Umsatz\nA;9\nA;100\nB;55\nC;100\n");
                // The geocoder binds the Gebiet column to the layer, so each row is matched to the
                // area with that key; A gets two rows and B and C one each.
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                // Insert with a null dimension needs exactly one derivat of MultiFlaechenfaerbung;
                // the cast fails if the created analysis is of another type.
                var analysis = (BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung)Insert(doc, "MultiFlaechenfaerbung", null, settings);
                // Insert must have added the analysis to the document's analysis manager.
                Assert.Contains(analysis, doc.AnalysisManager.Items.Cast<Analysis>());

                // Eigenschaften: the colour page, where the value column is chosen (the hatch width is one for all areas).
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // All flattens each page into its control tree, so the classification page is
                // found however deeply it is nested; Single requires exactly one.
                var page = pages.SelectMany(All).OfType<PageKlassifizierung>().Single();
                // The page already names Umsatz as its value column without the test choosing it.
                Assert.Equal("Umsatz", page.DataColumnName);
                // Three classes of the values, as entered in the row Anzahl Klassen.
                var count = All(page).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Anzahl Klassen");
                // SetFormattedValue returns whether the typed text was accepted; its effect is
                // queued, so RunPendingActions must run before the classification is read.
                Assert.True(count.SetFormattedValue("3"));
                BriveVik.Common.Deferrer.RunPendingActions();
                // Released only after the pending actions have applied the edit.
                PropertyDialog.ReleasePropertyPages(pages);

                // Painted: A in stripes of the colours of 9 and 100, B and C each in the one colour of its class.
                var elements = layer.LogicalLayer.Elements;
                // For each key an area paint is requested, and the resulting brush fills a 60 by
                // 60 bitmap; the distinct ARGB values of its pixels are the colours that brush
                // paints.
                var colours = new[] { "A", "B", "C" }.Select(key =>
                {
                    // The styling context is built from two lambdas; the key, element index and
                    // parent placement identify the area being painted.
                    var paint = new BriveVik.Maps.Providers.AreaPaintEventArgs(new BriveVik.Maps.Layout.Styles.StyleSizeConversion.DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                    // OnAreaPaint must report that it painted, leaving its brush in paint.Brush
                    // for the fill below.
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(60, 60);
                    using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                        g.FillRectangle(paint.Brush, 0, 0, 60, 60);
                    // Distinct over all 3600 pixels: a hatch in two colours yields two values, and
                    // a plain fill yields one.
                    return Enumerable.Range(0, 60).SelectMany(x => Enumerable.Range(0, 60).Select(y => bitmap.GetPixel(x, y).ToArgb())).Distinct().ToArray();
                }).ToArray();
                // Maps a value to the ARGB of the representative colour of its class, so it can be
                // compared with painted pixels.
                System.Func<double, int> colour = v => BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(analysis.Klassifizierung.Analyse(v).farbe).ToArgb();
                // With three classes, 9, 55 and 100 must fall into three different classes, or the
                // per-area checks below could not tell them apart.
                Assert.Equal(3, new[] { colour(9), colour(55), colour(100) }.Distinct().Count());
                // A's rows 9 and 100 must both appear as colours; both sides are sorted because
                // the order of colours in the hatch is not fixed.
                Assert.Equal(new[] { colour(9), colour(100) }.OrderBy(c => c), colours[0].OrderBy(c => c));
                // B's single row 55 paints one colour only, and C's single row 100 below does the
                // same.
                Assert.Equal(new[] { colour(55) }, colours[1]);
                Assert.Equal(new[] { colour(100) }, colours[2]);
            }
            finally
            {
                // Restored before the document closes, whether or not the assertions passed.
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MehrfacheFlaechenfaerbungsLabelsShowTheirValuesAfterTheTooltipOfAnAreaWithTwoRows()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-mehrfache-flaechenfaerbung-tooltip");
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Same table as the previous test: A has rows 9 and 100, B has 55 and C has 100.
                var table = Table(doc, folder, "Zeilen", "Gebiet;Umsatz\nA;9\nA;100\nB;55\nC;100\n");
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var analysis = (BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung)Insert(doc, "MultiFlaechenfaerbung", null, settings);
                // Labels and tooltips of Umsatz; the mouse rests on area A (two rows) first.
                analysis.TextFormat = "[Umsatz]";
                analysis.TooltipTextFormat = "[Umsatz]";
                // The tooltip for A, which has two rows, must contain 100, one of its values.
                Assert.Contains("100", analysis.GetTooltipText("A"));
                var elements = layer.LogicalLayer.Elements;
                // Labels are fetched by element index; B's single row gives 55.
                Assert.Contains("55", analysis.GetObjectLabel((int)elements["B"].Index));
                // After the tooltip for A has been read, A's label must still show 109, which is 9
                // + 100 of its two rows.
                Assert.Contains("109", analysis.GetObjectLabel((int)elements["A"].Index));
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GraphanalyseStandortbezogenFromItsWizardDrawsItsLinesInTheColoursAndWidthsOfTheirClasses()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-standorte");
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Two lines across the three squares, the lower of 10, the upper of 90, from Lat/Lon to Lat2/Lon2.
                var table = Table(doc, folder, "Beziehungen", "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;8.2;48.3;10.8;48.3;10\n2;8.2;48.7;10.8;48.7;90\n");
                // Record-based settings take the map from the layer's geographic area, since each
                // row is placed by its coordinates rather than by an area key.
                var settings = new RecordBasedAnalysisEditSettings { DataSource = table, Map = layer.GeographicArea };
                // The first geocoder places each line's start from the columns Lat and Lon; the
                // invariant culture of Table makes 8.2 parse as a number.
                settings.GeocoderSettings.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" }, table, layer.GeographicArea, null);
                // The second geocoder places each line's end from Lat2 and Lon2, converted against
                // the same table and area.
                settings.GeocoderSettings2.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat2", m_FieldLon = "Lon2" }, table, layer.GeographicArea, null);
                // The standortbezogen derivat of Graphanalyse is picked by its dimension name.
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Graphanalyse)Insert(doc, "Graphanalyse", "standortbezogen", settings);
                // Both graph analyses share these checks by passing in their implementation.
                AssertLinesInClassColoursAndWidths(doc, analysis, analysis.GraphanalyseImplementation, folder);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Eigenschaften: Menge chosen on the pages Farbe and Größe, two classes each; the page exported as PNG shows the
        // line of 10 and the line of 90 in the colours of their classes, the line of 90 wider (its class's greater width).
        private static void AssertLinesInClassColoursAndWidths(EMDocument doc, Analysis analysis, BriveVik.Maps.Analysis.Common.GraphanalyseImplementation impl, string folder)
        {
            // The analysis must be in the document before its pages are opened.
            Assert.Contains(analysis, doc.AnalysisManager.Items.Cast<Analysis>());
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Classification pages are collected from every page's control tree; their sorted
                // titles must be exactly Farbe, Größe and Strichlierung.
                var classes = pages.SelectMany(All).OfType<PageKlassifizierung>().ToArray();
                Assert.Equal(new[] { "Farbe", "Größe", "Strichlierung" }, classes.Select(p => p.Text).OrderBy(t => t));
                // Strichlierung keeps its settings; only colour and size get Menge and two classes
                // each.
                foreach (var page in classes.Where(p => p.Text != "Strichlierung"))
                {
                    // The column is set before the class count, and both edits on a page are
                    // queued.
                    page.DataColumnName = "Menge";
                    Assert.True(All(page).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Anzahl Klassen").SetFormattedValue("2"));
                }
                // Runs the queued updates of both pages while the test thread still counts as the
                // UI thread, and before the pages are released.
                BriveVik.Common.Deferrer.RunPendingActions();
                PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
            }
            System.Func<double, int> colour = v => BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(impl.KlassifizierungFarbe.Analyse(v).farbe).ToArgb();
            // With two classes, 10 and 90 must land in different colour classes.
            Assert.NotEqual(colour(10), colour(90));
            // They must also land in size classes where the symbol size of 90 is larger than that
            // of 10.
            Assert.True(impl.KlassifizierungGroesse.Analyse(90.0).Symbolsize > impl.KlassifizierungGroesse.Analyse(10.0).Symbolsize);

            string png = Path.Combine(folder, "graph.png");
            // Exports the drawing area of the active page's map container to the PNG file, which
            // is read back below.
            doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
            using (var image = new System.Drawing.Bitmap(png))
            {
                // A lookup from ARGB value to its pixels gives how much of the image each class
                // colour covers.
                var pixels = Enumerable.Range(0, image.Width).SelectMany(x => Enumerable.Range(0, image.Height).Select(y => image.GetPixel(x, y).ToArgb())).ToLookup(c => c);
                // The line of 10 must cover more than 20 pixels of its class colour.
                Assert.True(pixels[colour(10)].Count() > 20);
                // The wider line of 90 must cover more than twice as many pixels; for example, 25
                // pixels for 10 require more than 50 for 90.
                Assert.True(pixels[colour(90)].Count() > 2 * pixels[colour(10)].Count());
            }
        }

        /// <summary>
        /// Pre-order walk: the control itself, then recursively each child, so OfType sees every
        /// nested control.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control c)
        {
            // Controls is read at each call, so the walk reflects the tree as it is at that
            // moment.
            return new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(All));
        }

        /// <summary>
        /// Writes the text as a semicolon-separated CSV named after the table, reads it with header
        /// and type detection, and registers it in the document as a data source captioned name.
        /// </summary>
        private static EMDataSource Table(EMDocument doc, string folder, string name, string text)
        {
            string csv = Path.Combine(folder, name + ".csv");
            File.WriteAllText(csv, text);
            // The invariant culture fixes the decimal point, so values such as 48.3 are read the
            // same whatever the machine's culture is.
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            var table = new EMDataSource(doc.DataManager, provider) { Caption = name };
            // Generates columns from the detected headers, so lookups such as
            // table.Columns["Gebiet"] find them.
            table.AutoGenerateColumns();
            // Registered with the document so that analyses and geocoders can use it.
            DocumentHelper.CreateNewDataSource(doc, table);
            return table;
        }

        // Analysen > (kind) [> subtype]: the derivat's analysis created, initialized with the wizard's settings and inserted.
        private static Analysis Insert(EMDocument doc, string kind, string dimension, AnalysisEditSettings settings)
        {
            // With dimension null, the predicate accepts every derivat, so the kind must have
            // exactly one; otherwise the one whose dimension name matches is taken.
            var derivat = Analyseninformation.Default[kind].Derivate.Single(d => dimension == null || d.Dimension.Name == dimension);
            // The factory creates the derivat's implementing type and takes its
            // immediate-initialize flag from the derivat.
            var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
            var analysis = factory.Create();
            // Initialized before insertion, so the analysis gets its data source and geocoders
            // from the settings before it enters the document.
            factory.InitializeAnalysis(analysis, settings);
            factory.Insert(analysis);
            return analysis;
        }

        [Fact]
        public void GraphanalyseGebietsbezogenFromItsWizardDrawsItsLinesBetweenTheAreasInTheColoursAndWidthsOfTheirClasses()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-gebiete");
            try
            {
                var analysis = GraphanalyseGebietsbezogen(doc, folder, out var layer);
                AssertLinesInClassColoursAndWidths(doc, analysis, analysis.GraphanalyseImplementation, folder);
                // Each line runs from the centre of its first area to that of its second.
                var area = new[] { "A", "B", "C" }.ToDictionary(key => X(BriveVik.Maps.Providers.LayerElementExtensions.GetRepresentativeGeoCoordinate(layer.LogicalLayer.Elements[key])));
                // A line for which GetLine returns false becomes an empty string, which makes the
                // comparison below fail.
                var ends = Enumerable.Range(0, analysis.LinesCount).Select(i => analysis.GetLine(i, out var from, out var to) ? area[X(from)] + ">" + area[X(to)] : "").OrderBy(e => e);
                // Two lines: A>B combines the rows 4 and 6, and B>C is the row of 90.
                Assert.Equal(new[] { "A>B", "B>C" }, ends);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Analysen > Graphanalyse > gebietsbezogen on the squares A/B/C: from area A to B 4 and 6 (a line of 10), from B to C 90.
        private static BriveVik.Maps.Analysis.Mapbased.Graphanalyse GraphanalyseGebietsbezogen(EMDocument doc, string folder, out BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer layer)
        {
            // Only the layer is passed back; the table that SquaresAndTable creates is discarded.
            layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
            var table = Table(doc, folder, "Beziehungen", "Von;Nach;Menge\nA;B;4\nA;B;6\nB;C;90\n");
            var settings = new MapBasedAnalysisEditSettings { DataSource = table };
            // Von binds each row's start area and Nach its end area; the two rows from A to B give
            // one line of 4 + 6 = 10.
            settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Von"] };
            settings.AnalyseGeocoderDefinition2 = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Nach"] };
            return (BriveVik.Maps.Analysis.Mapbased.Graphanalyse)Insert(doc, "Graphanalyse", "gebietsbezogen", settings);
        }

        [Fact]
        public void AGraphanalysesLineIsAsWideOnThePageAsItsClassInASmallExportOfAZoomedOutMap()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-breite");
            try
            {
                // Lines A>B and B>C in one class of 0.3 cm.
                var impl = GraphanalyseGebietsbezogen(doc, folder, out var layer).GraphanalyseImplementation;
                // Precision 3 compares the width after rounding both values to three decimal
                // places.
                Assert.Equal(0.3f, impl.GetObjectWidth(90.0), 3);

                // The map zoomed out, the page exported 800 px high (26.9 px/cm): each line 0.3 cm = 8 px wide.
                BriveVik.WindowlessComponents.WindowlessZoomableContainerExtensionMethods.Zoom(layer.GeographicArea, 4f);
                string png = Path.Combine(folder, "graph.png");
                // The width 800 is passed together with 96 as the export arguments; the PNG is
                // read back below.
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 800, 96);
                // Both lines share one class, so the colour of 90 is the colour of every line
                // pixel.
                int colour = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(impl.KlassifizierungFarbe.Analyse(90.0).farbe).ToArgb();
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // For each pixel column, the number of line-coloured pixels is the line's
                    // thickness there; columns without the line are dropped.
                    var widths = Enumerable.Range(0, image.Width).Select(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).ToArgb() == colour)).Where(n => n > 0);
                    // The most common thickness must be 0.3 cm × 26.9 px/cm ≈ 8 px, allowing one
                    // pixel either way, so 7 to 9.
                    Assert.InRange(widths.GroupBy(n => n).OrderByDescending(g => g.Count()).First().Key, 7, 9);
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AGraphanalyseWithOnlyItsSizeChosenSizesItsLinesByTheirValues()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-nur-groesse");
            // Sets the UI thread id for the whole test so the Größe edit is queued and
            // RunPendingActions applies it.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var analysis = GraphanalyseGebietsbezogen(doc, folder, out _);
                // Eigenschaften: Menge chosen on the page Größe only, the page Farbe left empty.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Only the Größe page gets a column; no class count is set there.
                pages.SelectMany(All).OfType<PageKlassifizierung>().Single(p => p.Text == "Größe").DataColumnName = "Menge";
                BriveVik.Common.Deferrer.RunPendingActions();
                PropertyDialog.ReleasePropertyPages(pages);

                // The lines' sizes read Menge: 10 from A to B, 90 from B to C.
                var sizes = Enumerable.Range(0, analysis.LinesCount).Select(i => analysis.GetData(i, out _, out var size, out _) ? System.Convert.ToDouble(size) : -1).OrderBy(v => v);
                // 10 is the sum 4 + 6 of the rows from A to B, and 90 is the row from B to C.
                Assert.Equal(new[] { 10.0, 90.0 }, sizes);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheGraphanalysesTabListsItsSettingsByTheirGermanNames()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-tab");
            try
            {
                var analysis = GraphanalyseGebietsbezogen(doc, folder, out _);

                // Eigenschaften: the analysis's own tab shows the line settings under their German names, none under Misc.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Only the analysis's PageProperties pages are searched; each TypeDescriptor-based
                // row yields its PropertyDescriptor.
                var rows = pages.OfType<BriveVik.Common.Controls.Wizard.Special.PageProperties>().SelectMany(All).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>()
                    .SelectMany(g => g.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).Select(i => i.PropertyDescriptor).ToList();
                // The sorted display names must be exactly these seven, so no other property of
                // the analysis may show there.
                Assert.Equal(new[] { "Anfang", "Art", "Ausgangswinkel", "Darstellungsbedingung", "Ende", "Schattenabstand", "Schattenfarbe" }, rows.Select(p => p.DisplayName).OrderBy(n => n));
                // Misc is the default category of a property without its own category attribute,
                // so every row must carry its own category.
                Assert.DoesNotContain(rows, p => p.Category == "Misc");
                PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AShadowSetOnTheGraphanalysesTabIsDrawnAtOnceInTheShownMapWindow()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-schatten");
            try
            {
                var analysis = GraphanalyseGebietsbezogen(doc, folder, out _);
                // The form is shown so the map container has a real size and can be drawn into a
                // bitmap.
                doc.Form.Show();
                var host = doc.ActivePage.MapContainer;
                // Counts pure black pixels in the map container after forcing a refresh, drawing
                // it with DrawToBitmap.
                System.Func<int> black = () =>
                {
                    host.Refresh(true);
                    using (var image = new System.Drawing.Bitmap(host.Width, host.Height))
                    {
                        host.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, host.Width, host.Height));
                        return Enumerable.Range(0, image.Width).Sum(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).ToArgb() == System.Drawing.Color.Black.ToArgb()));
                    }
                };
                // Baseline count before any shadow is set, so black already in the map does not
                // count.
                int before = black();

                // Beziehungen (differenziert): Schattenfarbe Black and Schattenabstand 6 pt typed into their rows; the map window,
                // painted again, shows the lines' black shadows.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                var rows = pages.OfType<BriveVik.Common.Controls.Wizard.Special.PageProperties>().SelectMany(All).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>()
                    .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).ToList();
                // The row accepts the colour by its name, typed as text.
                Assert.True(rows.Single(i => i.PropertyName == "Schattenfarbe").SetFormattedValue("Black"));
                // Six is the shadow offset, typed the same way.
                Assert.True(rows.Single(i => i.PropertyName == "Schattenabstand").SetFormattedValue("6"));
                // No RunPendingActions here, so the redraw below must follow from the property
                // change itself.
                PropertyDialog.ReleasePropertyPages(pages);
                // More than 100 extra black pixels count as the lines' shadows having been drawn.
                Assert.True(black() > before + 100);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RueckgaengigOfAShadowSetOnTheGraphanalysesDockedTabTakesItBack()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-schatten-undo");
            try
            {
                var analysis = GraphanalyseGebietsbezogen(doc, folder, out _);
                doc.Form.Show();
                // Eigenschaften (docked): Schattenfarbe Black on Beziehungen (differenziert), then Bearbeiten > Rückgängig.
                DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
                // Exactly one PropertyView node is expected in the document.
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Cast<System.Windows.Forms.Control>().Single();
                Assert.True(All(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Schattenfarbe").SetFormattedValue("Black"));
                ((System.Windows.Forms.ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                // Undo must restore the shadow colour to Transparent.
                Assert.Equal(System.Drawing.Color.Transparent.ToArgb(), analysis.GraphanalyseImplementation.Properties.ShadowColor.ToArgb());
                // Undo must also leave both lines of the analysis in place.
                Assert.Equal(2, analysis.LinesCount);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        private static string X(BriveVik.Maps.Providers.IGeoCoordinate c)
        {
            // Projects the coordinate into its native reference and formats X rounded to one
            // decimal with the invariant culture, so equal coordinates give equal string keys.
            return System.Math.Round(c.ToPoint(c.GetNativeSpatialReference()).X, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void GraphanalyseStandortbezogensWeiterShowsTheRecordBasedDataPageWithoutAnError()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graphanalyse-weiter");
            // Errors in a window's message handling reach Application.ThreadException, not the caller.
            var errors = new System.Collections.Generic.List<System.Exception>();
            // The handler only collects exceptions; they are checked after the wizard has closed.
            System.Threading.ThreadExceptionEventHandler caught = (s, e) => errors.Add(e.Exception);
            System.Windows.Forms.Application.ThreadException += caught;
            System.Windows.Forms.Panel panel = null;
            bool shown = false;
            // Standortbezogen chosen, Weiter; the data page laid out, then Abbrechen.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Takes the last visible modal form if it is a wizard dialog; until one is open,
                // each tick does nothing.
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                if (dialog == null)
                    return;
                // First tick with the dialog: chooses standortbezogen on the subtype page through
                // reflection, presses Weiter and grabs panelGeocoders, leaving the check to the
                // next tick after layout.
                if (panel == null)
                {
                    var subtype = dialog.ActivePage;
                    subtype.GetType().GetProperty("SelectedAnalysis").SetValue(subtype, Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "standortbezogen"));
                    dialog.NextButton.PerformClick();
                    panel = All(dialog).OfType<BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings>().Single().Controls.OfType<System.Windows.Forms.Panel>().Single(c => c.Name == "panelGeocoders");
                    return;
                }
                timer.Stop();
                // Shown means some child of the panel is visible, has a non-zero size and lies at
                // least partly inside the panel's client area.
                shown = panel.Controls.Cast<System.Windows.Forms.Control>().Any(c => c.Visible && c.Width > 0 && c.Height > 0 && panel.ClientRectangle.IntersectsWith(c.Bounds));
                // Cancelling closes the wizard, so StartProcess returns and the assertions run.
                dialog.AbbrechenButton.PerformClick();
            };
            try
            {
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                Table(doc, folder, "Beziehungen", "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;8.2;48.3;10.8;48.3;10\n");
                // Analysen > Graphanalyse...
                timer.Start();
                // The wizard runs modally here while the timer's ticks drive it.
                new AnalysisInitializationProcess(doc) { AnalyseGrundtyp = "Graphanalyse" }.StartProcess(doc.MainForm);
                // Stopped again in case the wizard closed without the timer reaching its own Stop.
                timer.Stop();
                // Any exception raised while the data page was laid out would have been collected
                // here.
                Assert.Empty(errors);
                Assert.True(shown);
            }
            finally
            {
                // The handler is removed so it does not collect errors from later tests.
                System.Windows.Forms.Application.ThreadException -= caught;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
