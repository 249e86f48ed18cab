/*
 * Builds documents in memory, saves them, closes them and opens them again through the
 * application's own file-open path, then compares what they show before and after. The comparison
 * covers area colours, class bounds, legend texts, table row heights, an embedded image, graph
 * lines, pixel colours and distance columns. The remaining tests write small XML documents of
 * older versions, run the upgrade wizard on them, and check the rewritten XML. Every test works in
 * its own temp folder and, in finally, closes whichever document is still open and deletes that
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Classify;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using Easymap.Tests.Maps;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class DocumentReloadTests
    {
        // Saved to the file, closed and opened again as the program opens a file (the document closed is set null).
        internal static EMDocument SaveAndReload(ref EMDocument doc, string file)
        {
            doc.Filename = file;
            Assert.True(doc.Save(false));
            EMApplication.Current.CloseDocument(doc, false);
            doc = null;
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            return (EMDocument)create.Invoke(EMApplication.Current, new object[] { new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, file), false), false, false });
        }

        // The colour each area A, B, C is painted in, its classes' bounds and the texts of its legend.
        static string[] Looks(EMDocument doc, string png)
        {
            var analysis = doc.AnalysisManager.FindByType<EinfacheFlaechenfarbung>(false).Single();
            var elements = analysis.Layer.LogicalLayer.Elements;
            var colours = new[] { "A", "B", "C" }.Select(key =>
            {
                // A fresh event argument is built for each area, with the element's index and
                // parent placement taken from the layer's elements under the same key.
                var paint = new AreaPaintEventArgs(new DefaultStylingContext(() => 100000, () => 1), key, elements[key].Index, elements[key].ParentPlacement);
                Assert.True(analysis.OnAreaPaint(null, paint));
                // The cast throws if the analysis paints with anything other than a SolidBrush.
                // The colour becomes its ARGB integer as text.
                return ((SolidBrush)paint.Brush).Color.ToArgb().ToString();
            });
            var classes = analysis.Klassifizierung.Cast<Werteklasse>().Select(k => k.von + "-" + k.bis + " " + k.von?.GetType().Name);
            var legend = doc.NodeManager.FindByType<AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
            // The page painted as the program exports it (its legend laid out on the way).
            var paper = doc.ActivePage.MapContainer.Zeichenflaeche;
            // The export comes before the legend texts are read, so they are taken from a legend
            // that has been laid out.
            doc.Export(png, paper, 297, 96);
            var texts = legend.Childs.OfType<TextElement>().Select(t => t.GetDisplayText());
            return colours.Concat(classes).Concat(texts).ToArray();
        }

        [Fact]
        public void AnAreaColouringAndItsLegendSavedAndOpenedAgainShowTheSameColoursClassesAndTexts()
        {
            // Each test uses its own folder name, so the tests' files do not mix.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-document-reload");
            var doc = HierarchyTests.NewDocument();
            EMDocument loaded = null;
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                // An area colouring of Umsatz by area, through the wizard's factory, and its legend on the sheet.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = Easymap.Tests.Maps.AnalysisTests.InsertAreaColouring(doc, layer, table);
                // The value column picked on its classification page, as the property view opens it after the wizard.
                var pages = PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>()).Single().DataColumnName = "Umsatz";
                BriveVik.Common.Deferrer.RunPendingActions();
                PropertyDialog.ReleasePropertyPages(pages);
                // Classes of its own: under 50, 50 to under 80, 80 and more.
                var classes = analysis.Klassifizierung;
                // The classes are replaced in order 0, 1, 2. The open lower bound of the first
                // class and the open upper bound of the last are null.
                classes.Clear();
                classes.InsertKlasse(0, new Werteklasse(classes) { von = null, bis = 50.0 });
                classes.InsertKlasse(1, new Werteklasse(classes) { von = 50.0, bis = 80.0 });
                classes.InsertKlasse(2, new Werteklasse(classes) { von = 80.0, bis = null });
                // The command type is looked up by its full name in the application assembly and
                // built with the document and the analysis. ExecuteAsync is awaited synchronously.
                var command = (Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
                command.ExecuteAsync().GetAwaiter().GetResult();
                string[] before = Looks(doc, Path.Combine(folder, "before.png"));
                // The first three entries are the colours of A, B and C. They must all differ so
                // that a mix-up after reopening would show.
                Assert.Equal(3, before.Take(3).Distinct().Count());

                loaded = SaveAndReload(ref doc, Path.Combine(folder, "Flaechen.empxs"));

                // The whole array is compared in order: colours, then classes, then legend texts.
                Assert.Equal(before, Looks(loaded, Path.Combine(folder, "after.png")));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                // Closes the reopened document when there is one, or otherwise the original.
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ATableWindowSavedOpenAndOpenedAgainShowsItsRowsAsTall()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-window-reload");
            var doc = HierarchyTests.NewDocument();
            EMDocument loaded = null;
            try
            {
                // A table shown in its window (Daten > Tabelle anzeigen), saved with the window open and opened again.
                KopplungTests.SquaresAndTable(doc, folder, out var table);
                // Opens the table's window and blocks until it is shown, so the grid exists before
                // the heights are read.
                BriveVik.Easymap.App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(null, doc, table).GetAwaiter().GetResult();
                Func<EMDocument, int[]> heights = d =>
                {
                    // Single() requires exactly one grid control in the document. Every row's
                    // displayed height is read, header rows included.
                    var flex = d.FindTypedObject(typeof(GridControl), false).Cast<GridControl>().Single().Grid;
                    return Enumerable.Range(0, flex.Rows.Count).Select(i => flex.Rows[i].HeightDisplay).ToArray();
                };
                int[] before = heights(doc);
                // Guards against an all-zero or collapsed layout, which a reload could otherwise
                // match by chance.
                Assert.True(before.All(h => h > 10));

                loaded = SaveAndReload(ref doc, Path.Combine(folder, "Tabelle.empx"));

                Assert.Equal(before, heights(loaded));
            }
            finally
            {
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ABildSavedAndOpenedAgainHasItsImageAndKeepsItWhenSavedAgain()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-image-reload");
            // Creates a red 60 x 40 PNG in the folder for the element to load.
            Directory.CreateDirectory(folder);
            string png = Path.Combine(folder, "Bild.png");
            using (var bitmap = new System.Drawing.Bitmap(60, 40))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.Red);
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            var doc = HierarchyTests.NewDocument();
            EMDocument loaded = null;
            try
            {
                // Einfügen > Objekte > Bild with the PNG chosen (the factory sets the element's source as the browser's choice does).
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // BrowseForImage set to false keeps the factory from asking for a file.
                // CreateAndInsert must return true.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.ImageFactory { Document = doc, BrowseForImage = false }.CreateAndInsert(sheet));
                sheet.Childs.OfType<ImageElement>().Single().ImageSource = png;
                Assert.NotNull(sheet.Childs.OfType<ImageElement>().Single().Img);

                // Saved (the image embedded), opened again, saved and opened once more: the Bild has its 60 x 40 image.
                Func<EMDocument, string> image = d => string.Join(", ", d.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<ImageElement>().Select(i => i.Img == null ? "no image" : i.Img.Width + "x" + i.Img.Height));
                loaded = SaveAndReload(ref doc, Path.Combine(folder, "Bild.empx"));
                Assert.Equal("60x40", image(loaded));
                // A second round trip starts from the reopened document, which checks that the
                // image is written again when the file is saved a second time.
                loaded = SaveAndReload(ref loaded, Path.Combine(folder, "Bild2.empx"));
                Assert.Equal("60x40", image(loaded));
            }
            finally
            {
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AGraphanalyseGebietsbezogenSavedAndOpenedAgainDrawsItsLinesAndItsDataPageShowsItsNachSpalte()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graph-reload");
            var doc = HierarchyTests.NewDocument();
            EMDocument loaded = null;
            try
            {
                // Lines from area A to B and from B to C, through the wizard's factory.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Two relations, A to B with 10 and B to C with 90, over the areas that
                // SquaresAndTable creates.
                File.WriteAllText(Path.Combine(folder, "Beziehungen.csv"), "Von;Nach;Menge\nA;B;10\nB;C;90\n");
                // Semicolon-separated with invariant culture, and headers and types detected from
                // the file. AutoGenerateColumns builds the columns before the table is registered
                // with the document.
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, "Beziehungen.csv") }) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                // The Von and Nach columns are each tied to the same layer as the start and end of
                // a line.
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Von"] };
                settings.AnalyseGeocoderDefinition2 = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Nach"] };
                // Picks the single area-based variant of the analysis and lets the factory create,
                // initialise and insert it in that order.
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "gebietsbezogen");
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                Func<EMDocument, string, string[]> looks = (d, png) =>
                {
                    var graph = d.AnalysisManager.FindByType<Graphanalyse>(false).Single();
                    d.Export(png, d.ActivePage.MapContainer.Zeichenflaeche, 297, 96);
                    // Each line becomes its GetLine result with its from and to. The exported
                    // image becomes one entry listing every ARGB value with its pixel count, as
                    // value:count sorted as text. Any change in the drawn lines therefore changes
                    // that entry.
                    using (var image = new System.Drawing.Bitmap(png))
                        return Enumerable.Range(0, graph.LinesCount).Select(i => graph.GetLine(i, out var from, out var to) + " " + from + " " + to)
                            .Append(string.Join(",", Enumerable.Range(0, image.Width).SelectMany(x => Enumerable.Range(0, image.Height).Select(y => image.GetPixel(x, y).ToArgb())).GroupBy(c => c).Select(g => g.Key + ":" + g.Count()).OrderBy(c => c))).ToArray();
                };
                string[] before = looks(doc, Path.Combine(folder, "before.png"));
                // Two lines plus the pixel summary.
                Assert.Equal(3, before.Length);

                loaded = SaveAndReload(ref doc, Path.Combine(folder, "Graph.empxs"));
                Assert.Equal(before, looks(loaded, Path.Combine(folder, "after.png")));

                // The Tabelle row's editor (Datengrundlage) opens the data page on the analysis's Von- and Nach-Spalte.
                object[] shown = null;
                // The command's wizard is modal and blocks ExecuteAsync. This timer ticks inside
                // the wizard's own message loop every 300 ms until a visible modal WizardDialog is
                // found.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var wizard = System.Windows.Forms.Application.OpenForms.OfType<BriveVik.Common.Controls.Wizard.WizardDialog>().LastOrDefault(f => f.Modal && f.Visible);
                    if (wizard == null)
                        return;
                    timer.Stop();
                    // The two column combo boxes are read in order, first comboBoxSpalte and then
                    // comboBoxSpalte2, and the wizard is cancelled so the command returns.
                    var page = wizard.Controls.Find("comboBoxSpalte", true).Concat(wizard.Controls.Find("comboBoxSpalte2", true)).Cast<System.Windows.Forms.ComboBox>();
                    shown = page.Select(c => c.SelectedItem).ToArray();
                    wizard.AbbrechenButton.PerformClick();
                };
                timer.Start();
                var command = (Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowDatengrundlage"), loaded, loaded.AnalysisManager.FindByType<Graphanalyse>(false).Single());
                command.ExecuteAsync().GetAwaiter().GetResult();
                // Stops the timer in case no wizard ever appeared. In that case shown stays null
                // and the assertion below fails.
                timer.Stop();
                // The expected columns are taken from the reopened document's table, so the wizard
                // must show the reloaded column objects.
                var columns = loaded.DataManager.FindByType<BriveVik.Easymap.App.DataManager.EMDataSource>(false).Single(t => t.Caption == "Beziehungen").Columns;
                Assert.Equal(new object[] { columns["Von"], columns["Nach"] }, shown);
            }
            finally
            {
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AGraphanalyseStandortbezogenSavedAndOpenedAgainKeepsOneDistanceColumnOfEachKind()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-graph-distances-reload");
            var doc = HierarchyTests.NewDocument();
            EMDocument loaded = null;
            try
            {
                // Two lines from Lat/Lon to Lat2/Lon2, through the wizard's factory.
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                // Two rows, each with a start point in Lon/Lat and an end point in Lon2/Lat2.
                File.WriteAllText(Path.Combine(folder, "Beziehungen.csv"), "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;8.2;48.3;10.8;48.3;10\n2;8.2;48.7;10.8;48.7;90\n");
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, "Beziehungen.csv") }) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                // Record-based settings need the layer's geographic area. Each side gets a
                // latitude/longitude geocoder on its own pair of fields.
                var settings = new BriveVik.Easymap.App.Analysen.RecordBasedAnalysisEditSettings { DataSource = table, Map = layer.GeographicArea };
                settings.GeocoderSettings.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" }, table, layer.GeographicArea, null);
                settings.GeocoderSettings2.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat2", m_FieldLon = "Lon2" }, table, layer.GeographicArea, null);
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "standortbezogen");
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                // The distance columns (Luftlinie, Entfernung, Fahrzeit) of the analysis's table.
                Func<EMDocument, string[]> distances = d => d.AnalysisManager.FindByType<BriveVik.Maps.Analysis.Recordbased.Graphanalyse>(false).Single()
                    .GeoReferencableSelectedTable.Columns.Cast<BriveVik.Data.Common.Column>().Where(c => c.GetType().Name == "GraphanalyseDistanzColumn").Select(c => c.Name).ToArray();
                string[] before = distances(doc);
                // Three distinct names, one column of each kind. The same array after reopening
                // means none was lost or added twice.
                Assert.Equal(3, before.Distinct().Count());

                loaded = SaveAndReload(ref doc, Path.Combine(folder, "Graph.empxs"));
                Assert.Equal(before, distances(loaded));
            }
            finally
            {
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AReportHeaderOfAnOlderDocumentHasItsMacrosRewrittenInItsMacroTextWhenOpened()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-report-header-upgrade");
            Directory.CreateDirectory(folder);
            var args = new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, Path.Combine(folder, "Bericht.xml")), false);
            try
            {
                // A document of version 10.4 with a report header whose macros name the area and its number the old way.
                string type = BriveVik.Common.Xml.XmlConvertDataType.ToString(typeof(BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportHeader));
                var old = new System.Xml.XmlDocument();
                // DocVersion 10.4.0 marks the file as older, so the upgrade steps for it run.
                old.LoadXml("<EMDocument DocVersion=\"10.4.0\"><NodeManager><Items><Item Name=\"Kopf\" MacroText=\"[Name] ([Key])\"><base Caption=\"Kopf\" /></Item></Items></NodeManager></EMDocument>");
                old.SelectSingleNode("//Item").Attributes.Prepend(old.CreateAttribute("Type")).Value = type;
                old.Save(args.FileMoniker.Filename);

                // Opened as the program opens a file: the upgrade steps run on its XML first.
                BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.Run(null, null, args);

                var upgraded = new System.Xml.XmlDocument();
                upgraded.Load(args.FileMoniker.Filename);
                var header = (System.Xml.XmlElement)upgraded.SelectSingleNode("//Item[@Name='Kopf']");
                Assert.Equal("{Report.CurrentName} ({Report.CurrentKey})", header.GetAttribute("MacroText"));
                // The header's base child must survive the rewrite.
                Assert.NotNull(header.SelectSingleNode("base"));
            }
            finally
            {
                // Deletes any temp files that the upgrade listed in args before the folder is
                // removed.
                args.CleanupTempFiles.ForEach(File.Delete);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ABasisDataViewWithoutViewModeOfAnOlderDocumentHasItsDataSourceConvertedWhenOpened()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-basisdaten-upgrade");
            Directory.CreateDirectory(folder);
            var args = new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, Path.Combine(folder, "Basisdaten.xml")), false);
            try
            {
                // A document of version 10.0.3 with a basis-data view that stores no ViewMode.
                File.WriteAllText(args.FileMoniker.Filename, "<EMDocument DocVersion=\"10.0.3\"><ViewManager><Items>"
                    + "<Item Type=\"BriveVik.Easymap.Aggregation.Commands.Internal.BasisdatenView, BriveVik.Easymap.Aggregation\" Name=\"Basisdaten\"><ViewItem>"
                    + "<DataSource Type=\"BriveVik.Easymap.Aggregation.Commands.Internal.BasisdatenAggregatedViewDataSource, BriveVik.Easymap.Aggregation\" />"
                    + "</ViewItem></Item></Items></ViewManager></EMDocument>");

                // Opened as the program opens a file: the upgrade steps run on its XML first.
                BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.Run(null, null, args);

                var upgraded = new System.Xml.XmlDocument();
                upgraded.Load(args.FileMoniker.Filename);
                var view = (System.Xml.XmlElement)upgraded.SelectSingleNode("//Item[@Name='Basisdaten']");
                // The upgrade marks the view with MustConvert and replaces its data source type
                // with the common aggregated one.
                Assert.Equal("true", view.GetAttribute("MustConvert"));
                Assert.Equal("BriveVik.Data.Common.Views.AggregatedViewDataSource, BriveVik.Data.Common", ((System.Xml.XmlElement)view.SelectSingleNode("ViewItem/DataSource")).GetAttribute("Type"));
            }
            finally
            {
                args.CleanupTempFiles.ForEach(File.Delete);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AColorListOfAnOlderDocumentSavedWithTheOlderDrawingAssemblyGetsItsNewTypeWhenOpened()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-color-list-upgrade");
            Directory.CreateDirectory(folder);
            var args = new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, Path.Combine(folder, "Farben.xml")), false);
            try
            {
                // A document of version 10.5 whose colour list and class colour name the System.Drawing of version 2.0.
                string color = "[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]]";
                File.WriteAllText(args.FileMoniker.Filename, "<EMDocument DocVersion=\"10.5.0\"><NodeManager><Items>"
                    + "<Item Name=\"Farben\" Type=\"BriveVik.Common.Collections.NotifyingCollection`1" + color + ", BriveVik.Common\" /></Items></NodeManager>"
                    + "<AnalysisManager><Items><Item Name=\"Stuetzpunkt\" Type=\"BriveVik.Classify.Stuetzpunkt`1" + color + ", BriveVik.Classify\" /></Items></AnalysisManager></EMDocument>");

                // Opened as the program opens a file: the upgrade steps run on its XML first.
                BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.Run(null, null, args);

                var upgraded = new System.Xml.XmlDocument();
                upgraded.Load(args.FileMoniker.Filename);
                Assert.Equal("BriveVik.Common.Collections.NotifyingCollection`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Common", ((System.Xml.XmlElement)upgraded.SelectSingleNode("//Item[@Name='Farben']")).GetAttribute("Type"));
            }
            finally
            {
                args.CleanupTempFiles.ForEach(File.Delete);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnOlderDocumentWithTwoPtvRoadMapsHasBothRemovedWhenOpened()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-ptv-upgrade");
            Directory.CreateDirectory(folder);
            var args = new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, Path.Combine(folder, "Karten.xml")), false);
            try
            {
                // A document of version 12.2 with two PTV road maps, a service no longer offered, beside a text.
                string ptv = "BriveVik.PTVConnector.EM.WindowlessComponents.EMPTVMapserverRasterLayer, BriveVik.PTVConnector.EM";
                // Two Items of the raster layer type held in ptv and one Text item, at DocVersion
                // 12.2.0.
                File.WriteAllText(args.FileMoniker.Filename, "<EMDocument DocVersion=\"12.2.0\"><NodeManager><Items>"
                    + "<Item Type=\"" + ptv + "\" Name=\"PTV1\" Caption=\"Strassen\" />"
                    + "<Item Type=\"" + ptv + "\" Name=\"PTV2\" Caption=\"Strassen grau\" />"
                    + "<Item Type=\"Text\" Name=\"Titel\" /></Items></NodeManager></EMDocument>");

                // Opened as the program opens a file: the upgrade steps run on its XML first.
                BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.Run(null, null, args);

                var upgraded = new System.Xml.XmlDocument();
                upgraded.Load(args.FileMoniker.Filename);
                // Only the Titel item may be left, so both layers of the ptv type are removed and
                // the text is kept.
                Assert.Equal(new[] { "Titel" }, upgraded.SelectNodes("//Item").Cast<System.Xml.XmlElement>().Select(e => e.GetAttribute("Name")).ToArray());
            }
            finally
            {
                args.CleanupTempFiles.ForEach(File.Delete);
                Directory.Delete(folder, true);
            }
        }
    }
}
