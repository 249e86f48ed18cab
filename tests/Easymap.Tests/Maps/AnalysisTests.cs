/*
 * Tests of map analyses (area colouring, symbol, diagram, isoline, heatmap and Datengebirge) and
 * of what the program does with them: drawing, property pages, legends, clipboard, undo and page
 * export. Most tests build a document with a squares map and a table, insert an analysis the way
 * its factory or wizard does, and then check colours, pixels, controls or the undo list.
 * InsertAnalysis is the shared insertion path. InANewDocument and OnTheUiThread give each test a
 * fresh document and temporary folder and remove both afterwards; OnTheUiThread also swaps the
 * Deferrer's private UI thread id for the test's thread and restores it. Tests that open modal
 * dialogs start a WinForms timer first, because its ticks arrive through the dialog's own message
 * loop while the opening call is still blocked.
 */
using System;
using System.Data;
using System.Linq;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Maps
{
    /// <summary>
    /// All tests run on the thread xUnit gives them. Several show WinForms forms on that thread and
    /// pump its messages with Application.DoEvents, so they depend on window handles being created
    /// there. Tests that open a second document close it in their own finally block, inside the
    /// first document's cleanup.
    /// </summary>
    public class AnalysisTests
    {
        // An area colouring of the squares A/B/C keyed by Gebiet, inserted through its factory with what the wizard's
        // data-basis page hands on (table, layer, key column); a value column given is set before the insert.
        internal static EinfacheFlaechenfarbung InsertAreaColouring(BriveVik.Easymap.App.Doc.EMDocument doc, GeographicLayer layer, BriveVik.Easymap.App.DataManager.EMDataSource table, string column = null)
        {
            // Fixes the type argument to EinfacheFlaechenfarbung and passes every other argument
            // to InsertAnalysis unchanged.
            return InsertAnalysis<EinfacheFlaechenfarbung>(doc, layer, table, column);
        }

        // An analysis of the squares' table by its column Gebiet, as its wizard inserts it (factory).
        internal static T InsertAnalysis<T>(BriveVik.Easymap.App.Doc.EMDocument doc, GeographicLayer layer, BriveVik.Easymap.App.DataManager.EMDataSource table, string column = null) where T : MapBasedAnalysis
        {
            // The edit settings carry the table twice: on the settings, and on the geocoder
            // definition that binds the table's Gebiet column to the layer's areas. A row's Gebiet
            // value therefore names the area it belongs to, and every table passed here must have
            // a column named Gebiet.
            var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
            settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
            // The factory creates by AnalysisType, so Create is expected to return an instance of
            // T; the cast throws InvalidCastException if it returns anything else.
            var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = typeof(T) };
            var analysis = (T)factory.Create();
            // Initialization takes the settings into the analysis before it belongs to the
            // document. Insert then joins it to the document, and that is the step the undo tests
            // below take back with a single Undo.
            factory.InitializeAnalysis(analysis, settings);
            // With no column given, the analysis keeps whatever first data column initialization
            // chose. A given column overwrites slot 0 between initialization and insertion, so the
            // inserted analysis already reads it when it joins the document.
            if (column != null)
                analysis.DataColumnNames[0] = column;
            factory.Insert(analysis);
            return analysis;
        }

        /// <summary>
        /// Builds an area colouring by hand on a Paper that belongs to no document: a map made from
        /// a generated file, the Umsatz table keyed by Nummer, and two value classes. The test then
        /// draws only the analysis's output layer into a bitmap and reads one pixel inside each
        /// area.
        /// </summary>
        [Fact]
        public void AreaColouringPaintsEachAreaInTheColourOfItsClass()
        {
            // MakeMap returns the data source name of a generated map file; it is put after the
            // provider name in the connection string that GeographicLayerFactory opens.
            string map = Easymap.Tests.Controls.MapViewTests.MakeMap("area-colouring");
            using (var host = new PaperBasedContainerCtrl { Size = new System.Drawing.Size(400, 400) })
            {
                host.Zeichenflaeche = new Paper();
                // CreateAndInsert reports success as a bool. Asserting it here makes a missing map
                // fail at this point instead of in the Single lookups that follow.
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(host.Zeichenflaeche));
                // Single throws unless the paper holds exactly one GeographicArea, and that area
                // holds exactly one layer whose logical layer is an area layer. The test is
                // therefore tied to a map file with one area layer.
                var layer = host.Zeichenflaeche.Childs.OfType<GeographicArea>().Single().Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is ILogicalAreaLayer);

                // Set up as the program's area colouring import does: base layer, key column, data column, table.
                var analysis = new EinfacheFlaechenfarbung();
                analysis.Layer = layer;
                // The key column: rows with the same Nummer are aggregated into one value for the
                // area with that key, which is why the table's three rows give two aggregated
                // rows.
                analysis.GroupByColumnName = "Nummer";
                analysis.DataColumnNames[0] = "Betrag";
                analysis.DataSource = Umsatz();
                // The classes go into the analysis's own Klassifizierung. DataType double matches
                // the Betrag column, and each Werteklasse covers von to bis and paints with the
                // brush in farbe. For example, 5 lies between 0 and 50 and takes red, and 70 lies
                // between 50 and 1000 and takes blue.
                var classes = analysis.Klassifizierung;
                classes.DataType = typeof(double);
                classes.InsertKlasse(0, new Werteklasse(classes) { von = 0.0, bis = 50.0, farbe = new SolidBrush(Color.FromArgb(255, 0, 0)) });
                classes.InsertKlasse(1, new Werteklasse(classes) { von = 50.0, bis = 1000.0, farbe = new SolidBrush(Color.FromArgb(0, 0, 255)) });
                // What "add analysis" does before it joins the document: the output layer goes onto the map.
                analysis.UpdateOutputLayer();

                // One aggregated row per area: the table's keys match the map's areas.
                Assert.Equal(2, ((System.Collections.IList)analysis.AggregatedTable).Count);

                // The analysis's output layer painted (degrees to pixels, x 8..10, y 50..48).
                var output = (GeographicLayer)analysis.AnalyseLayer;
                // The output layer sits beside the base layer under the same GeographicArea, not
                // in a map of its own.
                Assert.Same(layer.Parent, output.Parent);
                // Bitmap and graphics both come from the library's WinForms factory. The using
                // block disposes the graphics before any pixel is read, so all drawing is finished
                // by then.
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                {
                    g.Clear(Color.White);
                    // The matrix maps x_px = 100·lon − 800 and y_px = −100·lat + 5000. So lon 8
                    // gives pixel 0 and lon 10 gives pixel 200, lat 50 gives row 0 and lat 48
                    // gives row 200. The 200 x 200 bitmap therefore spans exactly the range given
                    // in the comment above.
                    g.Transform = new Matrix(100f, 0f, 0f, -100f, -800f, 5000f);
                    // Only the output layer's logical layer is drawn, so any colour that is not
                    // the white background comes from the analysis and not from the base layer.
                    output.LogicalLayer.Draw(new DrawArgs(g, new DefaultStylingContext(() => 100000, () => 1)));
                }
                // Area 1 (5) falls into the red class, area 2 (30 + 40 = 70, summed) into the blue one.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(50, 100).ToArgb());
                // Worked back through the matrix, pixel (50, 100) is lon 8.5, lat 49 and pixel
                // (150, 100) is lon 9.5, lat 49. The test relies on area 1 covering the first
                // point and area 2 the second. ToArgb compares alpha as well as colour.
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(150, 100).ToArgb());
            }
        }

        /// <summary>
        /// Gives a Symbolanalyse the same table and the same two value ranges, for symbol size and
        /// for colour. It checks the returned bounds for size and pixels of a drawn bitmap for
        /// colour and extent.
        /// </summary>
        [Fact]
        public void SymbolAnalysisSizesAndColoursEachAreasSymbolByItsClass()
        {
            string map = Easymap.Tests.Controls.MapViewTests.MakeMap("symbols");
            using (var host = new PaperBasedContainerCtrl { Size = new System.Drawing.Size(400, 400) })
            {
                host.Zeichenflaeche = new Paper();
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(host.Zeichenflaeche));
                var layer = host.Zeichenflaeche.Childs.OfType<GeographicArea>().Single().Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is ILogicalAreaLayer);

                var analysis = new Symbolanalyse();
                analysis.Layer = layer;
                analysis.GroupByColumnName = "Nummer";
                // All of the first three data column slots read Betrag, so whichever slot the size
                // or colour classification uses, it sees the same summed amount.
                for (int i = 0; i < 3; i++)
                    analysis.DataColumnNames[i] = "Betrag";
                analysis.DataSource = Umsatz();
                // Sizes (cm) and colours by class, as the classification page sets them.
                var impl = analysis.SymbolanalyseImplementation;
                // Each classification is emptied with Clear and then given the same two ranges, so
                // a value takes its size and its colour from the same range: 5 gives 0.5 and red,
                // and 70 gives 1.5 and blue.
                foreach (var classes in new[] { impl.KlassifizierungGroesse, impl.KlassifizierungFarbe })
                {
                    classes.Clear();
                    classes.DataType = typeof(double);
                    classes.InsertKlasse(0, new Werteklasse(classes) { von = 0.0, bis = 50.0, Symbolsize = 0.5, farbe = new SolidBrush(Color.FromArgb(255, 0, 0)) });
                    classes.InsertKlasse(1, new Werteklasse(classes) { von = 50.0, bis = 1000.0, Symbolsize = 1.5, farbe = new SolidBrush(Color.FromArgb(0, 0, 255)) });
                }
                // Called only after both classifications hold their final classes, so the output
                // layer is made from those classes.
                analysis.UpdateOutputLayer();

                // Area 1 (5) gets the small red symbol, area 2 (30 + 40 = 70) the large blue one.
                int index1 = analysis.ObjectIndex("1"), index2 = analysis.ObjectIndex("2");
                // This PaintArgs overload carries no graphics and is used only for the returned
                // rectangle. At the origin, under an identity matrix, the rectangle's Width is
                // compared with the class's Symbolsize to three decimals.
                Func<int, RectangleF> bounds = i => analysis.DrawObject(new PointAnalysisPaintArgs(i, new PointF(0, 0), DrawObjectAspects.DrawObject, new Matrix()));
                Assert.Equal(0.5f, bounds(index1).Width, 3);
                Assert.Equal(1.5f, bounds(index2).Width, 3);

                // Each symbol is drawn centred on its own point, x 50 and x 150 at y 50. Each is
                // sampled at its centre and 15 pixels to its right.
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 100);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                {
                    g.Clear(Color.White);
                    analysis.DrawObject(new PointAnalysisPaintArgs(index1, g, new PointF(50, 50), DrawObjectAspects.DrawObject, new Matrix()));
                    analysis.DrawObject(new PointAnalysisPaintArgs(index2, g, new PointF(150, 50), DrawObjectAspects.DrawObject, new Matrix()));
                }
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(150, 50).ToArgb());
                // The large symbol reaches further out than the small one.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50 + 15, 50).ToArgb());
                // Pixel 65 lies outside the small symbol and stays white, while pixel 165 still
                // lies inside the large one and is blue. Together the two checks show that size
                // follows the class in the drawing as well as in the returned bounds.
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(150 + 15, 50).ToArgb());
            }
        }

        /// <summary>
        /// Builds a one-row table whose value is a list holding only null, and a
        /// KlassifizierungColumn beside it. The test checks which brush that column yields for the
        /// row.
        /// </summary>
        [Fact]
        public void AResultTablesColourOfAOneValueListHoldingNothingIsTheRestClasssColour()
        {
            var table = new DataTable("Werte");
            table.Columns.Add("Wert", typeof(object));
            // The outer array is the params array of Rows.Add, so the row's single value Wert
            // becomes the inner array { null }. Passing new object[] { null } alone would bind as
            // the params array itself and make Wert null.
            table.Rows.Add(new object[] { new object[] { null } });
            var source = new DataSource(table, true) { Name = "Werte" };
            // This analysis is never given a layer or a table. It only provides the classification
            // that the colour column reads.
            var analysis = new EinfacheFlaechenfarbung();
            var classes = analysis.Klassifizierung;
            classes.DataType = typeof(double);
            classes.InsertKlasse(0, new Werteklasse(classes) { von = 0.0, bis = 50.0, farbe = new SolidBrush(Color.FromArgb(255, 0, 0)) });
            classes.InsertKlasse(1, new Werteklasse(classes) { von = 50.0, bis = 1000.0, farbe = new SolidBrush(Color.FromArgb(0, 0, 255)) });
            // The colour column as the result table adds it beside its value column.
            var colour = new BriveVik.Maps.Analysis.Data.ResultTables.Columns.KlassifizierungColumn { KlassifizierteAnalyseImplementationProvider = analysis, DataColumnName = "Wert" };
            // Once added to the source, the column can be read through the source's indexer for a
            // row. DataColumnName ties it to Wert. The expected brush is the rest class's own
            // farbe instance, compared by reference, so a brush of merely equal colour would fail.
            source.Columns.Add(colour);

            // Like an empty value, it falls into the rest class.
            Assert.Same(classes.Restklasse.farbe, source[colour, 0]);
        }

        // A new document and a folder for its files (in the temporary folder), both gone after the test.
        static void InANewDocument(string name, System.Action<BriveVik.Easymap.App.Doc.EMDocument, string> test)
        {
            // NewDocument comes from HierarchyTests. The folder is only named here, not created;
            // the test body puts into it whatever files it writes.
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            try
            {
                // Any exception from the test passes on after the finally block has closed the
                // document and removed the folder.
                test(doc, folder);
            }
            finally
            {
                // The document is closed, passing false, before its folder is deleted. Every
                // cleanup in this file keeps this order.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                // Recursive delete removes the folder together with everything the test wrote into
                // it, such as CSV tables, exported PNGs or a saved copy of a document.
                System.IO.Directory.Delete(folder, true);
            }
        }

        // The same, with the test's thread as the program's UI thread, on which the deferred actions run.
        static void OnTheUiThread(string name, System.Action<BriveVik.Easymap.App.Doc.EMDocument, string> test)
        {
            // The thread id that the Deferrer treats as the UI thread is the private static field
            // nThreadID, read and written by reflection. If the field did not exist, GetField
            // would return null and the next line would throw NullReferenceException.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The former value is kept as an object and written back unchanged, so later tests in
            // the same process see the id they had before.
            object formerUiThread = uiThread.GetValue(null);
            // Set before the document is created, so everything the document and its pages queue
            // during the test is queued on a thread that counts as the UI thread.
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                InANewDocument(name, test);
            }
            finally
            {
                // Restored in finally, after InANewDocument's own cleanup has run, so a failing
                // test still leaves the field as it found it.
                uiThread.SetValue(null, formerUiThread);
            }
        }

        /// <summary>
        /// Inserts the area colouring without a value column. The test picks Umsatz on the
        /// classification page, then checks the colours of the three squares and a sheet legend
        /// built by the "Neue Legende auf dem Blatt" command.
        /// </summary>
        [Fact]
        public void AreaColouringInsertedThroughItsWizardTakesTheValueColumnOnItsPropertyPageAndPaintsTheClassColoursByKeyAndItsLegendListsTheClasses()
        {
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            OnTheUiThread("easymap-test-area-colouring-wizard", (doc, folder) =>
            {
                // SquaresAndTable builds the squares' map and their table in the document and
                // folder. It returns the layer the analysis is bound to and hands out the table
                // through the out variable.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                // What the wizard's data-basis page hands on (table, layer, key column); then created, initialized and inserted.
                var analysis = InsertAreaColouring(doc, layer, table);

                // Its property pages, as the property view opens them after the wizard: the value column is picked on the classification page.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Only the direct child controls of each page are searched here, unlike the
                // recursive search of later tests. Single requires exactly one PageKlassifizierung
                // among them.
                var page = pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>()).Single();
                // The column must be offered before it is picked, so a list without Umsatz fails
                // here rather than at the later check of the analysis.
                Assert.Contains("Umsatz", page.AvailableColumns.Select(c => c.Name));
                page.DataColumnName = "Umsatz";
                // The page passes the change to the analysis through the Deferrer's queue. Running
                // the pending actions here makes the analysis hold Umsatz before the assertion,
                // without waiting for a timer.
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal("Umsatz", analysis.DataColumnNames[0]);
                // The pages are released before the data checks, so the rest of the test reads the
                // analysis with no property pages attached.
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);

                // One row per area, and the areas A (9), B (55) and C (100) in three classes of different colours.
                Assert.Equal(3, ((System.Collections.IList)analysis.AggregatedTable).Count);
                // The colour each area is painted in, as the analysis layer asks for it.
                var elements = layer.LogicalLayer.Elements;
                // For each key, the element's Index and ParentPlacement from the base layer go
                // into an AreaPaintEventArgs, as a draw of that area would pass them. OnAreaPaint
                // must return true, and the brush left in the args is the one the area is painted
                // with.
                var colours = new[] { "A", "B", "C" }.Select(key =>
                {
                    var paint = new BriveVik.Maps.Providers.AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    return ((SolidBrush)paint.Brush).Color.ToArgb();
                }).ToArray();
                // Three distinct colours for the values 9, 55 and 100 show that they fell into
                // three classes, and none of the colours is white.
                Assert.Equal(3, colours.Distinct().Count());
                Assert.DoesNotContain(Color.White.ToArgb(), colours);

                // "Neue Legende auf dem Blatt" of the analysis: a row per class.
                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(typeof(BriveVik.Easymap.App.EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
                command.ExecuteAsync().GetAwaiter().GetResult();
                // Among all analysis legends of the document, Single picks the one with a
                // LegendBuilder, which is the one this command made; other analysis legends
                // without a builder are skipped.
                var legend = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
                // The description is requested with no extra requirements and cast to
                // ClassificationDescription. Its three entries match the three classes.
                var description = (BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.ClassificationDescription)legend.GetCurrentLegendDescription(true, BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendDescriptionRequirements.None);
                Assert.Equal(3, description.Entries.Count);
                // Each class row carries a TextElement with the placeholder text {Label}, so
                // counting these placeholders counts the rows.
                Assert.Equal(3, legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Count(t => t.Text == "{Label}"));
                // Each row begins with the colour patch of its class.
                Assert.Equal(3, legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls.LegendSampleElement>().Count());
                // Its header names the value column.
                Assert.Equal("Umsatz", legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single(t => t.Text.StartsWith("{Analyse.")).GetDisplayText());
            });
        }

        /// <summary>
        /// Copies the map with its area colouring into a second document. The test compares the
        /// paint colours of original and copy square by square, then undoes the paste.
        /// </summary>
        [Fact]
        public void AMapWithAnAreaColouringPastedIntoAnotherDocumentIsColouredAsTheOriginalAndGoesWithOneUndo()
        {
            // The GUID in "N" format, 32 hex digits without hyphens, gives each run a folder name
            // of its own.
            InANewDocument("easymap-test-copy-analysis-map-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                // Umsatz is given directly as the value column, since no property page picks it in
                // this test.
                var analysis = InsertAreaColouring(doc, layer, table, "Umsatz");
                // The second document receives the paste; its own finally block closes it inside
                // the first document's cleanup.
                var other = HierarchyTests.NewDocument();
                try
                {
                    // Bearbeiten > Kopieren of the map, Bearbeiten > Einfügen on the other document's sheet.
                    var sheet = other.ActivePage.MapContainer.Zeichenflaeche;
                    // The map, which is the layer's parent, is copied; the test then expects its
                    // layer and analysis to arrive in the other document with it.
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, layer.Parent);
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, sheet);
                    // The pasted layer is found by its caption, which the copy keeps.
                    var copy = sheet.Childs.OfType<GeographicArea>().Single().Childs.OfType<GeographicLayer>().Single(l => l.Caption == layer.Caption);

                    // The copy's areas are painted by an analysis of the other document in the original's colours.
                    var copied = other.AnalysisManager.Items.OfType<EinfacheFlaechenfarbung>().Single(a => a.Layer == copy);
                    // For each square, the original analysis and its copy each paint that square
                    // on their own layer. paint[0] is the original's colour, paint[1] the copy's,
                    // and the two must agree.
                    foreach (string key in new[] { "A", "B", "C" })
                    {
                        var paint = new[] { analysis, copied }.Select(a =>
                        {
                            var element = a.Layer.LogicalLayer.Elements[key];
                            var args = new BriveVik.Maps.Providers.AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, element.Index, element.ParentPlacement);
                            Assert.True(a.OnAreaPaint(null, args));
                            return ((SolidBrush)args.Brush).Color.ToArgb();
                        }).ToArray();
                        Assert.Equal(paint[0], paint[1]);
                    }

                    // One Rückgängig takes the whole paste back.
                    other.UndoManager.Undo();
                    // After one Undo, the pasted map (the copy layer's parent) and the copied
                    // analysis are both deleted, and nothing is left to undo. The paste was
                    // therefore recorded as exactly one step.
                    Assert.True(copy.Parent.Deleted);
                    Assert.True(copied.Deleted);
                    Assert.False(other.UndoManager.CanUndo);
                }
                finally
                {
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(other, false);
                }
            });
        }

        /// <summary>
        /// Inserts a Lupe over a quarter of the map, copies the map and the Lupe together into a
        /// second document, and checks that the undo list and the Lupe's binding to the pasted map
        /// survive Undo and Redo.
        /// </summary>
        [Fact]
        public void AMapAndItsLupePastedIntoAnotherDocumentAreOneStepAndTheLupeKeepsItsMapAfterUndoAndRedo()
        {
            InANewDocument("easymap-test-copy-lupe-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                // The map is the parent of the returned layer. The Lupe is inserted under the
                // map's own parent, beside the map.
                var map = KopplungTests.SquaresAndTable(doc, folder, out var table).Parent;
                // Einfügen > Objekte > Lupe on the map's upper left quarter, its dialog (the map) accepted with OK.
                var loc = map.RootLocation.Bounds;
                // CreateAndInsert shows a modal dialog and blocks. Every 500 ms the timer, ticking
                // inside that dialog's message loop, clicks the AcceptButton of the last modal
                // form. If there is no modal form or it has no accept button, the
                // null-conditionals make the tick do nothing, and it tries again on the next tick.
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (s, e) => (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.AcceptButton as System.Windows.Forms.Button)?.PerformClick();
                timer.Start();
                // The frame keeps the map's corner and takes half its width and half its height,
                // which is the upper left quarter. The call returns only after the timer has
                // accepted the dialog.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.LupeFactory { Document = doc }.CreateAndInsert(map.Parent, new ParallelogramF(new RectangleF(loc.X, loc.Y, loc.Width / 2, loc.Height / 2))));
                // Disposed as soon as the call returns, so it cannot click buttons of later
                // dialogs.
                timer.Dispose();
                var other = HierarchyTests.NewDocument();
                try
                {
                    // Bearbeiten > Kopieren of the map and the Lupe, Bearbeiten > Einfügen on the other document's sheet: one step.
                    var sheet = other.ActivePage.MapContainer.Zeichenflaeche;
                    // Of the children of the map's parent, only the map and any Lupe are copied,
                    // in one call, as one selection.
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, map.Parent.Childs.OfType<WindowlessComponent>().Where(c => c == map || c is Lupe).ToArray());
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, sheet);
                    // The other document's undo list holds exactly one container, named for a
                    // paste of several objects, so the two pasted objects form a single step.
                    Assert.Equal(new[] { "Mehrere Objekte einfügen" }, other.UndoManager.UndoContainers.Select(c => c.Name));

                    // Rückgängig and Wiederholen: the copied Lupe's binding to the copied map is there again, to be saved.
                    var lupe = sheet.Childs.OfType<Lupe>().Single();
                    // Undo followed by Redo: the binding that came with the paste must come back
                    // with it.
                    other.UndoManager.Undo();
                    other.UndoManager.Redo();
                    // FindTo lists the bindings that point to the Lupe's name. At least one of
                    // them must be alive and come from the pasted GeographicArea, identified by
                    // its name on the sheet.
                    Assert.Contains(other.DataBindingManager.FindTo(lupe.Name), b => !b.Deleted && b.BindFrom == sheet.Childs.OfType<GeographicArea>().Single().Name);
                }
                finally
                {
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(other, false);
                }
            });
        }

        /// <summary>
        /// Copies only an analysis legend into a document that has no analysis. The test checks
        /// that the paste adds nothing and records no undo step.
        /// </summary>
        [Fact]
        public void AnAnalysisLegendPastedAloneIntoAnotherDocumentIsNotPastedAndLeavesNothingThere()
        {
            InANewDocument("easymap-test-copy-legend-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                // AreaColouringWithLegend, from LegendUndoTests, sets up an area colouring in the
                // first document and returns its legend.
                var legend = Easymap.Tests.Components.LegendUndoTests.AreaColouringWithLegend(doc, folder);
                var other = HierarchyTests.NewDocument();
                try
                {
                    // Bearbeiten > Kopieren of the legend, Bearbeiten > Einfügen on the other document's sheet, which has no analysis.
                    var sheet = other.ActivePage.MapContainer.Zeichenflaeche;
                    // Counts the items of the data binding and control UI managers that are not
                    // deleted. The count taken before the paste is compared with the count after
                    // it, so any binding or control UI the refused paste left behind shows up as a
                    // difference.
                    Func<int> bindingsAndUIs = () => new BriveVik.Common.ComponentModel.ILTContainer[] { other.DataBindingManager, other.ControlUIManager }.Sum(m => m.Items.Cast<BriveVik.Common.ComponentModel.ILTComponent>().Count(c => !c.Deleted));
                    int before = bindingsAndUIs();
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, legend);
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, sheet);

                    // Nothing of the legend, its binding or its control UI is left, and no step was recorded.
                    Assert.DoesNotContain(sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>(), c => !c.Deleted);
                    Assert.Equal(before, bindingsAndUIs());
                    // No step may be recorded either: a paste that adds nothing leaves the undo
                    // list empty.
                    Assert.False(other.UndoManager.CanUndo);
                }
                finally
                {
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(other, false);
                }
            });
        }

        /// <summary>
        /// Pastes the map with its area colouring twice, into the same document and into a second
        /// one that is then saved and reopened. The test checks that each copied analysis has its
        /// own legend in Inhalt and that the legend is deleted with its analysis.
        /// </summary>
        [Fact]
        public void AnAreaColouringPastedWithItsMapHasItsLegendInInhaltInTheSameAndInAnotherDocumentAfterOpeningAgain()
        {
            InANewDocument("easymap-test-copy-content-legend-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                // The returned analysis is not kept; the test finds the analyses again through
                // each document's analysis manager.
                InsertAreaColouring(doc, layer, table, "Umsatz");
                var other = HierarchyTests.NewDocument();
                try
                {
                    // Bearbeiten > Kopieren of the map, Bearbeiten > Einfügen on this sheet and on the other document's, which is saved and opened again.
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, layer.Parent);
                    // One clipboard content, pasted twice: onto this document's paper and onto the
                    // other document's paper.
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(doc, doc.ActivePage.MapContainer.Zeichenflaeche);
                    BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, other.ActivePage.MapContainer.Zeichenflaeche);
                    // SaveAndReload saves the other document as kopie.empxs in the test folder and
                    // opens it again. The document it returns replaces other, both through the ref
                    // argument and through the assignment, and the finally block closes whichever
                    // document other then holds.
                    other = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref other, System.IO.Path.Combine(folder, "kopie.empxs"));

                    // Each copied analysis has its own legend in Inhalt, as one inserted through its wizard, and it goes with its analysis.
                    Assert.Equal(2, doc.AnalysisManager.Items.OfType<EinfacheFlaechenfarbung>().Select(a => doc.NodeManager.ContentContainer.GetContentComponentsOf(a).Single()).Distinct().Count());
                    var copied = other.AnalysisManager.Items.OfType<EinfacheFlaechenfarbung>().Single();
                    var legend = other.NodeManager.ContentContainer.GetContentComponentsOf(copied).Single();
                    Assert.Equal("Legende für 'Flächenfärbung'", legend.Caption);
                    // Deleting the copied analysis through DocumentHelper must delete its legend
                    // as well.
                    BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponent(other, copied);
                    Assert.True(legend.Deleted);
                }
                finally
                {
                    // Checked for null because SaveAndReload reassigns other.
                    if (other != null)
                        BriveVik.Easymap.App.EMApplication.Current.CloseDocument(other, false);
                }
            });
        }

        /// <summary>
        /// Inserts an area colouring and then a Symbolanalyse on the same layer, and undoes only
        /// the second insert.
        /// </summary>
        [Fact]
        public void UndoingASecondAnalysisOnAMapLeavesTheFirstAndTheBaseLayer()
        {
            InANewDocument("easymap-test-undo-analysis-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var colouring = InsertAreaColouring(doc, layer, table);
                // A Symbolanalyse on the same map, then Rückgängig of its "Analyse einfügen".
                var symbols = InsertAnalysis<Symbolanalyse>(doc, layer, table);
                // Undo takes back only the last recorded step, the Symbolanalyse's insert.
                doc.UndoManager.Undo();

                Assert.True(symbols.Deleted);
                // AnalyseLayer is cast to ILTComponent to read Deleted. The symbol analysis's
                // output layer goes with it, while the area colouring and the base layer stay.
                Assert.True(((BriveVik.Common.ComponentModel.ILTComponent)symbols.AnalyseLayer).Deleted);
                Assert.False(colouring.Deleted);
                Assert.False(layer.Deleted);
            });
        }

        /// <summary>
        /// Checks that the legend which the insert put into Inhalt follows its analysis through
        /// Undo and Redo.
        /// </summary>
        [Fact]
        public void AnAnalysisLegendInInhaltGoesWithItsAnalysisOnUndoAndComesBackOnRedo()
        {
            InANewDocument("easymap-test-undo-content-legend-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                // "Analyse einfügen" puts the analysis's legend into Inhalt (Legenden automatisch einfügen, on by default).
                var analysis = InsertAreaColouring(doc, layer, table);
                // Single picks, among all legends in the content container, the one whose provider
                // is this analysis. It must exist right after the insert.
                var legend = doc.NodeManager.ContentContainer.Items.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>().Single(l => l.LegendProvider == analysis);

                doc.UndoManager.Undo();
                Assert.True(analysis.Deleted);
                Assert.True(legend.Deleted);
                doc.UndoManager.Redo();
                Assert.False(analysis.Deleted);
                Assert.False(legend.Deleted);
                // Redo brings back the same objects: the legend still names this very analysis
                // instance as its provider.
                Assert.Same(analysis, legend.LegendProvider);
            });
        }

        /// <summary>
        /// Deletes the analysis, adds a field to its table through the Add Column dialog, and
        /// undoes both. The restored analysis must read the same table again.
        /// </summary>
        [Fact]
        public void ADeletedAnalysisComesBackWithItsTableAfterAFieldWasAddedToTheTable()
        {
            InANewDocument("easymap-test-deleted-analysis-field-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAreaColouring(doc, layer, table, "Umsatz");
                // Löschen of the analysis, then "Feld hinzufügen" on its table (the Tabellen panel's dialog, OK); both undone.
                BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponent(doc, analysis);
                // The dialog is shown modeless with the document's form as owner, so Show returns
                // at once. The test then fills the only TextBox and clicks the OK button itself.
                using (var dialog = new BriveVik.Easymap.App.Dialogs.AddColumnDialog { DataSource = table })
                {
                    dialog.Show(doc.Form);
                    dialog.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = "Neu";
                    dialog.Controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick();
                }
                // Undo runs backwards through the steps: the first Undo removes the field Neu, the
                // second brings back the deleted analysis.
                doc.UndoManager.Undo();
                doc.UndoManager.Undo();
                Assert.False(analysis.Deleted);
                // The analysis reads the same table instance as before, although the table's
                // columns changed and changed back in between.
                Assert.Same(table, analysis.DataSource);
            });
        }

        /// <summary>
        /// Checks the text of the legend's row in the Inhalt explorer right after the analysis is
        /// inserted.
        /// </summary>
        [Fact]
        public void AnAnalysisLegendsRowInInhaltReadsItsCaptionRightAfterTheInsert()
        {
            InANewDocument("easymap-test-content-legend-row-" + Guid.NewGuid().ToString("N"), (doc, folder) =>
            {
                // The Inhalt explorer is fetched before the insert, so it already exists when the
                // legend is added; First takes the first one if the document has more.
                var explorer = doc.FindTypedObject(typeof(BriveVik.Easymap.Controls.InhaltExplorer), false).Cast<BriveVik.Easymap.Controls.InhaltExplorer>().First();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAreaColouring(doc, layer, table);
                var legend = doc.NodeManager.ContentContainer.Items.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>().Single(l => l.LegendProvider == analysis);

                // The row shows the text its cell took when the legend was added (the legend is on no sheet, so its node draws no label).
                Assert.Equal("Legende für 'Flächenfärbung'", explorer.FindNode(legend).Node.Data);
            });
        }

        /// <summary>
        /// Inserts a Symbolanalyse and checks that its property pages contain exactly one labelling
        /// page.
        /// </summary>
        [Fact]
        public void SymbolAnalysisByAreaInsertedThroughItsWizardOpensItsPropertyPagesWithTheLabellingPage()
        {
            InANewDocument("easymap-test-symbol-wizard", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);

                // The property view's pages, among them the labelling page over the table's columns.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Declared null first, because a lambda can refer to its own variable only after
                // that variable is definitely assigned. all yields a control and then, depth
                // first, every descendant control.
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Searched at any depth across all pages: there must be exactly one PageLabelling.
                Assert.Single(pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageLabelling>());
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Sets Umsatz on every classes page of a Symbolanalyse and reads the Aggregation and
        /// Klassifizierung drop-downs.
        /// </summary>
        [Fact]
        public void SymbolAnalysisPagesShowTheAggregationOnceTheColumnArrivesAndOfferTheirKindsOfClassification()
        {
            InANewDocument("easymap-test-symbol-rows", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);

                // Each classes page gets the column: its Aggregation row shows its value, the Klassifizierung row lists the kinds of classification.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Every PageKlassifizierung at any depth of the pages.
                var classes = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().ToArray();
                // combo takes a page's settings grid, finds the single panel that holds a label
                // with the given text, and returns that panel's only ComboBox. Each settings row
                // is such a panel, with a label and an editor.
                System.Func<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung, string, System.Windows.Forms.ComboBox> combo = (page, name) => all(page.GetSettingsGrid()).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == name)).Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                // The column is set on each classes page found.
                foreach (var page in classes)
                    page.DataColumnName = "Umsatz";
                // Every page must show Summe as its aggregation once the column is set, and at
                // least one page must offer Klassifiziert.
                Assert.All(classes, page => Assert.Equal("Summe", combo(page, "Aggregation").Text));
                Assert.Contains(classes, page => combo(page, "Klassifizierung").Items.Cast<object>().Any(o => o.ToString() == "Klassifiziert"));
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Reads the Tabelle row of the classes page, then uses its button to open the data-basis
        /// wizard and switch the analysis to a second table.
        /// </summary>
        [Fact]
        public void AnAnalysisPagesTabelleRowNamesItsTableAndItsEditorChangesItThroughTheDataBasisWizard()
        {
            InANewDocument("easymap-test-analysis-tabelle", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                string csv = System.IO.Path.Combine(folder, "Umsatz2.csv");
                // Semicolon separated, with a header row Gebiet;Umsatz and the rows A 90, B 90 and
                // C 10, read with the invariant culture.
                System.IO.File.WriteAllText(csv, "Gebiet;Umsatz\nA;90\nB;90\nC;10\n");
                var second = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv }) { Caption = "Umsatz2" };
                // The columns are generated from the detected header and data types before the
                // table joins the document through CreateNewDataSource.
                second.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, second);
                // The analysis is inserted on the first table; the second table is only the one
                // the wizard switches to later.
                var analysis = InsertAreaColouring(doc, layer, table);

                // The classes page's row Tabelle (Daten) names the analysis's table, with its editor (which changes the table through
                // CommandShowDatengrundlage) as the row's button, not an empty drop-down.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                // Single across all classes pages: exactly one settings row whose property name is
                // Tabelle.
                var row = pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>()).SelectMany(p => p.GetSettingsGrid().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).Single(i => i.PropertyName == "Tabelle");
                // The row shows the table's caption. Gebiete is expected as the caption of the
                // table made by SquaresAndTable.
                Assert.Equal("Gebiete", row.GetFormattedValue());
                // The editor is compared only by type name; ?. yields null, which fails the
                // comparison, when the row has no editor.
                Assert.Equal("TabelleEditor", row.Editor?.GetType().Name);
                // Its button opens the data-basis wizard on the analysis's table; the second table chosen there and OK: the analysis reads it.
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // shown keeps the table that the wizard had preselected. It is read inside the
                // tick and checked once the wizard has closed.
                object shown = null;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                // Runs inside the wizard's modal message loop. Until a visible modal WizardDialog
                // is open it returns without doing anything; then it handles the wizard once.
                timer.Tick += (s, e) =>
                {
                    var wizard = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (wizard == null)
                        return;
                    // The timer is stopped before the wizard is handled, so the same wizard is not
                    // handled again by a later tick.
                    timer.Stop();
                    // The table list is the TypeDescriptionComboBoxTree named
                    // imageComboBoxTabelle, found at any depth of the wizard.
                    var tables = all(wizard).OfType<BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree>().Single(c => c.Name == "imageComboBoxTabelle");
                    shown = tables.SelectedItem;
                    tables.SelectedItem = second;
                    // Finish closes the wizard, which ends its modal loop and lets the button
                    // click below return.
                    wizard.FinishButton.PerformClick();
                };
                timer.Start();
                // Clicks the button in the row labelled Tabelle of the row's grid. The click
                // blocks while the wizard is modal, and the tick is what ends it.
                all(row.Grid).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Tabelle")).Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                // Stopped here as well, for a run in which no wizard appeared and the tick never
                // stopped itself.
                timer.Stop();
                // The wizard opened on the analysis's current table. After Finish, both the
                // analysis and the row read the second table, captioned Umsatz2.
                Assert.Same(table, shown);
                Assert.Same(second, analysis.DataSource);
                Assert.Equal("Umsatz2", row.GetFormattedValue());
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Shows the Symbolanalyse's property dialog, chooses Vorgegeben on the Farbe tab, and
        /// collects every exception that message handling raises along the way.
        /// </summary>
        [Fact]
        public void ChoosingVorgegebenOnTheFarbeTabShowsItsPageWithoutUser32()
        {
            // This test manages the document and folder itself; its own finally also removes the
            // ThreadException handler.
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-symbol-vorgegeben");
            // Errors in a window's message handling reach Application.ThreadException, not the caller.
            var errors = new System.Collections.Generic.List<Exception>();
            // Each exception raised during message handling is added to errors, so the test can
            // assert afterwards that none occurred.
            System.Threading.ThreadExceptionEventHandler caught = (s, e) => errors.Add(e.Exception);
            // Subscribed before anything is shown, so errors raised while the dialog is created
            // and laid out are collected as well.
            System.Windows.Forms.Application.ThreadException += caught;
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);

                // The analysis's property dialog shown, its Farbe tab on the column Umsatz: Klassifizierung "Vorgegeben" shows its page
                // (with a PanelWithBorder), laid out and painted without user32.
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                using (var dlg = new BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog { SelectedObject = analysis })
                {
                    // Modeless: Show returns at once, and the test pumps messages itself.
                    dlg.Show();
                    var tabs = all(dlg).OfType<System.Windows.Forms.TabControl>().First();
                    // The Farbe tab is chosen by its text; FindIndex returns -1 if no tab has that
                    // text.
                    tabs.SelectedIndex = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().ToList().FindIndex(t => t.Text == "Farbe");
                    var page = all(tabs.SelectedTab).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single();
                    page.DataColumnName = "Umsatz";
                    var combo = all(page.GetSettingsGrid()).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Klassifizierung")).Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                    // DoEvents lets the dialog handle its pending layout and paint messages. Any
                    // exception raised there lands in errors, which must still be empty.
                    System.Windows.Forms.Application.DoEvents();
                    // Opening the dialog lays out the classes page (its class list's scroll-free size) without an error.
                    Assert.Empty(errors);
                    // Vorgegeben is found in the Klassifizierung row's items by its display text.
                    combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "Vorgegeben");
                    // Messages are pumped for 500 ms, so the page's switch and its painting happen
                    // before the check.
                    var wait = System.Diagnostics.Stopwatch.StartNew();
                    while (wait.ElapsedMilliseconds < 500)
                        System.Windows.Forms.Application.DoEvents();
                    // A visible DirectKlassifizierungCtrl on the page must hold a PanelWithBorder
                    // whose window handle has been created.
                    Assert.Contains(all(page).OfType<BriveVik.Classify.WinForms.TabbedEditCtrl.DirectKlassifizierungCtrl>(), c => c.Visible && all(c).OfType<BriveVik.Common.Controls.Containers.PanelWithBorder>().Any(b => b.IsHandleCreated));
                    Assert.Empty(errors);
                }
            }
            finally
            {
                // Unsubscribed first, because Application.ThreadException is static and would
                // otherwise keep the handler and its error list alive after the test.
                System.Windows.Forms.Application.ThreadException -= caught;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Chooses Kontinuierlich on the Farbe tab, checks on the screen that the ramp shows its
        /// whole colour range, moves its slider, and checks that OK hands the moved ramp to the
        /// analysis.
        /// </summary>
        [Fact]
        public void KontinuierlichOnTheFarbeTabShowsTheWholeRampBesideItsSliderAndColoursTheSymbolsAlongIt()
        {
            // The test's thread plays the program's UI thread, on which the page puts in the ramp's control when Kontinuierlich is chosen.
            OnTheUiThread("easymap-test-symbol-kontinuierlich", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // The Deferrer's timer need not tick on this thread (it stays started on the thread that first started it): its actions (the page's new data, the ramp) are run here.
                System.Action pump = () => { var wait = System.Diagnostics.Stopwatch.StartNew(); while (wait.ElapsedMilliseconds < 500) { System.Windows.Forms.Application.DoEvents(); BriveVik.Common.Deferrer.RunPendingActions(); } };
                // The analysis's property dialog, shown modeless on the test's thread, which plays
                // the UI thread.
                using (var dlg = new BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog { SelectedObject = analysis })
                {
                    dlg.Show();
                    var tabs = all(dlg).OfType<System.Windows.Forms.TabControl>().First();
                    tabs.SelectedIndex = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().ToList().FindIndex(t => t.Text == "Farbe");
                    var page = all(tabs.SelectedTab).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single();
                    page.DataColumnName = "Umsatz";
                    var combo = all(page.GetSettingsGrid()).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Klassifizierung")).Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                    // Pumped after the column is set, so the page's new data is in place before
                    // Kontinuierlich is chosen.
                    pump();
                    combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "Kontinuierlich");
                    // Pumped again after the choice, so the ramp control is on the page; Single
                    // below requires exactly one.
                    pump();
                    var ramp = all(page).OfType<BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbKlassifizierung>().Single();
                    // colour classifies a value with the ramp control's own classification, the
                    // one the page shows, and returns its brush colour as ARGB.
                    System.Func<double, int> colour = v => ((SolidBrush)ramp.Klassifizierung.Analyse(v).farbe).Color.ToArgb();

                    // The page shows the whole ramp, from the colour of the least value (A, 9) to that of the greatest (C, 100).
                    using (var shot = new System.Drawing.Bitmap(ramp.Width, ramp.Height))
                    {
                        // CopyFromScreen copies what the screen shows at the ramp's place, so the
                        // check needs the dialog visible and not covered.
                        using (var g = System.Drawing.Graphics.FromImage(shot))
                            g.CopyFromScreen(ramp.PointToScreen(System.Drawing.Point.Empty), System.Drawing.Point.Empty, shot.Size);
                        // Every pixel of the shot as ARGB; only whether a colour is present
                        // matters.
                        var seen = Enumerable.Range(0, shot.Width).SelectMany(x => Enumerable.Range(0, shot.Height).Select(y => shot.GetPixel(x, y).ToArgb())).ToList();
                        Assert.Contains(colour(9), seen);
                        Assert.Contains(colour(100), seen);
                    }
                    // Its slider beside it (not under it), moved down, moves the ramp's middle colour: B (55) gets another one.
                    var slider = all(ramp).OfType<System.Windows.Forms.TrackBar>().Single();
                    // A hit test at the slider's centre, in its parent's coordinates, must return
                    // the slider itself, which shows that no sibling covers it.
                    Assert.Same(slider, slider.Parent.GetChildAtPoint(new System.Drawing.Point(slider.Left + slider.Width / 2, slider.Top + slider.Height / 2)));
                    // middle keeps B's colour before the slider moves.
                    int middle = colour(55);
                    // Setting Value from code does not raise TrackBar's Scroll event, so the
                    // protected OnScroll is invoked through reflection to act like a user's
                    // scroll.
                    slider.Value = 25;
                    typeof(System.Windows.Forms.TrackBar).GetMethod("OnScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(slider, new object[] { EventArgs.Empty });
                    // Pumped so that the ramp's update from the scroll takes effect before B's
                    // colour is read again.
                    pump();
                    Assert.NotEqual(middle, colour(55));
                    // The colours of 9, 55 and 100 as the page shows them after the move, kept for
                    // comparison after OK.
                    var shown = new[] { 9, 55, 100 }.Select(v => colour(v)).ToArray();

                    // OK: the symbols are coloured along the ramp as the page showed it.
                    dlg.FinishButton.PerformClick();
                    // After FinishButton, the analysis's own colour classification must be
                    // classless and map 9, 55 and 100 to exactly the colours the page showed, so
                    // OK took over the ramp with the moved slider.
                    var classes = analysis.SymbolanalyseImplementation.KlassifizierungFarbe;
                    Assert.True(classes.Klassenlos);
                    Assert.Equal(shown, new[] { 9, 55, 100 }.Select(v => ((SolidBrush)classes.Analyse((double)v).farbe).Color.ToArgb()).ToArray());
                }
            });
        }

        /// <summary>
        /// Opens the Symbolanalyse in the document's property view and sets the column on two pages
        /// while only Farbe is shown. The Daten panel of Benutzerdefiniert must then, once shown,
        /// hold all of its rows.
        /// </summary>
        [Fact]
        public void SymbolAnalysisPagesDatenPanelShowsItsRowsOnATabNotShownWhileTheColumnWasChosen()
        {
            // The test's thread plays the program's UI thread, on which the pages queue the sizing of their Daten panels.
            OnTheUiThread("easymap-test-symbol-daten", (doc, folder) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);
                // Opens the analysis's properties in the document's property view, which is then
                // found among the node manager's items.
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Cast<System.Windows.Forms.Control>().Single();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // The first TabControl in the view holds the classes pages as tabs.
                var tabs = all(view).OfType<System.Windows.Forms.TabControl>().First();
                // page returns the single PageKlassifizierung inside the tab with the given text.
                System.Func<string, BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung> page = tab =>
                    all(tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == tab)).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single();

                // Spalte Umsatz chosen while the Farbe tab is shown (the Benutzerdefiniert page, not shown, gets more rows), then
                // Benutzerdefiniert shown: its Daten panel holds its rows down to Klassifizierung.
                tabs.SelectedIndex = 1;
                // The test expects Farbe at index 1 and Benutzerdefiniert at index 0. DoEvents
                // lets the switch to Farbe happen before the column is set.
                System.Windows.Forms.Application.DoEvents();
                foreach (var tab in new[] { "Farbe", "Benutzerdefiniert" })
                    page(tab).DataColumnName = "Umsatz";
                // Runs the deferred sizing queued by both pages while Benutzerdefiniert is still
                // hidden, which is the case under test.
                BriveVik.Common.Deferrer.RunPendingActions();
                tabs.SelectedIndex = 0;
                System.Windows.Forms.Application.DoEvents();
                // Find with true searches all descendants for the control named panelDaten.
                var panel = page("Benutzerdefiniert").Controls.Find("panelDaten", true).Single();
                var row = all(panel).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Klassifizierung"));
                // The Klassifizierung row's screen rectangle, converted into the panel's
                // coordinates, must lie inside the panel's client area. The failure message
                // reports the panel's height.
                Assert.True(panel.ClientRectangle.Contains(panel.RectangleToClient(row.RectangleToScreen(row.ClientRectangle))), "panelDaten " + panel.Height);
            });
        }

        /// <summary>
        /// Exports the page of a Symbolanalyse to PNG and looks for pixels in the symbols' colour.
        /// </summary>
        [Fact]
        public void SymbolAnalysisByAreaIsDrawnOnItsMapInAPageExport()
        {
            InANewDocument("easymap-test-symbol-export", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);

                // The page exported as PNG: the symbols (drawn under their matrix inside the map's clip) show in their
                // colour, which neither the map's squares, their frame nor the page's texts have.
                string png = System.IO.Path.Combine(folder, "symbols.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // Counts pixels that are not transparent and whose red exceeds blue by more
                    // than 60. One such pixel is enough to pass.
                    int symbols = Enumerable.Range(0, image.Width).Sum(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).R - image.GetPixel(x, y).B > 60));
                    Assert.True(symbols > 0);
                }
            });
        }

        // The symbols' layer as the held Markierungsebene: a click on area B's symbol selects it (it selected the squares'
        // labels), and a drag from it moves the symbol (not the view) by the drag.
        [Fact]
        public void AClickOnASymbolSelectsItAndADragMovesIt()
        {
            InANewDocument("easymap-test-symbol-click", (doc, folder) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                // The table comes out of SquaresAndTable through an out variable declared in the
                // same call and is passed on as the third argument.
                var analysis = InsertAnalysis<Symbolanalyse>(doc, KopplungTests.SquaresAndTable(doc, folder, out var table), table);
                var map = doc.ActivePage.MapContainer;
                var symbols = (SymbolAnalysisLayer)analysis.AnalyseLayer;
                map.SelectionTarget = symbols;
                map.LockSelectionTarget = true;
                // symbol reads a symbol's bounds by key from the layer's virtual child. It is
                // evaluated afresh on each call, so it reflects moves.
                System.Func<string, RectangleF> symbol = key => ((WindowlessComponent)symbols.GetVChild(key)).RootLocation.Bounds;
                var at = symbol("B");
                // The centre of B's symbol, cast to int, serves as the mouse position for every
                // event. The test relies on these bounds being in the map control's pixel
                // coordinates.
                int x = (int)(at.X + at.Width / 2), y = (int)(at.Y + at.Height / 2);
                // The map's protected mouse handlers are invoked by reflection with the left
                // button, one click and no wheel delta, as the control would receive them.
                System.Action<string, int, int> mouse = (name, px, py) => typeof(System.Windows.Forms.Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(map, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, px, py, 0) });
                mouse("OnMouseDown", x, y);
                mouse("OnMouseUp", x, y);
                // Exactly one object is selected: a virtual child whose Key is B.
                Assert.Equal("B", Assert.IsAssignableFrom<IVirtualChild>(Assert.Single(map.SelectedObjects.Cast<object>())).Key);

                // Down at the centre, moves to 20 and then 40 pixels right, up at 40: a drag of 40
                // pixels along x.
                foreach (var (name, dx) in new[] { ("OnMouseDown", 0), ("OnMouseMove", 20), ("OnMouseMove", 40), ("OnMouseUp", 40) })
                    mouse(name, x + dx, y);
                // Measured against A, so a pan of the whole view would not pass. If A stays put,
                // B.X − A.X must equal the old B.X − A.X plus 40, which is B moved by 40, compared
                // at zero decimals.
                Assert.Equal(at.X - symbol("A").X + 40, symbol("B").X - symbol("A").X, 0);
            });
        }

        /// <summary>
        /// Inserts a Symbolanalyse through its wizard and checks that setting a label text adds
        /// many dark pixels to an export.
        /// </summary>
        [Fact]
        public void LabelsOfASymbolAnalysisInsertedByItsWizardAreDrawnAtTheFontsSizeInPointsInAPageExport()
        {
            InANewDocument("easymap-test-symbol-labels", (doc, folder) =>
            {
                // The table's rows are given directly: A 10, B 55 and C 90. The table variable
                // itself is discarded.
                KopplungTests.SquaresAndTable(doc, folder, out var _, "Gebiet;Umsatz\nA;10\nB;55\nC;90\n");
                // Analysen > Symbole: the wizard's pages as they come (Kartenobjekte, Quadrate - Flächen, Gebiet), Weiter and Fertig stellen.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                // On each tick, the last visible modal wizard gets Next while Next is enabled,
                // otherwise Finish. With no wizard open, the null-conditionals make the tick do
                // nothing.
                timer.Tick += (s, e) =>
                {
                    var wizard = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    (wizard?.NextButton.Enabled == true ? wizard.NextButton : wizard?.FinishButton)?.PerformClick();
                };
                // StartProcess runs the wizard for the Symbolanalyse kind and blocks while it is
                // open. The timer steps through its pages, and afterwards Result holds the
                // analysis.
                var process = new BriveVik.Easymap.App.Analysen.AnalysisInitializationProcess(doc) { AnalyseGrundtyp = "Symbolanalyse" };
                timer.Start();
                process.StartProcess(doc.MainForm);
                timer.Dispose();
                // Only the ILabelledAnalysis side is needed, for TextFormat.
                var analysis = (BriveVik.Maps.Analysis.ILabelledAnalysis)process.Result;

                // The page exported as PNG 1200 px wide: its dark pixels (the page's texts, and the labels).
                System.Func<int> dark = () =>
                {
                    // Each call exports to the same file, overwriting the previous PNG. It counts
                    // dark pixels, meaning non-transparent with brightness under 0.3.
                    string png = System.IO.Path.Combine(folder, "labels.png");
                    doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 1200, 96);
                    using (var image = new System.Drawing.Bitmap(png))
                        return Enumerable.Range(0, image.Width).Sum(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).GetBrightness() < 0.3f));
                };
                int without = dark();

                // Symboltext tab: text 'U [Umsatz;Summe]'. The labels 'U 10.00' ... are drawn in the application's font at its
                // size in points (in meters on the earth they were far below a pixel).
                analysis.TextFormat = "U [Umsatz;Summe]";
                int with = dark();
                // The label text must add more than 100 dark pixels; the message reports both
                // counts.
                Assert.True(with - without > 100, without + " " + with);
            });
        }

        /// <summary>
        /// Times a page export of a heatmap of five places after its radius is set.
        /// </summary>
        [Fact]
        public void AHeatmapOfFivePlacesIsExportedInAFewSecondsAfterItsRadiusIsSet()
        {
            InANewDocument("easymap-test-heatmap-time", (doc, folder) =>
            {
                // LocationAnalysisTests.Insert adds a heatmap analysis by kind name and type in
                // the document and folder; the places come from there.
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse)LocationAnalysisTests.Insert(doc, folder, "Heatmapanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse));
                string png = System.IO.Path.Combine(folder, "heatmap.png");
                // This first export, 297 wide, runs before the radius changes and is not timed.
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);

                // Radius 20 km on the Heatmap tab, then the page exported 800 px wide (each place's radius was worked out
                // again for every pixel: 35 s).
                analysis.HeatmapanalyseImplementation.Radius = 20000;
                // Only the export after the radius change is timed. It must take under 10 seconds,
                // and the message reports the time taken.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 800, 96);
                Assert.True(watch.Elapsed.TotalSeconds < 10, watch.Elapsed.TotalSeconds + " s");
            });
        }

        /// <summary>
        /// Inserts an isoline analysis on a table of three places, set up through its record-based
        /// settings page, and exports the page to PNG.
        /// </summary>
        [Fact]
        public void IsolineAnalysisOnAPointTableDrawsItsRangesInAPageExport()
        {
            InANewDocument("easymap-test-isolines", (doc, folder) =>
            {
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = System.IO.Path.Combine(folder, "Orte.csv");
                // Three places on latitude 48.5, at longitudes 8.5, 9.5 and 10.5, with amounts 10,
                // 55 and 90.
                System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz\nA;8.5;48.5;10\nB;9.5;48.5;55\nC;10.5;48.5;90\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Orte" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);

                // Analysen > Isolinienanalyse: the wizard's data page with Lon/Lat, then created, initialized and inserted.
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Isolinienanalyse"].Derivate.Single();
                var sample = (BriveVik.Maps.Analysis.Analysis)System.Activator.CreateInstance(derivat.ImplementingType);
                var page = (BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings)BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.CreatePage(sample);
                BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, sample, doc, false, false);
                page.DataSource = table;
                // LatLonGeocoder takes each row's position from the Lat and Lon columns.
                page.Geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
                // ValidatePage(true) must accept the page before its Settings are used.
                Assert.True(page.ValidatePage(true));
                // ImmediateAnalysisInitialize takes the derivative's InitAnalysis. The analysis is
                // then created, initialized from the page's settings and inserted.
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, page.Settings);
                factory.Insert(analysis);
                // Disposed only after InitializeAnalysis has read page.Settings.
                page.Dispose();

                // The page exported as PNG: the layer draws (with the metric its windowless component serves), and the
                // range of place A, left of the square the demo version shows, is drawn as its outline.
                string png = System.IO.Path.Combine(folder, "isolines.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // Only the leftmost 50 pixel columns are searched, for non-transparent pixels
                    // with brightness under 0.5.
                    int outline = Enumerable.Range(0, 50).Sum(x => Enumerable.Range(0, image.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).GetBrightness() < 0.5f));
                    Assert.True(outline > 0);
                }
            });
        }

        /// <summary>
        /// Switches the application to Pro, sets an isoline analysis to Routen on its Reichweite
        /// page, exports the page, and checks that a local test server received POST /isoline.
        /// </summary>
        [Fact]
        public void IsolineAnalysisSetToRoutesOnItsRangePageAsksTheServiceForRoutedIsolinesWithPro()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-isolines-routed");
            // The application object whose IsPro is switched on for this test and back off in
            // finally.
            var app = BriveVik.Easymap.App.EMApplication.Current;
            // LocalXServer listens on the port of the geocoder service's configured base URL and
            // records the requests it gets. The using statement wraps the whole try, so the
            // finally runs before the server is disposed.
            using (var server = new XServer.LocalXServer(new Uri(BriveVik.GeocoderService.Clients.GeocoderServiceClientBase.GetConfiguredBaseUrl()).Port))
            try
            {
                // The Pro state a valid licence gives.
                app.IsPro = true;
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = System.IO.Path.Combine(folder, "Filialen.csv");
                System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz\nA;8.5;48.5;10\nB;9.5;48.5;55\nC;10.5;48.5;90\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Filialen" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Isolinienanalyse"].Derivate.Single();
                var sample = (BriveVik.Maps.Analysis.Analysis)System.Activator.CreateInstance(derivat.ImplementingType);
                var page = (BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings)BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.CreatePage(sample);
                BriveVik.Easymap.App.Analysen.PropertyPages.PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, sample, doc, false, false);
                page.DataSource = table;
                page.Geocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
                Assert.True(page.ValidatePage(true));
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, page.Settings);
                factory.Insert(analysis);
                page.Dispose();

                // The Reichweite page: its range in km, and Berechnungsart set to Routen.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var range = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == EditedFeature.Reichweite);
                // The page's size converter shows metres as kilometres: 25000 becomes "25.0 km".
                Assert.Equal("25.0 km", range.EditCtrl.GetSizeTypeConverter().ConvertToString(25000f));
                var mode = range.GetSettingsGrid().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.DisplayName == "Berechnungsart");
                // Routen is set through its display text, and SetFormattedValue must report
                // success.
                Assert.True(mode.SetFormattedValue("Routen"));
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);

                // Drawn in a page export, the ranges are asked of the service (POST /isoline).
                doc.Export(System.IO.Path.Combine(folder, "isolines.png"), doc.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
                // The server's request log is polled every 50 ms for at most 10 seconds before the
                // assertion.
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (!server.Requests.Contains("POST /isoline") && wait.ElapsedMilliseconds < 10000)
                    System.Threading.Thread.Sleep(50);
                Assert.Contains("POST /isoline", server.Requests);
            }
            finally
            {
                // IsPro is reset so other tests run without the Pro state.
                app.IsPro = false;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Checks that Berechnungsart, Reichweitentyp and Transportmittel each appear once across
        /// all property pages, and all of them on the Reichweite page.
        /// </summary>
        [Fact]
        public void IsolineAnalysisShowsItsCalculationRowsOnceOnItsRangePage()
        {
            InANewDocument("easymap-test-isolines-rows", (doc, folder) =>
            {
                KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = System.IO.Path.Combine(folder, "Orte.csv");
                System.IO.File.WriteAllText(csv, "Ort;Lon;Lat;Umsatz\nA;8.5;48.5;10\nB;9.5;48.5;55\nC;10.5;48.5;90\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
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
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, page.Settings);
                factory.Insert(analysis);
                page.Dispose();

                // Berechnungsart, Reichweitentyp and Transportmittel stand once, on the Reichweite page its editor puts them on;
                // the general page (Erreichbarkeit) does not list them again.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var names = new[] { "Berechnungsart", "Reichweitentyp", "Transportmittel" };
                // All SettingsGrid rows on all pages whose property name is one of the three.
                var rows = pages.SelectMany(all).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Where(i => names.Contains(i.PropertyName)).ToList();
                // Compared as sequences: each name exactly once, in this order.
                Assert.Equal(names, rows.Select(i => i.PropertyName));
                var range = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == EditedFeature.Reichweite);
                // Every such row belongs to the Reichweite page's settings grid.
                Assert.All(rows, i => Assert.Same(range.GetSettingsGrid(), i.Grid));
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Inserts a Datengebirge through its factory and checks the page its classification editor
        /// opens on.
        /// </summary>
        [Fact]
        public void DatengebirgeFromItsWizardOpensItsPropertyPagesOnItsClassesPage()
        {
            InANewDocument("easymap-test-datengebirge", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The property view's pages open: the classification's editor shows its page of classes (the page is
                // chosen before it is made, so the editor finds the current page's classes).
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                var editor = pages.SelectMany(all).OfType<BriveVik.Classify.WinForms.TabbedEditCtrl.TabbedEditCtrl>().Single();
                // The editor must open on page index 1, the page of classes.
                Assert.Equal(1, editor.PageContainer.CurrentPageIndex);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Reads the Umkreis row of a Datengebirge and sets it to 100 km.
        /// </summary>
        [Fact]
        public void DatengebirgesUmkreisRowShowsItsRadiusInKilometresAndAnEntryIsTheRadiusItSmoothesOver()
        {
            InANewDocument("easymap-test-datengebirge-umkreis", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The classes page's row Umkreis (Berechnung) shows the default 50 km; 100 km entered there is the radius in km.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // The Umkreis row is found by its property name Radius, across all classes pages.
                var row = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().SelectMany(p => p.GetSettingsGrid().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).Single(i => i.PropertyDescriptor.Name == "Radius");
                // The row shows 50 at the start and km at the end; the number format in between is
                // left open.
                Assert.StartsWith("50", row.GetFormattedValue());
                Assert.EndsWith("km", row.GetFormattedValue());
                // Entering "100 km" must set Abstand to 100, to three decimals, so Abstand holds
                // kilometres.
                Assert.True(row.SetFormattedValue("100 km"));
                Assert.Equal(100, analysis.Abstand, 3);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Checks that a new Umkreis changes the colours of a Datengebirge's areas while keeping
        /// three classes.
        /// </summary>
        [Fact]
        public void DatengebirgesNewUmkreisRepaintsItsAreasInTheClassesOfTheNewValues()
        {
            InANewDocument("easymap-test-datengebirge-settings", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The colour each area is painted in, as the analysis layer asks for it when it draws (the classes renewed first).
                var elements = layer.LogicalLayer.Elements;
                System.Func<int[]> colours = () => new[] { "A", "B", "C" }.Select(key =>
                {
                    // Called before each area is painted, so pending changes of the classes are
                    // applied before the brush is read.
                    analysis.ForcePendingUpdateDynamicKlassifizierung();
                    var paint = new BriveVik.Maps.Providers.AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                    Assert.True(analysis.OnAreaPaint(null, paint));
                    return ((SolidBrush)paint.Brush).Color.ToArgb();
                }).ToArray();
                int[] before = colours();
                // Three classes of numbers hold the three values (classes of text put "9", "55" and "100" into one).
                Assert.Equal(3, before.Distinct().Count());
                // Umkreis 150 km: the smoothed values grow (A/B/C 9/55/100 to about 39/110/128), the classes and colours follow.
                analysis.Abstand = 150;
                // Read again after Abstand = 150, with the classes renewed inside colours.
                int[] after = colours();
                // At least one area changed colour, and the three areas still have three distinct
                // colours.
                Assert.NotEqual(before, after);
                Assert.Equal(3, after.Distinct().Count());
            });
        }

        /// <summary>
        /// Uses a table that lacks area D and has Z, which is no area. With Umkreis 150 km, area D
        /// must get a value and a class colour.
        /// </summary>
        [Fact]
        public void DatengebirgeKeepsTheAreasItsTableLacksAndItsUmkreisFillsThem()
        {
            InANewDocument("easymap-test-datengebirge-ohne-daten", (doc, folder) =>
            {
                // Squares A-D in a row (D 74 km east of C); the table has A, B, C and Z (no such area), no D.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table, "Gebiet;Umsatz\nA;10\nB;55\nC;90\nZ;200\n", new[] { "A", "B", "C", "D" });
                // Abstand is set right after insertion, before any classes are read.
                var analysis = InsertAnalysis<Datengebirge>(doc, layer, table);
                analysis.Abstand = 150;

                // Umkreis 150 km: D sums up C's and B's values weighted by their distance and is painted in the colour
                // of its class, as A, B and C are.
                analysis.ForcePendingUpdateDynamicKlassifizierung();
                // GetData for D must return a value, although the table has no row for D.
                Assert.NotNull(analysis.GetData("D"));
                var d = layer.LogicalLayer.Elements["D"];
                var paint = new BriveVik.Maps.Providers.AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), "D", d.Index, d.ParentPlacement);
                Assert.True(analysis.OnAreaPaint(null, paint));
                // D's colour must be one of the brush colours of the analysis's classes. Z has no
                // area and is not checked.
                Assert.Contains(((SolidBrush)paint.Brush).Color.ToArgb(), analysis.Klassifizierung.Select(w => ((SolidBrush)w.farbe).Color.ToArgb()));
            });
        }

        /// <summary>
        /// Sets Umkreis to 150 km on the classes page and checks that the page's grid shows the
        /// upper bounds of the classes the map paints by.
        /// </summary>
        [Fact]
        public void DatengebirgesClassesPageShowsTheClassesOfANewUmkreisAsTheMapDoes()
        {
            // The test's thread plays the program's UI thread, on which the editor queues its renewal of the pages.
            OnTheUiThread("easymap-test-datengebirge-page", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // Umkreis 150 km on the classes page: the page's list of classes shows the bounds of the classes the map paints by.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // The classes page is the one whose settings grid has a Radius row.
                var page = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.GetSettingsGrid().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Any(i => i.PropertyDescriptor.Name == "Radius"));
                Assert.True(page.GetSettingsGrid().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.Name == "Radius").SetFormattedValue("150 km"));
                // First the editor's queued renewal of the pages, then the renewal of the
                // analysis's classes, so both hold the values for 150 km when the grid is read.
                BriveVik.Common.Deferrer.RunPendingActions();
                analysis.ForcePendingUpdateDynamicKlassifizierung();
                // The formatted text of every cell of the page's only DataGridView.
                var shown = all(page).OfType<System.Windows.Forms.DataGridView>().Single().Rows.Cast<System.Windows.Forms.DataGridViewRow>().SelectMany(r => r.Cells.Cast<System.Windows.Forms.DataGridViewCell>()).Select(c => c.FormattedValue as string).ToList();
                // Each class with an upper bound must appear with two decimals in the current
                // culture; a bis of 39.5 would have to appear as "39.50". Classes without a bis
                // are skipped.
                Assert.All(analysis.Klassifizierung.Where(w => w.bis != null), w => Assert.Contains(string.Format("{0:0.00}", w.bis), shown));
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Checks that the class menu of the symbol images offers the save-as-symbol-set command.
        /// </summary>
        [Fact]
        public void SymbolAnalysisOffersToSaveItsSymbolsAsASymbolSet()
        {
            InANewDocument("easymap-test-symbol-set", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAnalysis<Symbolanalyse>(doc, layer, table);

                // The "Benutzerdefiniert" page's classes of symbol images: its class menu offers "Symbolset speichern".
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // (Its classified tab chosen: the tabbed page makes its classes list once the tab is shown.)
                pages.SelectMany(all).OfType<BriveVik.Classify.WinForms.TabbedEditCtrl.TabbedEditCtrl>().Single(t => t.EditedFeature == BriveVik.Classify.EditedFeature.Custom).PageContainer.CurrentPageIndex = 1;
                // The EditCtrl whose custom tag type is TransparentImage is the class editor for
                // symbol images.
                var edit = pages.SelectMany(all).OfType<BriveVik.Classify.WinForms.UI.EditCtrl>().Single(e => e.CustomTagType == typeof(BriveVik.Common.Graphics.TransparentImage.TransparentImage));
                // Searches the drop-down items of every ToolStrip in the editor for the one item
                // named EditCtrlCommandSaveSymbolSet.
                var item = all(edit).OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.OfType<System.Windows.Forms.ToolStripDropDownItem>()).SelectMany(d => d.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>()).Single(i => i.Name == "EditCtrlCommandSaveSymbolSet");
                // The item's Command is read through reflection by property name.
                var command = (BriveVik.Common.CommandSupport.Command)item.GetType().GetProperty("Command").GetValue(item);
                // Update refreshes the command's state before Visible and Text are read.
                command.Update();
                Assert.True(command.Visible);
                Assert.Equal("Symbolset speichern...", command.Text);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            });
        }

        /// <summary>
        /// Inserts the area-based Diagrammanalyse derivative and checks its chart editor, the chart
        /// after the editor is closed, the aggregated table and the drawing of a chart.
        /// </summary>
        [Fact]
        public void DiagramAnalysisByAreaFromItsWizardHasAPieChartItsAreasDataAndItsChartEditor()
        {
            // The test's thread plays the program's UI thread, on which the analysis queues its table update.
            OnTheUiThread("easymap-test-diagram-wizard", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                // The derivat "gebietsbezogen" of the diagram analysis, as the wizard creates it.
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Diagrammanalyse"].Derivate.Single(d => d.ImplementingType == typeof(Diagrammanalyse));
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                // The derivative was chosen by implementing type Diagrammanalyse, so the cast
                // holds.
                var analysis = (Diagrammanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                // Its property pages, as the property view opens them after the wizard: the chart's editor among them.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // At least one chart editor is found at any depth of the pages.
                Assert.NotEmpty(pages.SelectMany(all).OfType<BriveVik.Charts.Winforms.IMultiChartEditor>());
                // Its left side keeps its designed width (the Palette and Alle hinzufügen buttons).
                Assert.Equal(296, all(pages.SelectMany(all).OfType<BriveVik.Charts.BaseOneDimChartEditor>().Single()).OfType<System.Windows.Forms.SplitContainer>().First().SplitterDistance);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                // Runs the actions the released pages queued, before the chart is inspected.
                BriveVik.Common.Deferrer.RunPendingActions();
                // The chart keeps its segment when its editor is closed (the editor's grid is emptied as it is disposed).
                Assert.Single(((BriveVik.Charts.BaseOneDimChart)analysis.Chart).ChartParts);

                // One row of aggregated data per area, and area B's chart takes room around its point.
                Assert.Equal(3, ((System.Collections.IList)analysis.AggregatedTable).Count);
                IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
                {
                    // Drawn with a graphics at point (100, 100) for area B. The returned bounds
                    // must not be empty.
                    var bounds = analysis.DrawObject(new PointAnalysisPaintArgs(analysis.ObjectIndex("B"), g, new PointF(100, 100), DrawObjectAspects.DrawObject, new Matrix()));
                    Assert.False(bounds.IsEmpty);
                }
            });
        }

        /// <summary>
        /// Puts an analysis legend on the sheet by command, checks its place, its header and its
        /// size after Rebuild, and finds dark pixels in its frame in a page export.
        /// </summary>
        [Fact]
        public void AnalysisLegendOnTheSheetLiesOnThePaperWithItsMacroHeaderAndIsExportedWithThePage()
        {
            InANewDocument("easymap-test-analysis-legend-sheet", (doc, folder) =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = InsertAreaColouring(doc, layer, table);

                // "Neue Legende auf dem Blatt": the legend goes onto the page's paper, its corner on the paper.
                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(typeof(BriveVik.Easymap.App.EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
                command.ExecuteAsync().GetAwaiter().GetResult();
                var legend = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
                var paper = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.Same(paper, legend.Parent);
                // Normalized bounds of legend and paper. The legend must lie within 0 and the
                // sheet's width and height.
                RectangleF bounds = legend.Location.Normalized.Bounds, sheet = paper.Location.Normalized.Bounds;
                Assert.True(bounds.Left >= 0 && bounds.Top >= 0 && bounds.Right <= sheet.Width && bounds.Bottom <= sheet.Height, bounds.ToString());
                // Its header is the analysis's macro, which the legend's context resolves (no "#...#" error text).
                var header = legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single(t => t.Text.StartsWith("{Analyse."));
                // ?? "" treats a null display text as empty, so a missing text passes this check.
                Assert.DoesNotContain("#", header.GetDisplayText() ?? "");
                // Laid out again (as every change of the analysis does), it keeps its size: its content keeps its scale.
                SizeF size = legend.Location.Bounds.Size;
                // Rebuild lays the legend out again; its width must stay the same to two decimals.
                legend.Rebuild();
                Assert.Equal(size.Width, legend.Location.Bounds.Width, 2);

                // The page exported as PNG (as the command line's export does, 10 pixels a centimetre) draws the legend at its
                // place, where the page is otherwise empty.
                string png = System.IO.Path.Combine(folder, "legend.png");
                doc.Export(png, paper, 297, 96);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // At 10 pixels per centimetre, a legend from 2 to 6 cm would cover pixels 20
                    // to 60. Ceiling widens the frame to whole pixels.
                    var frame = System.Drawing.Rectangle.Ceiling(new System.Drawing.RectangleF(bounds.Left * 10, bounds.Top * 10, bounds.Width * 10, bounds.Height * 10));
                    // Counts non-transparent pixels with brightness under 0.5 inside the legend's
                    // frame only.
                    int drawn = Enumerable.Range(frame.Left, frame.Width).Sum(x => Enumerable.Range(frame.Top, frame.Height).Count(y => image.GetPixel(x, y).A > 0 && image.GetPixel(x, y).GetBrightness() < 0.5f));
                    Assert.True(drawn > 0);
                }
            });
        }

        /// <summary>
        /// Opens the legend's Inhalt tab, drops down the column definition of Klassenbeschriftung,
        /// and edits its second column in the script text dialog.
        /// </summary>
        [Fact]
        public void AnAnalysisLegendsKlassenbeschriftungColumnIsEditedInTheScriptTextDialogUnderItsTextSizeButtons()
        {
            InANewDocument("easymap-test-legend-script-text", (doc, folder) =>
            {
                var legend = Easymap.Tests.Components.LegendUndoTests.AreaColouringWithLegend(doc, folder);
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                using (var dlg = new BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog { SelectedObject = legend })
                {
                    dlg.Show();
                    var tabs = all(dlg).OfType<System.Windows.Forms.TabControl>().First();
                    tabs.SelectedIndex = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().ToList().FindIndex(t => t.Text == "Inhalt");
                    System.Windows.Forms.Application.DoEvents();
                    var row = all(tabs.SelectedTab).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Klassenbeschriftung"));

                    // The row's button drops down the column definition page; a column's "..." opens the script text dialog.
                    BriveVik.WindowlessComponents.Special.Predefined.Legends.UI.PageLegendColumnDefinition columns = null;
                    // State shared by the ticks: whether the size bar was hit-tested visible, the
                    // font size before and after the bigger button, and how many ticks have waited
                    // for the dialog.
                    bool barShown = false;
                    float size = 0, grown = 0;
                    int waits = 0;
                    var timer = new System.Windows.Forms.Timer { Interval = 300 };
                    // The ticks run inside the drop-down's and then the dialog's message loops.
                    // First they look for the column page and click its "..." button. Once the
                    // script dialog is visible they handle it once. If it does not come, the tenth
                    // tick after the page is found closes the drop-down.
                    timer.Tick += (s, e) =>
                    {
                        var script = System.Windows.Forms.Application.OpenForms.OfType<BriveVik.Data.Common.Winforms.Scripting.UI.DlgEditScriptedText>().FirstOrDefault(f => f.Visible);
                        if (script != null)
                        {
                            // Its text lies under its text size buttons, which it does not cover: the bigger one enlarges the text.
                            timer.Stop();
                            var page = script.PageEditScriptedText;
                            var bar = all(page).OfType<System.Windows.Forms.ToolStrip>().Single();
                            var box = all(page).OfType<System.Windows.Forms.TextBox>().Single();
                            var bigger = bar.Items[0].Bounds;
                            // Hit test at the centre of the bigger button, in the page's
                            // coordinates: it must return the bar, so the text box does not cover
                            // it.
                            barShown = page.GetChildAtPoint(new System.Drawing.Point(bar.Left + bigger.Left + bigger.Width / 2, bar.Top + bigger.Top + bigger.Height / 2)) == bar;
                            size = box.Font.Size;
                            // The first item is the bigger button; the text box's font must grow.
                            bar.Items[0].PerformClick();
                            grown = box.Font.Size;
                            box.Text += " neu";
                            script.FinishButton.PerformClick();
                        }
                        else if (columns == null)
                        {
                            // Once columns is set, this branch is not entered again, so the click
                            // on "..." is made only once.
                            columns = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(all).OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.UI.PageLegendColumnDefinition>().FirstOrDefault(c => c.Visible);
                            var grid = columns == null ? null : all(columns).OfType<System.Windows.Forms.DataGridView>().Single();
                            if (grid != null)
                            {
                                // Clicked with the mouse (the display's own press and release) on the second row's "...".
                                var cell = grid.GetCellDisplayRectangle(grid.Columns["ColumnEdit"].Index, 1, false);
                                // The centre of the "..." cell in row 1, the second row, converted
                                // to screen coordinates for the fake X events.
                                var p = grid.PointToScreen(new System.Drawing.Point(cell.Left + cell.Width / 2, cell.Top + cell.Height / 2));
                                // XOpenDisplay(null) opens the display named by the DISPLAY
                                // environment variable. The motion goes to the current screen (-1)
                                // with no delay, then button 1 is pressed and released, each after
                                // 50 ms, and the display is closed.
                                System.IntPtr display = Easymap.Tests.Programs.PageTextsTests.XOpenDisplay(null);
                                Easymap.Tests.Programs.PageTextsTests.XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                                Easymap.Tests.Programs.PageTextsTests.XTestFakeButtonEvent(display, 1, true, 50);
                                Easymap.Tests.Programs.PageTextsTests.XTestFakeButtonEvent(display, 1, false, 50);
                                Easymap.Tests.Programs.PageTextsTests.XCloseDisplay(display);
                            }
                        }
                        else if (++waits == 10)
                        {
                            // No dialog after three seconds: the page's own close button ends the drop-down.
                            all(columns).OfType<System.Windows.Forms.ToolStrip>().Single().Items["toolStripButtonClose"].PerformClick();
                        }
                    };
                    timer.Start();
                    // The click opens the drop-down and returns only after it closes; the timer's
                    // ticks do all the work in between.
                    row.Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                    timer.Stop();
                    Assert.True(barShown);
                    // The bigger button enlarged the text, and the bar was not covered.
                    Assert.True(grown > size);
                    // OK: the column definition takes the edited text as its second column.
                    Assert.EndsWith("|{Label} neu", columns.Value);
                    // The row shows it and the legend on the sheet takes it, although the grid read its rows anew while the dialog was open.
                    System.Windows.Forms.Application.DoEvents();
                    row = all(tabs.SelectedTab).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Klassenbeschriftung"));
                    // The row shows a space after the separator, "| {Label} neu", while the column
                    // definition's Value has none.
                    Assert.EndsWith("| {Label} neu", row.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text);
                    // Lays out the map container, so the legend on the sheet is rebuilt with the
                    // new column text before its text elements are searched.
                    doc.ActivePage.MapContainer.DoPerformLayout();
                    Assert.Contains(legend.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>(true), t => t.Text == "{Label} neu");
                }
            });
        }

        /// <summary>
        /// The table for the hand-built tests: Nummer 1 has 5.0, and Nummer 2 has two rows, 30.0
        /// and 40.0. Aggregated by Nummer, this gives two areas with 5 and 70.
        /// </summary>
        private static DataSource Umsatz()
        {
            var table = new DataTable("Umsatz");
            table.Columns.Add("Nummer", typeof(int));
            table.Columns.Add("Betrag", typeof(double));
            table.Rows.Add(1, 5.0);
            table.Rows.Add(2, 30.0);
            table.Rows.Add(2, 40.0);
            return new DataSource(table, true) { Name = "Umsatz" };
        }
    }
}
