/*
 * Inserts elements onto a document's page the way the program's menus, commands, dialogs and drags
 * do, then checks what lands there. The checks cover size and layout, property panels, undo steps,
 * exported pictures, and what survives saving and reopening. Documents come from EMApplication's
 * non-public CreateInNewForm, reached through reflection, and DocumentWithMap adds a two-square
 * GeoJSON map to a new one. Modal dialogs are driven by WinForms timers that poll
 * Application.OpenForms and click buttons. Mouse and key input is sent by invoking Control's
 * protected On... handlers, or as real X events. Every test closes its document in finally, and
 * the tests that browse folders put ConfigurationManager's configuration system back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Common;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Components
{
    // Elements of the Insert menu, put on a document's page by their factories (App.config's factory lists), behind
    // the licence check as in Programs/ReportTests.
    public class InsertedElementTests
    {
        /// <summary>
        /// One temp folder shared by every test. Tests that check for a file's existence delete it
        /// before writing, so a former run's file cannot pass for a new one.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "easymap-test-inserted");

        /// <summary>
        /// Invokes CreateInNewForm on a fresh EMApplication.Create() with the arguments, false, and
        /// createNew. createNew is true for a new empty document and false to open the file that
        /// the arguments' moniker names.
        /// </summary>
        static EMDocument NewDocument(CreateEMDocumentArgs args, bool createNew)
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { args, false, createNew });
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps anything CreateInNewForm throws in a TargetInvocationException.
                // Rethrowing the inner exception makes the test fail with the real error type and
                // message.
                throw ex.InnerException;
            }
        }

        // A new document whose first page holds a GeoJSON map of two squares (keys A and B).
        static EMDocument DocumentWithMap(out Paper sheet)
        {
            // CreateDirectory does nothing if the folder already exists, so every test can call
            // it.
            Directory.CreateDirectory(Folder);
            string json = Path.Combine(Folder, "squares.geojson");
            // Square A spans lon 8–9 and square B lon 9–10, both at lat 48–49, so the two share
            // the edge at lon 9.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            // An empty moniker with createNew true gives a fresh, unnamed document. The map is
            // added to the sheet of its active page.
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            // The same insertion the map tests use: the GEOJSON provider with the file as DSN. The
            // test stops at once if nothing is inserted.
            Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
            return doc;
        }

        [Fact]
        public void AnInsertedAreaLegendHasItsCommandsAndKeepsItsLayerWhenSaved()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            EMDocument loaded = null;
            try
            {
                // The map's command "Neue Gebietslegende auf Blatt" (the area legend factory with its layer chosen).
                var layer = sheet.FindByType<WindowlessComponent>(false).First(c => c.Commands.Cast<object>().Any(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt"));
                layer.Commands.Cast<Command>().First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                LegendComponent legend = doc.ActivePage.MapContainer.FindByType<LegendComponent>(false).Single();
                Assert.Same(layer, legend.LegendProvider);
                // Checks that the inserted legend carries the program's command for exporting the
                // legend description.
                Assert.Contains(legend.Commands.Cast<object>(), c => c is CommandExportLegendenbeschreibung);

                string file = Path.Combine(Folder, "legend.empxs");
                // The old file is deleted so that Save writes it anew.
                File.Delete(file);
                doc.Filename = file;
                // Once Save succeeds, the original document is closed and the file is opened into
                // a new document with createNew false.
                Assert.True(doc.Save(false));
                EMApplication.Current.CloseDocument(doc, false);
                loaded = NewDocument(new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, file), false), false);
                legend = loaded.ActivePage.MapContainer.FindByType<LegendComponent>(false).Single();
                // After reopening, the legend must have its provider again, so the link to the
                // layer was both written and resolved.
                Assert.NotNull(legend.LegendProvider);
            }
            finally
            {
                // Closes whichever document is open: the reopened one if opening succeeded,
                // otherwise the original, which was not yet closed if Save or an earlier assertion
                // failed.
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
            }
        }

        [Fact]
        public void AGeoJsonAreaLayersPropertyPanelShowsItsStyleEditor()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The property panel's pages for the area layer (PropertyView takes them the same way).
                var layer = sheet.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                // ToArray fixes the set of pages, so the same page controls are searched and later
                // released.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(layer, null, null).ToArray();
                try
                {
                    // First throws unless a page holds a StylesEditor among its direct child
                    // controls.
                    var editor = pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>()).First();
                    // Its buttons (Neu, Duplizieren, ...) tell what they do.
                    Assert.All(editor.Controls.Find("toolStrip1", true).OfType<System.Windows.Forms.ToolStrip>().Single().Items.Cast<System.Windows.Forms.ToolStripItem>(), b => Assert.NotEmpty(b.ToolTipText));
                }
                finally
                {
                    // Releasing the pages in finally frees them even when an assertion fails.
                    BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AMapsLabelLayerOpensItsLabellingPageWhichListsTheMapsColumns()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The property panel's pages for the map's labels (PropertyView takes them the same way).
                var labels = sheet.FindByType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer>(false).Single();
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(labels, null, null).ToArray();
                try
                {
                    // Single requires exactly one control named pageLabelling across all pages,
                    // searched at every depth.
                    var labelling = pages.SelectMany(p => p.Controls.Find("pageLabelling", true)).Single();
                    var macros = labelling.Controls.Find("cbMapMakros", true).OfType<System.Windows.Forms.ComboBox>().Single();
                    // The macro list offers the map's columns, and KEY is the GeoJSON property
                    // name.
                    Assert.Contains("KEY", macros.Items.Cast<object>());
                    // The column taken into the label text labels the areas.
                    labelling.Controls.Find("textBox1", true).Single().Text = "";
                    macros.SelectedItem = "KEY";
                    // The insert button puts the chosen column's macro into the label text, and
                    // the analysis resolves it per area.
                    labelling.Controls.Find("btnInsertMapMakro", true).OfType<System.Windows.Forms.Button>().Single().PerformClick();
                    // The two labels are sorted before comparing, so the order of objects 0 and 1
                    // does not matter. Each area must be labelled with its KEY value.
                    Assert.Equal(new[] { "A", "B" }, new[] { labels.AreatextAnalysis.GetObjectLabel(0), labels.AreatextAnalysis.GetObjectLabel(1) }.OrderBy(t => t));
                }
                finally
                {
                    BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheLabelLayersBeschriftungPageScrollsInAPropertyPanelShorterThanIt()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                var labels = sheet.FindByType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer>(false).Single();
                // A 340 × 200 window holding the property view filled to its size. Show creates
                // the handles, so the tabs are laid out for real.
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 200 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    // Setting the selected objects builds the view's tabs for the label layer.
                    view.SelectectedObjects = new object[] { labels };
                    var tabs = view.Controls.OfType<System.Windows.Forms.TabControl>().Single();
                    // Selects the one tab whose controls contain pageLabelling. DoEvents lets the
                    // layout run before the scroll bar is read.
                    tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Controls.Find("pageLabelling", true).Any());
                    System.Windows.Forms.Application.DoEvents();
                    // The labelling page keeps its size and its tab scrolls to its lower part.
                    Assert.True(tabs.SelectedTab.VerticalScroll.Visible);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheLabelLayersTextdarstellungPageCaptionsItsCategoriesByTheirWords()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                var labels = sheet.FindByType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer>(false).Single();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 420 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = new object[] { labels };
                    // Lets the view finish building and laying out its pages before the labels are
                    // collected.
                    System.Windows.Forms.Application.DoEvents();
                    // The category rows read as their words (their names lead with tabs that sort them).
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    // all walks the control tree depth first and yields every descendant but not
                    // the root. It is declared as null first so that the lambda can call itself.
                    all = c => c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => new[] { k }.Concat(all(k)));
                    // Only labels starting with the same leading character as the expected caption
                    // are collected, which are the category rows.
                    var captions = all(view).OfType<System.Windows.Forms.Label>().Select(l => l.Text).Where(t => t.StartsWith("\u25BC")).ToList();
                    Assert.Contains("\u25BC Darstellung", captions);
                    // A tab character left in any caption would mean the sort prefix reached the
                    // screen.
                    Assert.DoesNotContain(captions, t => t.Contains("\t"));
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnAreaLegendExportedAsPngShowsItsColourPatches()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                var layer = sheet.FindByType<GeographicLayer>(false).First(c => c.Commands.Cast<object>().Any(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt"));
                // Runs the area legend command of the map's layer, which inserts the legend for
                // that layer.
                layer.Commands.Cast<Command>().First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                LegendComponent legend = doc.ActivePage.MapContainer.FindByType<LegendComponent>(false).Single();
                string png = Path.Combine(Folder, "legend.png");
                File.Delete(png);
                // The legend exported as the graphics export and /export write it (scaled to the image's resolution).
                doc.Export(png, legend, 0, 96);
                // Reads the colour of the first map element's brush as ARGB. The elements are
                // indexed by a uint, hence 0u, and the cast requires that brush to be a
                // SolidBrush.
                var colour = ((BriveVik.Drawing.SolidBrush)((BriveVik.Maps.Providers.IColoredElement)layer.LogicalLayer.Elements[0u]).Brush).Color.ToArgb();
                using (var image = new System.Drawing.Bitmap(png))
                    Assert.Contains(Enumerable.Range(0, image.Width * image.Height), i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() == colour);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ARectangleMarkedAroundASquareSelectsTheSquare()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The squares' layer as the view's Markierungsebene, then Markieren > Mit Rechteck and a rectangle dragged around
                // square A (lon 7.9 to 8.9, lat 47.9 to 49.1 in the layer's web mercator metres).
                var layer = sheet.Childs.OfType<GeographicArea>().Single().FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                // The area layer is made the view's selection target before the rectangle-select
                // command switches the view's mode.
                var view = doc.ActivePage;
                view.MapContainer.SelectionTarget = layer;
                view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectRectMode>().Single().ExecuteAsync().AssertCompleted();
                // Spherical web mercator: x = lon × 20037508.34 / 180 and y = ln(tan((90 +
                // lat)·π/360)) × 6378137. For lon 9, x ≈ 1,001,875. OuterCompositeTransform then
                // turns the metres into the view's pixels.
                Func<double, double, BriveVik.Drawing.PointF> pixel = (lon, lat) => layer.OuterCompositeTransform.TransformPoint(new BriveVik.Drawing.PointF(
                    (float)(lon * 20037508.34 / 180), (float)(Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) * 6378137)));
                // The box runs from its north-west corner to its south-east one and stops at lon
                // 8.9, so it never reaches square B, which starts at lon 9.
                BriveVik.Drawing.PointF from = pixel(7.9, 49.1), to = pixel(8.9, 47.9);
                // A mouse-down, two moves and a mouse-up are sent through Control's protected
                // handlers on the map container, as a drag would send them. The pixel coordinates
                // are truncated to int.
                foreach (var (name, p) in new[] { ("OnMouseDown", from), ("OnMouseMove", pixel(8.4, 48.5)), ("OnMouseMove", to), ("OnMouseUp", to) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0) });
                // Exactly one map object must be selected, and it must be the layer's first child.
                Assert.Same(layer.GetVChild(0), view.MapContainer.SelectedObjects.OfType<MapObjectWrapper>().Single());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AKmlMapListedByTheMapDialogIsInsertedAfterAnotherMap()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                string dir = Path.Combine(Folder, "kml");
                Directory.CreateDirectory(dir);
                // One placemark, K, with the same outline as square A, in a KML file that is alone
                // in its folder.
                File.WriteAllText(Path.Combine(dir, "square.kml"), @"<?xml version=""1.0"" encoding=""UTF-8""?><kml xmlns=""http://www.opengis.net/kml/2.2""><Document>" +
                    "<Placemark><name>K</name><Polygon><outerBoundaryIs><LinearRing><coordinates>8,48 9,48 9,49 8,49 8,48</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></Document></kml>");
                // Einfügen > Karte lists the folder's maps as its tree does (each format browsed on the thread pool),
                // and the map's node gives the layer factory.
                BriveVik.Maps.Providers.Browsing.BrowseResult kml = null;
                // The browser and its context are created, used and disposed inside the task. Both
                // BrowseAsync's task and the outer task are waited on, so kml is set before the
                // factory reads it.
                System.Threading.Tasks.Task.Run(() =>
                {
                    using (var browser = BriveVik.Maps.Providers.SHP.Physical.KmlFormat.Instance.CreateMapBrowser(new BriveVik.Maps.Providers.MapBrowserCreationArgs(doc)))
                    using (var context = new BriveVik.Maps.Providers.DefaultBrowseContext { BrowseResultHandler = (s, map, layers) => kml = map })
                        browser.BrowseAsync(dir, context).Wait();
                }).Wait();
                // A plain GeographicLayerFactory, set up from the browse result instead of from a
                // connection string.
                var factory = new GeographicLayerFactory();
                factory.InitFromBrowseResult(kml);
                Assert.True(factory.CreateAndInsert(sheet));
                // The first GeoJSON map plus the KML one make two map areas on the sheet.
                Assert.Equal(2, sheet.Childs.OfType<GeographicArea>().Count());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APageWithAGeoJsonPointMapIsExportedAsPng()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                Directory.CreateDirectory(Folder);
                string json = Path.Combine(Folder, "points.geojson"), png = Path.Combine(Folder, "points.png");
                // Two points, P at lon 8.5 / lat 48.5 and Q at lon 9 / lat 49, make a point layer
                // instead of an area layer.
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                    @"{""type"":""Feature"",""properties"":{""KEY"":""P""},""geometry"":{""type"":""Point"",""coordinates"":[8.5,48.5]}}," +
                    @"{""type"":""Feature"",""properties"":{""KEY"":""Q""},""geometry"":{""type"":""Point"",""coordinates"":[9,49]}}]}");
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                File.Delete(png);
                // The point symbols are drawn, then the page's graphics is released.
                doc.Export(png, sheet, 0, 96);
                using (var image = new System.Drawing.Bitmap(png))
                    Assert.True(image.Width > 100 && image.Height > 100);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Writes a 20 × 10 all-red GeoTIFF to tif, deleting any file already there, plus a sidecar
        /// .aux.xml that gives its system and geotransform, and returns the path.
        /// </summary>
        static string RedGeoTiff(string tif)
        {
            File.Delete(tif);
            using (var creator = new BriveVik.OGRWrapper.GeoTiff.TiffCreator(tif, new BriveVik.Drawing.Size(20, 10)))
            {
                // The bitmap is made and cleared to red through the program's drawing factory,
                // then added to the TIFF at its origin.
                var red = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(20, 10);
                using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(red))
                    g.Clear(BriveVik.Drawing.Color.Red);
                creator.AddBitmap(red, BriveVik.Drawing.Point.Empty);
            }
            // GDAL's geotransform order is origin x, pixel width, row rotation, origin y, column
            // rotation, pixel height. The negative height means rows run south. So 20 × 0.05 = 1°
            // covers lon 8.5 to 9.5, and 10 × 0.03 = 0.3° runs from lat 49.4 down to 49.1.
            File.WriteAllText(tif + ".aux.xml", "<PAMDataset><SRS>EPSG:4326</SRS><GeoTransform>8.5, 0.05, 0, 49.4, 0, -0.03</GeoTransform></PAMDataset>");
            return tif;
        }

        [Fact]
        public void AGeoTiffInsertedIntoAMapAreaPaintsItsPixels()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // A red GeoTIFF of 20 x 10 pixels over lon 8.5 to 9.5, lat 49.1 to 49.4 (north of the map's squares),
                // its position and system beside it (GDAL's .aux.xml).
                string tif = RedGeoTiff(Path.Combine(Folder, "red.tif"));
                // Inserted into the map area as the program adds a raster layer to a map (its factory with the file's
                // connection string).
                GeographicArea area = sheet.Childs.OfType<GeographicArea>().Single();
                // The GeoTIFF factory targets the map area, not the sheet, with the GEOTIFF
                // provider and the file as DSN.
                var factory = new BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiffFactory { Document = doc, ConnectionString = "Provider=GEOTIFF;DSN=" + tif };
                Assert.True(factory.CreateAndInsert(area));
                // The raster is inserted as the map area's first child.
                Assert.IsType<BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiff>(area.Childs[0]);

                var host = doc.ActivePage.MapContainer;
                // The page host is painted into a bitmap of its own pixel size, unscaled, with the
                // graphics export's draw action.
                BriveVik.Drawing.IBitmap bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                using (BriveVik.Drawing.IGraphics g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new BriveVik.Drawing.Rectangle(0, 0, host.Width, host.Height)));
                // The middle of the image (lon 9, lat 49.25) in the map's web mercator metres.
                var middle = area.CompositeTransform.TransformPoint(new BriveVik.Drawing.PointF(
                    (float)(9 * 20037508.34 / 180), (float)(Math.Log(Math.Tan((90 + 49.25) * Math.PI / 360)) * 6378137)));
                // The pixel must be exactly red. ToArgb compares alpha as well as colour.
                Assert.Equal(BriveVik.Drawing.Color.Red.ToArgb(), bitmap.GetPixel((int)middle.X, (int)middle.Y).ToArgb());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AGeoTiffChosenAfterAFileThatFailedToLoadGetsItsOwnSystem()
        {
            Directory.CreateDirectory(Folder);
            string tif = RedGeoTiff(Path.Combine(Folder, "red-after.tif"));
            // A raster that GDAL reads (an ASCII grid, placed in Gauss-Krüger zone 3) but that is no image: it fails to load.
            string grid = Path.Combine(Folder, "grid.asc");
            // An ASCII grid with 2 columns and 2 rows, a lower-left corner and 100-unit cells,
            // followed by its four values.
            File.WriteAllText(grid, "ncols 2\nnrows 2\nxllcorner 3500000\nyllcorner 5400000\ncellsize 100\n1 2\n3 4\n");
            var image = new BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiff();
            // Setting Filename to the grid throws, and the same image object is then reused for
            // the valid file.
            Assert.ThrowsAny<Exception>(() => image.Filename = grid);

            image.Filename = tif;
            // The system the image gets must equal the one a fresh image reads from the same file,
            // so nothing is carried over from the failed grid.
            Assert.Equal(new BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiff { Filename = tif }.CoordSystem, image.CoordSystem);
        }

        // A GeoTIFF whose system is neither stored nor guessed from its position fails to load, and the image no longer
        // names it (it kept the name while showing the former file, and choosing it again did nothing).
        [Fact]
        public void AGeoTiffWithoutAnySystemIsNotKeptAsTheImagesFile()
        {
            Directory.CreateDirectory(Folder);
            string tif = RedGeoTiff(Path.Combine(Folder, "red-first.tif"));
            string bare = RedGeoTiff(Path.Combine(Folder, "red-bare.tif"));
            // The bare file's sidecar is rewritten without an SRS, keeping only the geotransform.
            File.WriteAllText(bare + ".aux.xml", "<PAMDataset><GeoTransform>8.5, 0.05, 0, 49.4, 0, -0.03</GeoTransform></PAMDataset>");
            // The image starts out holding the valid red file.
            var image = new BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiff { Filename = tif };
            Assert.ThrowsAny<Exception>(() => image.Filename = bare);
            // After the throw, Filename must not name the rejected file.
            Assert.NotEqual(bare, image.Filename);
        }

        [Fact]
        public void AClickIntoASquareOfAnInsertedMapSelectsTheSquare()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // A click into square B (a pixel where the hit test finds it) selects it, not the labels or border layer above it.
                var layer = sheet.Childs.OfType<GeographicArea>().Single().FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                // The sheet's control is the WinForms host that the hit test runs on and the click
                // is sent to.
                var host = (System.Windows.Forms.Control)sheet.Control;
                // The square to hit is taken as the layer's second child, cast so it can be
                // compared with the hit test's objects.
                var squareB = (WindowlessComponent)layer.GetVChild(1);
                // Probes a grid every 10 pixels, column by column, and runs the host's hit test
                // from its root with a mouse-move message at each point. It takes the first point
                // whose hit list contains squareB, and First throws if there is none.
                var p = Enumerable.Range(0, host.Width / 10).SelectMany(x => Enumerable.Range(0, host.Height / 10).Select(y => new System.Drawing.Point(x * 10, y * 10))).First(pt =>
                {
                    var e = new GetAtEventArgs(EventArgs.Empty, new BriveVik.Drawing.PointF(pt.X, pt.Y), MessageTypes.Mouse_Move);
                    ((WindowlessHostControl)host).GetAt(((WindowlessHostControl)host).Root, e);
                    return e.Objects.Contains(squareB);
                });
                // The same point goes to OnMouseDown and then OnMouseUp: a plain left click.
                var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, p.X, p.Y, 0);
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { click });
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { click });
                // Single requires the click to select exactly one map object.
                var square = ((IWindowlessHost)host).SelectedObjects.OfType<MapObjectWrapper>().Single();
                Assert.Same(squareB, square);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // An insert-by-click mode on the document's view (as the layer command "Elemente durch Klick hinzufügen" starts it).
        class ViewMouseModeManager : BriveVik.Easymap.Controls.MapViewHelper.InsertElementMouseMode.InsertElementMouseModeManager
        {
            /// <summary>
            /// Set by the test to the document's page. The override below returns it, so the
            /// manager works on that view.
            /// </summary>
            public MapView View;
            protected override MapView GetCurrentMapView() => View;
        }

        [Fact]
        public void AnInsertByClickModeFindsTheMapUnderThePointer()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The view pixel of the map's centre.
                var map = sheet.Childs.OfType<GeographicArea>().Single();
                // The centre of the map's scaled bounds, taken to view pixels by its outer
                // transform, is a point inside the map.
                var bounds = map.ScaledLocation.Bounds;
                var pixel = map.OuterCompositeTransform.TransformPoint(new BriveVik.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                // GetMapFromPoint must return this same map area instance.
                Assert.Same(map, new ViewMouseModeManager { View = doc.ActivePage }.GetMapFromPoint(pixel));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedBorderLegendListsTheBordersOfItsMap()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The map's command "Neue Grenzlegende auf Blatt" (the border legend factory with the map chosen).
                var area = sheet.FindByType<WindowlessComponent>(false).First(c => c.Commands.Cast<object>().Any(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt"));
                area.Commands.Cast<Command>().First(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt").ExecuteAsync().AssertCompleted();
                LegendComponent legend = doc.ActivePage.MapContainer.FindByType<LegendComponent>(false).Single();
                // Asks the legend's description source for a description with the default
                // requirements, cast to LegendEntryList to reach its entries.
                var description = (BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.LegendEntryList)legend.LegendDescriptionSource.GetLegendDescription(new LegendDescriptionArgs(LegendDescriptionRequirements.Default));
                // The squares' borders (their layer's default style).
                Assert.NotEmpty(description.Entries);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedScaleBarSpansItsRangeOnItsMap()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            // Einfügen > Objekte > Maßstab: the map chosen in its dialog (OK).
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // Every 500 ms the accept button of the last modal form is clicked, if there is one.
            // The null checks let ticks with no dialog open pass harmlessly.
            timer.Tick += (s, e) => (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.AcceptButton as System.Windows.Forms.Button)?.PerformClick();
            try
            {
                // Started before CreateAndInsert, whose map dialog the timer's OK then closes.
                timer.Start();
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.ScaleFactory { Document = doc }.CreateAndInsert(sheet));
                timer.Stop();
                var scale = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale>().Single();
                var bar = scale.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBar>().Single();
                // 100 km of the squares' 2 degrees (about 146 km across the 21 cm wide map): about 14 cm on the sheet.
                Assert.Equal(100f, scale.DisplayRange);
                // The bar's share of the scale's root width, times the scale's own width, gives
                // the bar in sheet units. 21 cm for about 146 km is 0.144 cm per km, so 100 km
                // comes to about 14.4, inside the 12 to 17 range.
                float width = bar.RootLocation.Width / scale.RootLocation.Width * scale.Location.Width;
                Assert.InRange(width, 12f, 17f);

                // Saved and opened again, the scale has its map.
                string file = Path.Combine(Folder, "scale.empx");
                File.Delete(file);
                doc.Filename = file;
                Assert.True(doc.Save(false));
                EMApplication.Current.CloseDocument(doc, false);
                // The reopened document is put in doc, so finally closes the document that is open
                // at that point.
                doc = NewDocument(new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, file), false), false);
                scale = doc.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale>().Single();
                // Master is the map the scale measures. Non-null after reopening means the link
                // was saved and restored.
                Assert.NotNull(scale.Master);
                // Laid out again (as when its map's scale changes), it keeps its height (to the text measuring's rounding:
                // with some fonts the first layout after opening settles by a few hundredths of a millimetre).
                scale.Rebuild();
                float height = scale.Location.Height;
                scale.Rebuild();
                Assert.Equal(height, scale.Location.Height, 2);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedFilterFiltersItsTableByTheChosenValue()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            string csv = Path.Combine(Folder, "filter.csv");
            // Three rows, two of them Bayern. Row C has no square on the map.
            File.WriteAllText(csv, "KEY;Land\nA;Bayern\nB;Hessen\nC;Bayern\n");
            // Semicolon-separated text read with the invariant culture, with headers and column
            // types detected from the file.
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            // The table is wrapped for the document's data manager, given its columns from the
            // provider and registered with the document, so the filter dialog can list it.
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider);
            table.AutoGenerateColumns();
            doc.CreateNewDataSource(table);
            // Einfügen > Objekte > Filter: the table chosen in the dialog's tree, then "Fertig stellen".
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // The dialog is used only if it is a WizardDialog that holds a tree named tree.
                // Until then each tick returns and the timer keeps polling.
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal) as BriveVik.Common.Controls.Wizard.WizardDialog;
                var tree = dialog?.Controls.Find("tree", true).OfType<Crownwood.DotNetMagic.Controls.TreeControl>().FirstOrDefault();
                if (tree == null)
                    return;
                timer.Stop();
                // all flattens the node tree depth first, so the table's node is found at any
                // depth by its Tag.
                Func<Crownwood.DotNetMagic.Controls.NodeCollection, System.Collections.Generic.IEnumerable<Crownwood.DotNetMagic.Controls.Node>> all = null;
                all = nodes => nodes.Cast<Crownwood.DotNetMagic.Controls.Node>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                all(tree.Nodes).FirstOrDefault(n => n.Tag == table)?.Select();
                // Finish is enabled once the table is accepted. Otherwise the dialog is cancelled,
                // so the modal loop still ends.
                if (dialog.FinishButton.Enabled)
                    dialog.FinishButton.PerformClick();
                else
                    dialog.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            };
            try
            {
                timer.Start();
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.DataSourceFilterElementFactory { Document = doc }.CreateAndInsert(sheet));
                var filter = sheet.Childs.OfType<BriveVik.Easymap.Controls.WindowlessComponents.EMDataSourceFilterElement>().Single();
                // The filter must be bound to the very table object that was chosen.
                Assert.Same(table, filter.DataSource);
                // The filter column is set in code, without going through the dialog.
                filter.FilterColumnName = "Land";
                // Its editor on the page opens the list; Down to "Bayern" and Return choose it (Mono's ComboBox
                // moves the selection on Down and closes the list on Return, without SelectionChangeCommitted).
                var editor = new BriveVik.Easymap.Controls.WindowlessComponents.EMDataSourceFilterElementEditorControl();
                Assert.True(editor.InitializeEditingControl(filter, BriveVik.Drawing.Point.Empty));
                var box = editor.Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                // Keys go straight to the ComboBox's protected OnKeyDown, not through the message
                // loop.
                MethodInfo keyDown = typeof(System.Windows.Forms.ComboBox).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (var key in new[] { System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.Return })
                    keyDown.Invoke(box, new object[] { new System.Windows.Forms.KeyEventArgs(key) });
                // The editor is detached before the list is read, as when editing on the page
                // ends.
                editor.DetachEditingControl();
                // Rows A and C are Bayern, so the filtered list has 2 rows.
                Assert.Equal(2, filter.GetList().Count);

                // Saved and opened again, the filter filters its table by the same value.
                string file = Path.Combine(Folder, "filter.empx");
                File.Delete(file);
                doc.Filename = file;
                Assert.True(doc.Save(false));
                EMApplication.Current.CloseDocument(doc, false);
                doc = NewDocument(new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, file), false), false);
                filter = doc.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<BriveVik.Easymap.Controls.WindowlessComponents.EMDataSourceFilterElement>().Single();
                // The same count after reopening means the filter's column and value were saved.
                Assert.Equal(2, filter.GetList().Count);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedTablesEditorShowsItsFirstRowInTheGridsFirstRow()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            Directory.CreateDirectory(Folder);
            string csv = Path.Combine(Folder, "tabelle.csv");
            File.WriteAllText(csv, "KEY;Land\nA;Bayern\nB;Hessen\n");
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider);
            table.AutoGenerateColumns();
            doc.CreateNewDataSource(table);
            try
            {
                // The table dropped on the page, then its editor opened on the page.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // PreselectedDataSource hands the factory its table, so no table has to be chosen.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TableElementFactory { Document = doc, PreselectedDataSource = table }.CreateAndInsert(sheet));
                var element = sheet.Childs.OfType<BriveVik.Easymap.Controls.WindowlessComponents.EMTableElement>().Single();
                // The editor comes from the WindowlessComponentEditor attribute on the element's
                // type, as the page gets it, and is cast to TableElementEditor.
                var editor = (BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors.TableElementEditor)((BriveVik.WindowlessComponents.Editor.WindowlessComponentEditorAttribute)Attribute.GetCustomAttribute(element.GetType(), typeof(BriveVik.WindowlessComponents.Editor.WindowlessComponentEditorAttribute))).GetEditor(element);
                Assert.True(editor.InitializeEditingControl(element, BriveVik.Drawing.Point.Empty));
                var grid = editor.Controls.Find("dataGridView1", true).OfType<System.Windows.Forms.DataGridView>().Single();
                editor.DetachEditingControl();
                // The grid's first row must hold the first data row, KEY A and Land Bayern, not
                // the header line.
                Assert.Equal(new object[] { "A", "Bayern" }, grid.Rows[0].Cells.Cast<System.Windows.Forms.DataGridViewCell>().Select(c => c.Value).ToArray());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedNorthArrowsPropertyPanelShowsItsPages()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.NorthernArrowFactory { Document = doc }.CreateAndInsert(sheet));
                var arrow = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.NorthernArrow>().Single();
                // Asks the property dialog for the north arrow's pages the way the panel does.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(arrow, null, null).ToArray();
                // The pages are released before the assertion. The array still holds them, so they
                // can be counted.
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                Assert.NotEmpty(pages);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedTextIsSizedToItsText()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Objekte > Text.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single();
                // "[Text]" in the 10 pt default font: about 1 cm wide and half a centimetre high on the sheet.
                Assert.InRange(text.Location.Width, 0.6f, 1.6f);
                Assert.InRange(text.Location.Height, 0.3f, 0.7f);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // An inserted text shown in Eigenschaften (a PropertyView in a shown window), its Einstellungen tab chosen; the
        // test gets the view's row (label and editor) of a name.
        static void TextInEigenschaften(Action<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement, System.Windows.Forms.TabControl, Func<string, System.Windows.Forms.Control>> test)
        {
            // A new empty document with a text inserted through TextFactory. It is shown in a 340
            // × 600 window holding a PropertyView.
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = new object[] { text };
                    var tabs = view.Controls.OfType<System.Windows.Forms.TabControl>().Single();
                    // The tab is chosen by its caption, and DoEvents lets it lay out.
                    tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == "Einstellungen");
                    System.Windows.Forms.Application.DoEvents();
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    // This all includes the root control itself as well as every descendant.
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    // The row handed to the test is the single Panel under the current tab that
                    // directly holds a Label with the given name. It is searched anew on each
                    // call, so it follows tab changes.
                    test(text, tabs, name => all(tabs.SelectedTab).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == name)));
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ATextsBezeichnungRowShowsTheCaptionThatFollowsItsInhalt()
        {
            TextInEigenschaften((text, tabs, row) =>
            {
                // Inhalt "Bezirk Sued" typed on the Einstellungen tab (what its text box commits).
                var grid = (BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase)row("Inhalt").Parent.Parent.Parent;
                // SetFormattedValue commits the value as the text box would, and returns true when
                // the value is accepted.
                Assert.True(grid.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>().Single(i => i.PropertyName == "Inhalt").SetFormattedValue("Bezirk Sued"));
                // The caption follows the content: the word Text followed by the content in
                // quotes.
                Assert.Equal("Text \"Bezirk Sued\"", text.Caption);
                // The Allgemein tab's Bezeichnung row shows the caption.
                tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == "Allgemein");
                System.Windows.Forms.Application.DoEvents();
                // The row is searched again under the now-selected Allgemein tab.
                Assert.Equal("Text \"Bezirk Sued\"", row("Bezeichnung").Controls.OfType<System.Windows.Forms.TextBox>().Single().Text);
            });
        }

        // Inhalt's "..." drops its text field down; a text typed in it and Escape, which the field takes as Abbrechen, leave the
        // Inhalt as it was (the drop-down closed on the Escape before the field saw it, and the text typed was taken).
        [Fact]
        public void EscapeInTheInhaltRowsDropDownFieldKeepsTheInhalt()
        {
            TextInEigenschaften((text, tabs, row) =>
            {
                // The content before the drop-down opens, kept for comparison afterwards.
                string before = text.Text;
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    // Every 200 ms, looks through all open forms' controls for the drop-down's
                    // ScriptingMultilineTextfield. Once it is found, the timer stops, Neu is typed
                    // into its text box and Escape is sent.
                    timer.Tick += (s, e) =>
                    {
                        Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                        all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                        var field = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(all).OfType<BriveVik.Data.Common.Scripting.UI.ScriptingMultilineTextfield>().FirstOrDefault();
                        if (field == null)
                            return;
                        timer.Stop();
                        var box = all(field).OfType<System.Windows.Forms.TextBox>().Single();
                        box.Text = "Neu";
                        // Escape as the message loop hands it on: first to PreProcessMessage, then, if not taken there, to the box.
                        var escape = System.Windows.Forms.Message.Create(box.Handle, 0x100, (IntPtr)System.Windows.Forms.Keys.Escape, IntPtr.Zero);
                        // PreProcessMessage returns true if a control took the key there. Only
                        // otherwise is the message passed to the box's WndProc.
                        if (!box.PreProcessMessage(ref escape))
                            typeof(System.Windows.Forms.Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { escape });
                    };
                    timer.Start();
                    // Clicking the row's button opens the drop-down, and the timer acts while it
                    // is open.
                    row("Inhalt").Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                }
                // text.Text must be unchanged: neither Neu nor anything else was written.
                Assert.Equal(before, text.Text);
            });
        }

        [Fact]
        public void MovingThroughTheOpenAusrichtungListSetsNothingUntilItIsClosedOnAnEntry()
        {
            TextInEigenschaften((text, tabs, row) =>
            {
                var combo = row("Ausrichtung").Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                // Center is the inserted text's starting alignment.
                Assert.Equal(BriveVik.Drawing.StringAlignment.Center, text.HorizontalAlignment);
                // The list opened and moved through (the arrow keys set its index): nothing is set.
                combo.DroppedDown = true;
                combo.SelectedIndex = 0;
                // Moving from index 0 to index 2 while the list is open changes only the index.
                // Index 2 is the entry that closing commits, as Far.
                combo.SelectedIndex = 2;
                Assert.Equal(BriveVik.Drawing.StringAlignment.Center, text.HorizontalAlignment);
                // The list closed on Rechtsbündig: that is the choice.
                combo.DroppedDown = false;
                Assert.Equal(BriveVik.Drawing.StringAlignment.Far, text.HorizontalAlignment);
            });
        }

        [Fact]
        public void ARightClickInTheTextElementsEditorOpensTheProgramsMenu()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            // A 100 ms timer, used later to close any stray menu.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            try
            {
                // Einfügen > Objekte > Text, moved into the shown page; clicked with the display's own mouse to select it,
                // clicked again to open its editor.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single();
                // A frame 6 wide and 1 high at 4, 6 on the sheet.
                text.Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(4, 6, 6, 1));
                // The form is shown so that real clicks can reach the page.
                doc.Form.Show();
                var host = (System.Windows.Forms.Control)sheet.Control;
                // pump runs the message loop in 20 ms steps until done() is true or the time limit
                // passes, and returns done() at the end.
                System.Func<System.Func<bool>, int, bool> pump = (done, milliseconds) =>
                {
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    while (!done() && watch.ElapsedMilliseconds < milliseconds)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    return done();
                };
                // click sends real X events through XTest: it moves the pointer to the screen
                // point, then presses and releases the button with 50 ms delays. Button 1 is the
                // left button and 3 the right one.
                System.Action<System.Drawing.Point, uint> click = (p, button) =>
                {
                    IntPtr display = Easymap.Tests.Programs.PageTextsTests.XOpenDisplay(null);
                    Easymap.Tests.Programs.PageTextsTests.XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                    Easymap.Tests.Programs.PageTextsTests.XTestFakeButtonEvent(display, button, true, 50);
                    Easymap.Tests.Programs.PageTextsTests.XTestFakeButtonEvent(display, button, false, 50);
                    Easymap.Tests.Programs.PageTextsTests.XCloseDisplay(display);
                };
                // A second of pumping lets the shown form paint and lay out before coordinates are
                // taken.
                pump(() => false, 1000);
                var bounds = text.GetScaledRootLocation().Bounds;
                // The text's centre in host pixels, converted to screen coordinates for XTest.
                var middle = host.PointToScreen(new System.Drawing.Point((int)(bounds.X + bounds.Width / 2), (int)(bounds.Y + bounds.Height / 2)));
                click(middle, 1);
                // The first click selects the text. The test waits up to 2 s for the selection,
                // then pauses a further second before the second click.
                pump(() => ((IWindowlessHost)host).SelectedObjects.Contains(text), 2000);
                pump(() => false, 1000);
                click(middle, 1);
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Waits up to 4 s for a visible TextboxWithShortcuts under the host, which means
                // the editor is open.
                Assert.True(pump(() => all(host).OfType<BriveVik.Common.Controls.Textfields.TextboxWithShortcuts>().Any(b => b.Visible), 4000));
                var box = all(host).OfType<BriveVik.Common.Controls.Textfields.TextboxWithShortcuts>().Single();

                // A right click into the editor opens the menu with the Textbausteine; any other menu is closed by a click
                // into the editor's corner a second later.
                bool opened = false;
                // The handler is hooked before the right click, so the flag records the menu
                // appearing.
                box.ContextMenuStrip.Opened += (s, e) => opened = true;
                int ticks = 0;
                // On the tenth 100 ms tick, about a second in, a left click at the box's corner
                // closes whatever menu is open.
                timer.Tick += (s, e) =>
                {
                    if (++ticks == 10)
                        click(box.PointToScreen(new System.Drawing.Point(2, 2)), 1);
                };
                timer.Start();
                // Right click (button 3) in the middle of the box.
                click(box.PointToScreen(new System.Drawing.Point(box.Width / 2, box.Height / 2)), 3);
                // Waits until the menu has opened or more than 20 ticks have passed, for at most 4
                // s.
                pump(() => opened || ticks > 20, 4000);
                // The menu is closed before the assertion, so a failure leaves no menu open.
                box.ContextMenuStrip.Close();
                Assert.True(opened);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TextbausteineAddedAtOnceKeepTheStoredOnes()
        {
            var registry = BriveVik.Common.Registry.Registry.Default;
            // stored reads Count from the Textbausteine key, 0 if it is absent, and then the
            // strings T0, T1, and so on up to Count.
            System.Func<string[]> stored = () => Enumerable.Range(0, registry.ReadValue("Textbausteine", "Count", 0))
                .Select(i => registry.ReadValue("Textbausteine", "T" + i, string.Empty)).ToArray();
            // The entries present before the test, to be written back in finally.
            string[] before = stored();
            try
            {
                // A Textbaustein saved earlier, then the ones the 8.0 settings bring along.
                registry.WriteValue("Textbausteine", "Count", before.Length + 1);
                registry.WriteValue("Textbausteine", "T" + before.Length, "Mit freundlichen Grüßen");
                // AddTextbausteine adds its list. Both the appended entry and the added one must
                // be stored afterwards.
                BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu.AddTextbausteine(new[] { "Sehr geehrte Damen und Herren" });
                Assert.Contains("Mit freundlichen Grüßen", stored());
                Assert.Contains("Sehr geehrte Damen und Herren", stored());
            }
            finally
            {
                // Count and the former entries are written back to their values before the test.
                registry.WriteValue("Textbausteine", "Count", before.Length);
                for (int i = 0; i < before.Length; i++)
                    registry.WriteValue("Textbausteine", "T" + i, before[i]);
            }
        }

        [Fact]
        public void AnInsertedRtfTextIsPaintedOnAPageWithAMap()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // Einfügen > Objekte > RTF-Text, moved beside the map's middle; the page painted as the graphics export paints it.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RTFTextFactory { Document = doc }.CreateAndInsert(sheet));
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.RTFTextElement>().Single();
                // A frame 6 wide and 1 high at 4, 6 on the sheet.
                text.Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(4, 6, 6, 1));
                var host = doc.ActivePage.MapContainer;
                var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(host.Width, host.Height);
                using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                    host.DrawUnscaled(new PaintArgs(g, DrawAction.Grafikexport, new BriveVik.Drawing.Rectangle(0, 0, host.Width, host.Height)));
                // The text's frame in root coordinates, scanned pixel by pixel in the painted
                // bitmap.
                var box = text.RootLocation.Bounds;
                int dark = 0;
                for (int x = (int)box.Left; x < (int)box.Right; x++)
                    for (int y = (int)box.Top; y < (int)box.Bottom; y++)
                    {
                        var c = bitmap.GetPixel(x, y);
                        // A pixel counts as dark when R + G + B is below 500 of the possible 765.
                        // Mid-grey 128, 128, 128 sums to 384 and counts; white sums to 765 and
                        // does not.
                        if (c.R + c.G + c.B < 500)
                            dark++;
                    }
                // More than 10 dark pixels means text was drawn. The count goes into the failure
                // message.
                Assert.True(dark > 10, "dark pixels: " + dark);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void FormattedTextPastedOnAPageKeepsNoAddressOfAHyperlink()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // Bearbeiten > Einfügen of formatted text whose link is a bare HYPERLINK "address".
                string rtf = @"{\rtf1\ansi Siehe HYPERLINK ""http://example.org/karte"" Karte\par}";
                // The formatted text is put on the clipboard as RTF, with copy set so it stays
                // there after the call.
                System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.Rtf, rtf), true);
                // Pastes onto the sheet through the program's clipboard helper, which must make an
                // RTF text element from the data.
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(doc, sheet);
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.RTFTextElement>().Single();
                // The link's visible word must stay in the text, and the link target must not.
                Assert.Contains("Karte", text.RTFText);
                Assert.DoesNotContain("example.org", text.RTFText);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheGraphicsExportDialogWritesThePageIntoTheChosenFile()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            string png = Path.Combine(Folder, "page.png");
            Directory.CreateDirectory(Folder);
            File.Delete(png);
            // Datei > Exportieren > Grafik: the format page (PNG chosen), then the file page, then "Fertig stellen".
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // Each tick takes the last modal form and its file box and returns while there is
            // none. Until the file box is visible, PNG is chosen and Next clicked. Once it is
            // visible, the path is typed, the open-browser box cleared, the timer stopped and
            // Finish clicked.
            timer.Tick += (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                var file = dialog?.Controls.Find("filecomboBox", true).FirstOrDefault();
                if (file == null)
                    return;
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                // The format list is found as the first combo box whose first item is an image
                // format.
                var formats = all(dialog).OfType<System.Windows.Forms.ComboBox>().First(c => c.Items.Count > 0 && c.Items[0] is BriveVik.Export.ImageFormats.BaseImageFormat);
                var button = (System.Windows.Forms.Button)dialog.Controls.Find(file.Visible ? "btnFinish" : "btnNext", true)[0];
                if (file.Visible)
                {
                    timer.Stop();
                    file.Text = png;
                    ((System.Windows.Forms.CheckBox)dialog.Controls.Find("chkOpenBrowser", true)[0]).Checked = false;
                }
                else
                    formats.SelectedItem = formats.Items.Cast<object>().First(f => f.GetType() == typeof(BriveVik.Export.ImageFormats.PNGImageFormat));
                button.PerformClick();
            };
            try
            {
                timer.Start();
                // GrafikExportProzess is looked up by name in the application's assembly, and its
                // static DoExport is invoked with the document. The timer's ticks drive the dialog
                // it shows.
                typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Export.Grafikexport.GrafikExportProzess").GetMethod("DoExport").Invoke(null, new object[] { doc });
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // RawFormat PNG shows that the chosen format reached the file.
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
                    Assert.True(image.Width > 100 && image.Height > 100);
                }
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne()
        {
            // A folder with a GeoJSON file and a MELRANIA map made from it; the GeoJSON map is first opened in the document.
            string maps = Path.Combine(Folder, "maps");
            // The folder is deleted and recreated, so only this test's two maps are listed.
            if (Directory.Exists(maps))
                Directory.Delete(maps, true);
            Directory.CreateDirectory(maps);
            string json = Path.Combine(maps, "Quadrate.json");
            // Here KEY is a number, 1, not a string.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // The listed maps' paths are URL-encoded (BrowseResultPath, HttpUtility); Mono's System.Web then puts its own
            // configuration system in place of the client one, which reads nothing in the test runner's AppDomain, so
            // every later test would read an empty configuration. It is put back afterwards (System.Web does this once).
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // The current value is saved before anything can load System.Web, and restored last in
            // finally.
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                Assert.True(new EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                var areas = (BriveVik.Maps.Providers.ILogicalLayer)sheet.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer).LogicalLayer;
                // A MELRANIA creator, made with an empty service container, writes
                // Quadrate.melrania beside the JSON file from the map's area layer: the layer is
                // added, adding is closed, and the file is created.
                using (var creator = (BriveVik.Maps.Providers.Creation.BaseFileBasedPhysicalMapCreator)BriveVik.Maps.Providers.MELRANIA.Physical.MelraniaFileFormat.Instance.CreateMapCreator(new BriveVik.Maps.Providers.MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
                {
                    creator.Filename = Path.Combine(maps, "Quadrate.melrania");
                    creator.AddLayer(areas);
                    creator.AddLayersComplete();
                    creator.Create(new BriveVik.Maps.Providers.Creation.PhysicalMapCreationArgs());
                }

                // Einfügen > Karte: the folder chosen in the dialog, a MELRANIA layer picked once both maps are listed, OK; the map's own steps (key columns, further layers) are finished with their buttons.
                string[] listed = null;
                string jsonGroup = null;
                int ticks = 0;
                // Any modal dialog without a LayerAuswahl has its Finish clicked. On the first
                // tick with the chooser the folder is set. Later ticks wait, up to 60 ticks (about
                // 30 s), until a MELRANIA node and Quadrate.json are both listed. They then record
                // the node texts and the JSON file's group, select the MELRANIA node and close
                // with OK. Once listed is set, further chooser ticks do nothing.
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                    var choice = dialog?.Controls.OfType<LayerAuswahl>().FirstOrDefault();
                    if (dialog != null && choice == null)
                        dialog.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
                    if (choice == null || listed != null)
                        return;
                    if (ticks++ == 0)
                    {
                        choice.CurrentFolder = maps;
                        return;
                    }
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    var nodes = all(choice.SelectorCtrl.Nodes).ToList();
                    var melrania = nodes.FirstOrDefault(n => choice.SelectorCtrl.GetBrowseResult(n)?.provider == "MELRANIA");
                    if ((melrania == null || !nodes.Any(n => n.Text == "Quadrate.json")) && ticks < 60)
                        return;
                    listed = nodes.Select(n => n.Text).ToArray();
                    // The parent node's text is the name of the format group the JSON file is
                    // listed under.
                    jsonGroup = nodes.FirstOrDefault(n => n.Text == "Quadrate.json")?.Parent?.Text;
                    choice.SelectorCtrl.SelectedNode = melrania;
                    dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                timer.Start();
                var form = (System.Windows.Forms.Form)doc.Form;
                // The form's non-public cmdInsertMap command, read through reflection, is run as
                // Einfügen > Karte runs it.
                var command = (Command)form.GetType().GetField("cmdInsertMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(command, form).AssertCompleted();

                // The GeoJSON map is listed by its file name in its format's group, as the MELRANIA map in its own.
                Assert.Equal("GeoJSON", jsonGroup);
                // The MELRANIA map is listed under an upper-case name starting with QUADRATE.
                Assert.Contains(listed, t => t.StartsWith("QUADRATE"));
                var inserted = sheet.Childs.OfType<GeographicArea>().Last();
                // The first GeoJSON map plus the inserted MELRANIA one make two map areas.
                Assert.Equal(2, sheet.Childs.OfType<GeographicArea>().Count());
                Assert.NotEmpty(inserted.Childs.OfType<GeographicLayer>());
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        [Fact]
        public void AnElementInsertedByDraggingAFrameOnTheSheetLandsInTheFrame()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Objekte > Rechteck puts the page into its insert mode (as InsertObjectCommand does); a frame is
                // dragged on the sheet from (200, 400) to (400, 500).
                var view = doc.Form.ActivePage;
                view.SwitchToInsertObject(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc });
                foreach (var (name, x, y) in new[] { ("OnMouseDown", 200, 400), ("OnMouseMove", 300, 450), ("OnMouseMove", 400, 500), ("OnMouseUp", 400, 500) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });

                var rect = view.MapContainer.Zeichenflaeche.Childs.OfType<WindowlessComponent>().Single().RootLocation.Bounds;
                Assert.Equal(200f, rect.X, 1);
                Assert.Equal(400f, rect.Y, 1);
                Assert.Equal(200f, rect.Width, 1);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AScaleBarInsertedByDraggingAFrameIsLaidOutFromTheFramesCorner()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) => (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.AcceptButton as System.Windows.Forms.Button)?.PerformClick();
            try
            {
                // Einfügen > Objekte > Maßstab, a frame dragged from (200, 400) to (500, 460), the map chosen in the dialog (OK);
                // then the sheet is laid out, as its next paint does.
                var view = doc.Form.ActivePage;
                view.SwitchToInsertObject(new BriveVik.Easymap.App.Factories.WindowlessComponents.ScaleFactory { Document = doc });
                timer.Start();
                foreach (var (name, x, y) in new[] { ("OnMouseDown", 200, 400), ("OnMouseMove", 350, 430), ("OnMouseMove", 500, 460), ("OnMouseUp", 500, 460) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });
                timer.Stop();
                view.MapContainer.DoPerformLayout();

                // Grown to its bar and labels from the frame's corner, the labels below the bar.
                var scale = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale>().Single();
                var bar = scale.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBar>().Single();
                var labels = scale.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBarSegmentLabels>().Single();
                Assert.Equal(200f, scale.RootLocation.Bounds.X, 1);
                Assert.Equal(400f, scale.RootLocation.Bounds.Y, 1);
                Assert.True(labels.RootLocation.Bounds.Top >= bar.RootLocation.Bounds.Bottom - 0.5f, "labels at " + labels.RootLocation.Bounds + ", bar at " + bar.RootLocation.Bounds);
                // Its labels in the settings' legend font, whatever the frame's width (they were 10 units of a frame 100 units
                // wide), and the bar's left end, its "0", more than a letter inside the labels (it was on their left edge, cut off).
                Assert.Equal(BriveVik.Easymap.GlobalSettings.Current.DefaultLegendFont.Size, LayoutMetricHelper.GetCoordsFontInPoints(scale.Font, scale).Size, 1);
                float letter = scale.Font.Size * scale.RootLocation.Bounds.Width / scale.Viewport.Bounds.Width;
                Assert.True(bar.RootLocation.Bounds.Left - labels.RootLocation.Bounds.Left > letter, "labels at " + labels.RootLocation.Bounds + ", bar at " + bar.RootLocation.Bounds);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void InsertMapListsAGeoJsonFileAndKeysItsAreasByTheirKeyColumn()
        {
            string dir = Path.Combine(Folder, "geojson");
            Directory.CreateDirectory(dir);
            // A format string whose doubled braces are literal JSON braces. {0} is the key, and
            // {1} and {2} are the west and east longitudes.
            string feature = "{{\"type\":\"Feature\",\"properties\":{{\"KEY\":\"{0}\"}},\"geometry\":{{\"type\":\"Polygon\",\"coordinates\":[[[{1},48],[{2},48],[{2},49],[{1},49],[{1},48]]]}}}}";
            // Keys A, B and C at i = 0, 1, 2 give squares at lon 8–9, 9–10 and 10–11.
            File.WriteAllText(Path.Combine(dir, "Quadrate.geojson"), "{\"type\":\"FeatureCollection\",\"features\":[" + string.Join(",", new[] { "A", "B", "C" }.Select((key, i) => string.Format(feature, key, 8 + i, 9 + i))) + "]}");
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // Put back after System.Web replaced it (see InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne).
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // Einfügen > Karte: the folder chosen in the dialog, the .geojson file picked once it is listed, OK; then the
                // map's own steps (key columns, further layers) are finished with their buttons.
                int ticks = 0;
                // Modal dialogs without a chooser get Finish clicked. On the first chooser tick
                // the folder is set. Later ticks wait up to 60 ticks for Quadrate.geojson, then
                // select that node and close with OK.
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                    var choice = dialog?.Controls.OfType<LayerAuswahl>().FirstOrDefault();
                    if (dialog != null && choice == null)
                        dialog.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
                    if (choice == null)
                        return;
                    if (ticks++ == 0)
                    {
                        choice.CurrentFolder = dir;
                        return;
                    }
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    var json = all(choice.SelectorCtrl.Nodes).FirstOrDefault(n => n.Text == "Quadrate.geojson");
                    if (json == null && ticks < 60)
                        return;
                    choice.SelectorCtrl.SelectedNode = json;
                    dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                timer.Start();
                var form = (System.Windows.Forms.Form)doc.Form;
                var command = (Command)form.GetType().GetField("cmdInsertMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(command, form).AssertCompleted();

                // The program's own map (its control UI and layer commands) with its areas keyed by the KEY column.
                var area = sheet.Childs.OfType<GeographicArea>().Single();
                // EMGeographicArea is the program's own map type, not just the base
                // GeographicArea.
                Assert.IsType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicArea>(area);
                var layer = area.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                // ContainsVChild("B") checks that an area child is keyed by the KEY value B.
                Assert.True(layer.ContainsVChild("B"));
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        [Fact]
        public void AGeoJsonMapDraggedFromTheKartengrundlagenPanelIsTheProgramsOwnMap()
        {
            string dir = Path.Combine(Folder, "panel");
            Directory.CreateDirectory(dir);
            string feature = "{{\"type\":\"Feature\",\"properties\":{{\"KEY\":\"{0}\"}},\"geometry\":{{\"type\":\"Polygon\",\"coordinates\":[[[{1},48],[{2},48],[{2},49],[{1},49],[{1},48]]]}}}}";
            // Keys A and B give squares at lon 8–9 and 9–10.
            File.WriteAllText(Path.Combine(dir, "Quadrate.geojson"), "{\"type\":\"FeatureCollection\",\"features\":[" + string.Join(",", new[] { "A", "B" }.Select((key, i) => string.Format(feature, key, 8 + i, 9 + i))) + "]}");
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            // The map's own steps after the drop (key columns, further layers) are finished with their buttons.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // Every 500 ms, clicks Finish on the last modal form if it has that button.
            timer.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
            // Put back after System.Web replaced it (see InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne).
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // The document's Kartengrundlagen panel, shown: it lists the folder's maps.
                LayerAuswahl panel = doc.NodeManager.FindByType<LayerAuswahl>().Single();
                panel.Initialize();
                panel.CurrentFolder = dir;
                System.Windows.Forms.TreeNode node = null;
                // Up to 300 rounds of 100 ms (30 s) of message pumping, until Quadrate.geojson
                // shows as a node one level under a top-level group.
                for (int i = 0; i < 300 && node == null; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                    node = panel.SelectorCtrl.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).FirstOrDefault(n => n.Text == "Quadrate.geojson");
                }
                Assert.NotNull(node);

                // The drag: the node's factory, readied before the drag starts, and read out of the drag's data object on the sheet.
                var factory = panel.GetFactoryForNode(node);
                // RaiseBeforeDragDrop, invoked through reflection, readies the factory as the
                // panel does when a drag starts.
                typeof(LayerAuswahl).GetMethod("RaiseBeforeDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { factory });
                // The data object keys the factory by the name of the ElementFactory type, as the
                // drag carries it.
                var data = new System.Windows.Forms.DataObject(typeof(BriveVik.WindowlessComponents.Special.Special.ElementFactory).ToString(), factory);
                // With the Link effect, the helper must accept the sheet as a drop target for this
                // data.
                Assert.True(EasymapDragDropHelper.CanInsertInto(doc, sheet, data, System.Windows.Forms.DragDropEffects.Link));
                // The drop helper must read exactly one factory back out of the data object.
                var dropped = EasymapDragDropHelper.GetFactoryFromDataObject(doc, data, System.Windows.Forms.DragDropEffects.Link).Single();
                timer.Start();
                // The timer starts just before the drop, since the map's steps after it show
                // dialogs. The map is dropped at 5, 5.
                Assert.True(dropped.CreateAndInsert(sheet, new BriveVik.Drawing.PointF(5, 5)));

                // The program's own map (its control UI and layer commands) with its areas keyed by the KEY column.
                var area = sheet.Childs.OfType<GeographicArea>().Single();
                Assert.IsType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicArea>(area);
                var layer = area.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                Assert.True(layer.ContainsVChild("B"));
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        [Fact]
        public void InsertMapListsAFolderGeoTiffAndPutsItOnThePageInANewMapArea()
        {
            string rasters = Path.Combine(Folder, "rasters");
            Directory.CreateDirectory(rasters);
            string tif = RedGeoTiff(Path.Combine(rasters, "Rot.tif"));
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            // Put back after System.Web replaced it (see the test above).
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // Einfügen > Karte: the folder chosen in the dialog, the GeoTIFF picked once it is listed, OK; the further-layers step is finished with its button.
                int ticks = 0;
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                    var choice = dialog?.Controls.OfType<LayerAuswahl>().FirstOrDefault();
                    if (dialog != null && choice == null)
                        dialog.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
                    // ticks is set to −1 once the raster is picked, so later ticks skip the
                    // chooser.
                    if (choice == null || ticks < 0)
                        return;
                    if (ticks++ == 0)
                    {
                        choice.CurrentFolder = rasters;
                        return;
                    }
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    // The GeoTIFF node is found by its browse result's provider, not by its text.
                    var geoTiff = all(choice.SelectorCtrl.Nodes).FirstOrDefault(n => choice.SelectorCtrl.GetBrowseResult(n)?.provider == "GEOTIFF");
                    if (geoTiff == null && ticks < 60)
                        return;
                    ticks = -1;
                    choice.SelectorCtrl.SelectedNode = geoTiff;
                    dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                timer.Start();
                var form = (System.Windows.Forms.Form)doc.Form;
                var command = (Command)form.GetType().GetField("cmdInsertMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(command, form).AssertCompleted();

                // The raster must sit in the one new map area on the sheet, as its GeoTiff child.
                var image = sheet.Childs.OfType<GeographicArea>().Single().Childs.OfType<BriveVik.WindowlessComponents.Special.GeoTiff.GeoTiff>().Single();
                // The image's Filename must equal the path that was written.
                Assert.Equal(tif, image.Filename);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        [Fact]
        public void AnInsertedRectanglesBorderIsOnePointWide()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Rechteck: the settings' pen of 1 pt is 2.54/72 cm on the page.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                WindowlessComponent rect = sheet.Childs.OfType<WindowlessComponent>().Last();
                // Border width divided by coordinates per cm gives centimetres. 1 pt is 1/72 inch,
                // which is 2.54 / 72 ≈ 0.0353 cm, compared to four decimals.
                Assert.Equal(2.54f / 72, rect.Border.Width / sheet.GetCoordsPerCm(), 4);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AMovedRectangleIsListedForUndoUnderItsMove()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Rechteck, then the rectangle moved as a drag on the sheet moves it.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                WindowlessComponent rect = sheet.Childs.OfType<WindowlessComponent>().Last();
                // Moving by 1, 1 through Location records an undo step, as a drag does.
                rect.Location = rect.Location.Translate(1, 1);
                // Peek gives the newest step, named after the rectangle's string form followed by
                // verschieben.
                Assert.Equal(rect + " verschieben", doc.UndoManager.UndoContainers.Peek().Name);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedRectangleIsOneUndoStep()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Rechteck: added, placed and given the program's border and fill in one step "... einfügen".
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                WindowlessComponent rect = sheet.Childs.OfType<WindowlessComponent>().Last();
                // Exactly one step, named by GetInsertUndoText for the rectangle.
                Assert.Equal(new[] { BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI.GetInsertUndoText(rect) }, doc.UndoManager.UndoContainers.Select(c => c.Name));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ARectanglesHoeheTypedIntoItsRowIsOneStepThatRueckgaengigTakesBack()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Rechteck, shown in Eigenschaften; Höhe 3 typed into its row.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                WindowlessComponent rect = sheet.Childs.OfType<WindowlessComponent>().Last();
                var location = rect.Location;
                // The history is cleared, so only the steps from the typed value are counted.
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = new object[] { rect };
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    // The Höhe item is found across every property grid in the view, and Single
                    // requires exactly one.
                    var row = all(view).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase>()
                        .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Höhe");
                    Assert.True(row.SetFormattedValue("3"));
                    // One step; Rückgängig gives back the height and the position.
                    Assert.Single(doc.UndoManager.UndoContainers);
                    doc.UndoManager.Undo();
                    // The whole Location is compared, so height and position must both be
                    // restored.
                    Assert.Equal(location, rect.Location);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void HoeheTypedIntoTheCommonRowOfTwoRectanglesIsOneStep()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Two rectangles selected together; Höhe 3 typed into their common row in Eigenschaften.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                var factory = new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc };
                // Two inserts by one factory. The && skips the second if the first fails.
                Assert.True(factory.CreateAndInsert(sheet) && factory.CreateAndInsert(sheet));
                // The sheet's last two children, newest first.
                var rects = sheet.Childs.OfType<WindowlessComponent>().Reverse().Take(2).ToArray();
                var locations = rects.Select(r => r.Location).ToArray();
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = rects;
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    var row = all(view).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase>()
                        .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Höhe");
                    Assert.True(row.SetFormattedValue("3"));
                    // One step; Rückgängig gives back both rectangles.
                    Assert.Single(doc.UndoManager.UndoContainers);
                    doc.UndoManager.Undo();
                    // Both locations must be back, compared in the same order.
                    Assert.Equal(locations, rects.Select(r => r.Location).ToArray());
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnImagesEigenschaftenShowItsRowsAndHoeheTypedIntoItsRowIsOneStep()
        {
            string png = Path.Combine(Path.GetTempPath(), "easymap-test-image-pages.png");
            // A blank 60 × 40 PNG to load into the image.
            using (var bitmap = new System.Drawing.Bitmap(60, 40))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Objekte > Bild with the PNG chosen, shown in Eigenschaften; Höhe 3 typed into its row.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // BrowseForImage false skips the file dialog. The image file is set afterwards.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.ImageFactory { Document = doc, BrowseForImage = false }.CreateAndInsert(sheet));
                var image = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.ImageElement>().Single();
                image.ImageSource = png;
                var location = image.Location;
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = new object[] { image };
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    // At least one tab page must show in the view for the image.
                    Assert.NotEmpty(all(view).OfType<System.Windows.Forms.TabPage>());
                    var row = all(view).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase>()
                        .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Höhe");
                    Assert.True(row.SetFormattedValue("3"));
                    // One step; Rückgängig gives back the height and the position.
                    Assert.Single(doc.UndoManager.UndoContainers);
                    doc.UndoManager.Undo();
                    Assert.Equal(location, image.Location);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(png);
            }
        }

        [Fact]
        public void AnImagesOwnCaptionEndingInTheDefaultCaptionIsKeptWhenItsImageIsChosen()
        {
            string png = Path.Combine(Path.GetTempPath(), "easymap-test-image-caption.png");
            using (var bitmap = new System.Drawing.Bitmap(60, 40))
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Einfügen > Objekte > Bild, its Bezeichnung typed as "Unsere Grafik", then the PNG chosen: the Bezeichnung stays.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.ImageFactory { Document = doc, BrowseForImage = false }.CreateAndInsert(sheet));
                var image = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.ImageElement>().Single();
                // The typed caption ends in the default caption. Choosing the image must not take
                // it for a default and replace it.
                string caption = "Unsere " + BriveVik.WindowlessComponents.Special.Predefined.Decoration.ImageElement.DefaultCaption;
                image.Caption = caption;
                image.ImageSource = png;
                Assert.Equal(caption, image.Caption);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(png);
            }
        }

        [Fact]
        public void AbstandVonObenTypedIntoTheCommonRowOfARectangleAndATextIsOneStep()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // A rectangle and a text selected together; Abstand von oben 10 typed into their common row in Eigenschaften.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                // A rectangle and a text, newest first. The one common row must write both in one
                // step.
                var elements = sheet.Childs.OfType<WindowlessComponent>().Reverse().Take(2).ToArray();
                var locations = elements.Select(r => r.Location).ToArray();
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = elements;
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    var row = all(view).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase>()
                        .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Abstand von oben");
                    // 10 is accepted and written to both elements' positions.
                    Assert.True(row.SetFormattedValue("10"));
                    // One step; Rückgängig gives back both.
                    Assert.Single(doc.UndoManager.UndoContainers);
                    doc.UndoManager.Undo();
                    // Both locations must be back after one Undo.
                    Assert.Equal(locations, elements.Select(r => r.Location).ToArray());
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void FuellungSetOnTheCommonPageOfARectangleAndATextIsOneStepForBoth()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // A rectangle and a text selected together; Füllung #0000FF typed into their common row in Eigenschaften.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                var elements = sheet.Childs.OfType<WindowlessComponent>().Reverse().Take(2).ToArray();
                // The fills before the change, to compare after Undo.
                var fills = elements.Select(e => e.Fill).ToArray();
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = elements;
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    var row = all(view).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridBase>()
                        .SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Füllung");
                    // Hex #0000FF is blue. Both elements' fills must become a SolidBrush of 0, 0,
                    // 255.
                    Assert.True(row.SetFormattedValue("#0000FF"));
                    // Both are filled blue in one step; Rückgängig gives back both fills.
                    Assert.All(elements, e => Assert.Equal(BriveVik.Drawing.Color.FromArgb(0, 0, 255).ToArgb(), ((BriveVik.Drawing.SolidBrush)e.Fill).Color.ToArgb()));
                    Assert.Single(doc.UndoManager.UndoContainers);
                    doc.UndoManager.Undo();
                    // The fills after Undo are compared with those read before the change.
                    Assert.Equal(fills, elements.Select(e => e.Fill).ToArray());
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ARefusedFuellungOnTheCommonPageOfARectangleAndATextWritesNothingWhenTheRowIsLeftWithOrWithoutEscape()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // A rectangle and a text selected together; "keineFarbe" + Return in their common Füllung row (refused), Escape, the row left;
                // then "keineFarbe" + Return and the row left without Escape.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory { Document = doc }.CreateAndInsert(sheet));
                var elements = sheet.Childs.OfType<WindowlessComponent>().Reverse().Take(2).ToArray();
                var fills = elements.Select(e => e.Fill).ToArray();
                doc.UndoManager.Clear();
                using (var form = new System.Windows.Forms.Form { Width = 340, Height = 600 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = System.Windows.Forms.DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = elements;
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    // The row is found by its label's text, and the TextBox beside it is the
                    // input.
                    var label = all(view).OfType<System.Windows.Forms.Label>().Single(l => l.Text == "Füllung");
                    var box = label.Parent.Controls.OfType<System.Windows.Forms.TextBox>().Single();
                    // keys types keineFarbe into the box and sends each key to its protected
                    // OnKeyDown.
                    Action<System.Windows.Forms.Keys[]> keys = ks =>
                    {
                        box.Text = "keineFarbe";
                        foreach (var key in ks)
                            typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new System.Windows.Forms.KeyEventArgs(key) });
                    };
                    // leave calls OnLeave, as focus leaving the row would.
                    Action leave = () => typeof(System.Windows.Forms.Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                    keys(new[] { System.Windows.Forms.Keys.Enter, System.Windows.Forms.Keys.Escape });
                    // After Enter and then Escape, the label is back to ControlText, so the
                    // refusal was dropped.
                    Assert.Equal(System.Drawing.SystemColors.ControlText, label.ForeColor);
                    leave();
                    keys(new[] { System.Windows.Forms.Keys.Enter });
                    // Enter alone leaves the label red, marking the refused input.
                    Assert.Equal(System.Drawing.Color.Red, label.ForeColor);
                    leave();
                    // No step, both fills as they were.
                    Assert.Empty(doc.UndoManager.UndoContainers);
                    Assert.Equal(fills, elements.Select(e => e.Fill).ToArray());
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnInsertedAreaLegendIsOneUndoStepAndComesBackAsItWas()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            try
            {
                // Einfügen > Legenden > Gebietslegende, a click on the sheet, Fertig stellen in the layer dialog; then the page laid out.
                timer.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal)?.Controls.Find("btnFinish", true).OfType<System.Windows.Forms.Button>().FirstOrDefault()?.PerformClick();
                timer.Start();
                doc.UndoManager.Clear();
                // The legend is inserted at 5, 5, as a click on the sheet places it. The timer
                // finishes the layer dialog.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements.AreaLegendFactory { Document = doc }.CreateAndInsert(sheet, new BriveVik.Drawing.PointF(5, 5)));
                var host = doc.ActivePage.MapContainer;
                host.DoPerformLayout();
                LegendComponent legend = sheet.FindByType<LegendComponent>(false).Single();
                // The size after layout, to compare with the size after Redo.
                var size = legend.Location.Bounds.Size;
                Assert.Equal(new[] { BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI.GetInsertUndoText(legend) }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                // Rückgängig removes it whole, Wiederholen brings it back with its rows and size, and nothing more is recorded.
                doc.UndoManager.Undo();
                // The same legend object is checked throughout. Undo sets its Deleted flag and
                // Redo clears it.
                Assert.True(legend.Deleted);
                doc.UndoManager.Redo();
                host.DoPerformLayout();
                Assert.False(legend.Deleted);
                Assert.Equal(size, legend.Location.Bounds.Size);
                // Still one step: Redo and the layout recorded nothing new.
                Assert.Single(doc.UndoManager.UndoContainers);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AMapObjectMarkedOnTheMapIsNoUndoStep()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // Markieren > Mit Rechteck around square A: its map object is made as the map is hit.
                var layer = sheet.Childs.OfType<GeographicArea>().Single().FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                var view = doc.ActivePage;
                view.MapContainer.SelectionTarget = layer;
                view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectRectMode>().Single().ExecuteAsync().AssertCompleted();
                // The history is cleared after the mode starts, so only the marking itself could
                // add a step.
                doc.UndoManager.Clear();
                Func<double, double, BriveVik.Drawing.PointF> pixel = (lon, lat) => layer.OuterCompositeTransform.TransformPoint(new BriveVik.Drawing.PointF(
                    (float)(lon * 20037508.34 / 180), (float)(Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) * 6378137)));
                BriveVik.Drawing.PointF from = pixel(7.9, 49.1), to = pixel(8.9, 47.9);
                foreach (var (name, p) in new[] { ("OnMouseDown", from), ("OnMouseMove", pixel(8.4, 48.5)), ("OnMouseMove", to), ("OnMouseUp", to) })
                    typeof(System.Windows.Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0) });
                // Exactly one selection, which is a map object wrapper.
                Assert.IsAssignableFrom<MapObjectWrapper>(view.MapContainer.SelectedObjects.Cast<object>().Single());
                Assert.Empty(doc.UndoManager.UndoContainers);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APastedTabbedTextIsMeasuredWithTheTabStopsItIsDrawnWith()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // Rows of a table window pasted on the page: a text element with the text.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // Unicode text with tab-separated columns, as rows copied from a table window.
                var data = new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.UnicodeText, "Köln\t1000\t12");
                // The drop helper picks a factory for the data. Single requires exactly one, and
                // it inserts a text element.
                Assert.True(EasymapDragDropHelper.GetFactoryFromDataObject(doc, data, System.Windows.Forms.DragDropEffects.Copy).Single().CreateAndInsert(sheet));
                var text = sheet.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>(false).Single();
                // Drawn with a tab stop every RelativeTabWidth font sizes, so the last column starts past two of them.
                Assert.True(text.CalcWidth(text.Font, text.Text).Width > 2 * text.RelativeTabWidth * text.Font.Size);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheEditMenusInseldarstellungItemsNameTheMap()
        {
            EMDocument doc = DocumentWithMap(out Paper sheet);
            try
            {
                // The map's area layer as the view's Markierungsebene, then Bearbeiten > Inseldarstellung opened.
                var area = sheet.Childs.OfType<GeographicArea>().Single();
                // The map's area layer becomes the view's selection target, which the
                // Inseldarstellung items name.
                doc.ActivePage.MapContainer.SelectionTarget = area.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                var edit = (System.Windows.Forms.ToolStripMenuItem)doc.MainForm.MenuStrip.Items["mnuEdit"];
                // Showing and then hiding the drop-down builds its items for the current selection
                // target.
                edit.ShowDropDown();
                edit.HideDropDown();
                var insel = edit.DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == "Inseldarstellung");
                // The item's text is the map's caption followed by the fixed Rasterung text.
                Assert.Contains(insel.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>(), i => i.Text == area.Caption + " Markierte(s) Gebiet(e) als Rasterung...");
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AStraightHorizontalMeasuredLineTurnedIntoAnImageGetsAFrameWithAHeight()
        {
            EMDocument doc = NewDocument(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), true);
            try
            {
                // A distance measured along one pixel row, kept on the sheet as an image (the measure mode's "als Bild").
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The path comes from the sheet control's own drawing factory and is disposed
                // after the check.
                using (var path = ((BriveVik.Drawing.IHasDrawingFactory)sheet.Control).DrawingFactory.CreateGraphicsPath(BriveVik.Drawing.Drawing2D.FillMode.Alternate))
                {
                    path.AddLine(new BriveVik.Drawing.PointF(100, 200), new BriveVik.Drawing.PointF(300, 200));
                    var image = BriveVik.WindowlessComponents.Special.Mouse.MeasureDistanceMode.AddAuxiliariesPathAsImage(path, sheet, null);
                    var frame = image.Location.Bounds;
                    // The frame must be wider than it is high, yet still have a height above zero.
                    Assert.True(frame.Width > 0 && frame.Height > 0 && frame.Height < frame.Width, frame.ToString());
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
