/*
 * Tests the styling of maps in the MELRANIA format. Each test first turns a two-area GeoJSON
 * collection into a MELRANIA file through BuildMap. Some tests then work on the reopened logical
 * layers directly, drawing them with Draw or picking on them. The others insert the file into a
 * new document, edit a layer there and check the undo stack, the modified flag, the legend or a
 * save and reload. Tests that edit through a SettingsGrid in the property view point Deferrer's
 * private static nThreadID field at the test thread and write the former value back in finally,
 * and every test that opens a document closes it in finally.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.BrinoVik;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    /// <summary>
    /// Each test passes its own name to BuildMap, and a test that loads the file into a document
    /// must rebuild the same path under the temporary folder, easymap-test- plus that name, in its
    /// connection string.
    /// </summary>
    public class MelraniaStylingTests
    {
        /// <summary>Two areas, KEY 1 west of 9° and KEY 2 east of it, built into a MELRANIA map (with their label layer's texts if
        /// asked) and opened again.</summary>
        private static MelraniaLogicalLayer[] BuildMap(string name, bool labels = false)
        {
            // The folder is deleted with its contents and made again, so files left by an earlier
            // run under the same name cannot be read back; tests with different names never touch
            // each other's folders.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-" + name);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "areas.geojson");
            // Feature KEY 1 spans 8..9° E and KEY 2 spans 9..10° E, both 48..50° N, so they share
            // the edge along 9° E that the border drawing and the pick tests look at.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            source.Open("Provider=GEOJSON;DSN=" + json);
            // Single throws unless the GeoJSON map has exactly one physical layer; its logical
            // layers are put into an array once, so the area layer and the label layer come from
            // the same enumeration.
            ILogicalLayer[] layers = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).ToArray();
            // The first logical layer is taken as the area layer, and its key column is set to KEY
            // so the areas carry the keys 1 and 2 that the tests look up.
            ILogicalLayer areas = layers.First();
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            string map = Path.Combine(folder, "areas.melrania");
            // The creator is cast to the file-based base class to set the target file name, and
            // the using block disposes it after Create has run.
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = map;
                creator.AddLayer(areas);
                // Only callers passing labels true get the area text layer in the file; it needs
                // the same key column, and Single throws if the GeoJSON gives no such layer or
                // several.
                if (labels)
                {
                    ((IHasSelectableKeyColumn)layers.OfType<ILogicalAreatextLayer>().Single()).KeyColumnName = "KEY";
                    creator.AddLayer(layers.OfType<ILogicalAreatextLayer>().Single());
                }
                // The order is kept: every AddLayer call first, then AddLayersComplete, then
                // Create.
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }
            // The written file is opened again with the MELRANIA provider, so callers get layers
            // read back from disk and not the GeoJSON source layers.
            IPhysicalMap loaded = MelraniaFileFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            loaded.Open("Provider=MELRANIA;DSN=" + map);
            // Logical layers of every physical layer are flattened into one array; Cast throws
            // InvalidCastException if any of them is not a MelraniaLogicalLayer.
            return loaded.PhysicalLayers.SelectMany(p => p.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)).Cast<MelraniaLogicalLayer>().ToArray();
        }

        /// <summary>Draws the layer at the scale into a 200x200 picture of 8..10° E, 48..50° N.</summary>
        private static IBitmap Draw(ILogicalLayer layer, double scale)
        {
            // A new bitmap is made on every call and handed to the caller, who reads its pixels.
            IBitmap bitmap = WinformsFactory.Default.CreateBitmap(200, 200);
            using (IGraphics g = WinformsFactory.Default.CreateGraphics(bitmap))
            {
                // Cleared to white first, so any pixel the layer leaves alone compares equal to
                // Color.White in the asserts.
                g.Clear(Color.White);
                // Maps x to 100x - 800 and y to 5000 - 100y: 8° E falls on column 0 and 10° E on
                // column 200, 50° N on row 0 and 48° N on row 200. Example: the point (8.5, 49)
                // lands on pixel (50, 100), and column 100 is 9° E.
                g.Transform = new Matrix(100f, 0f, 0f, -100f, -800f, 5000f);
                // The scale is passed to the styling context as a function returning the caller's
                // value, so scale-dependent styles are judged against the scale the test chose.
                layer.Draw(new DrawArgs(g, new DefaultStylingContext(() => scale, () => 1)));
            }
            return bitmap;
        }

        [Fact]
        public void AreaIsFilledWithItsOwnBrushOrTheTemplateColourOrWhatThePaintHandlerGives()
        {
            // Built without labels; Single requires exactly one area layer in the reopened map.
            var areas = BuildMap("melrania-areas").OfType<MelraniaAreaLayer>().Single();
            // Finds the index whose key is "1" by trying every index from 0 to Count - 1; Single
            // fails if no index or several carry that key.
            uint west = Enumerable.Range(0, (int)areas.Count).Select(i => (uint)i).Single(i => (string)areas.IndexToKey(i) == "1");
            areas.SetAreaBrush(west, new SolidBrush(Color.FromArgb(255, 0, 0)));

            // Pixel (50, 100) is 8.5° E, 49° N inside KEY 1, and pixel (150, 100) is 9.5° E inside
            // KEY 2, which has no brush of its own and must show the template's DefaultAreaColor.
            IBitmap plain = Draw(areas, 100000);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), plain.GetPixel(50, 100).ToArgb());
            Assert.Equal(areas.Template.DefaultAreaColor.ToArgb(), plain.GetPixel(150, 100).ToArgb());

            // A thematic map paints through the layer's handler, by element key; an area it gives no brush stays empty.
            areas.AreaPaint = (sender, e) =>
            {
                // Keys are compared after TrimStart('0'), so a key stored with leading zeros such
                // as "02" still matches 2; KEY 1 gets a null brush.
                e.Brush = e.AreaKey.TrimStart('0') == "2" ? new SolidBrush(Color.FromArgb(0, 128, 0)) : null;
                return true;
            };
            // Drawn again with the handler in place: the red brush set on KEY 1 earlier must no
            // longer show, so pixel (50, 100) is expected to stay white.
            IBitmap thematic = Draw(areas, 100000);
            Assert.Equal(Color.White.ToArgb(), thematic.GetPixel(50, 100).ToArgb());
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), thematic.GetPixel(150, 100).ToArgb());
        }

        [Fact]
        public void AFillChangedOnTheAreaLayersFlaechenPageIsOneUndoStep()
        {
            // Only the file on disk is needed; the returned layers are dropped and the map is
            // loaded again through the document's layer factory.
            BuildMap("melrania-fill-undo");
            var doc = HierarchyTests.NewDocument();
            // The field is read through reflection as a private static member of Deferrer; its
            // former value is kept before the current managed thread id is written into it.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The connection string rebuilds the path BuildMap wrote for melrania-fill-undo,
                // and CreateAndInsert must report true.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-fill-undo", "areas.melrania") }.CreateAndInsert(sheet));
                // Single picks the one geographic layer on the sheet whose logical layer is a
                // MelraniaAreaLayer, so the view opened next shows the area settings.
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is MelraniaAreaLayer);
                // Wait blocks until the properties are opened; the node manager must then hold
                // exactly one PropertyView.
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                // Messages and deferred actions from opening the view are processed first, and
                // then the undo stack is cleared and Modified reset, so the asserts below count
                // only the fill change.
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                doc.Modified = false;
                // all is declared as null first so the lambda can call itself; it yields a control
                // followed by all its descendants, depth first, each parent before its children.
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                // Joins the ARGB value of every area brush; a brush that is not a SolidBrush gives
                // null and becomes an empty entry, so the string also changes when the kind of a
                // brush changes.
                Func<string> fill = () => string.Join(",", ((MelraniaAreaLayer)layer.LogicalLayer).AllAreaBrushes.Select(b => (b as SolidBrush)?.Color.ToArgb()));
                string before = fill();

                // Its Flächen page's fill red: one step "areas - Flächen bearbeiten", the document marked changed.
                all(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()
                    .Single(i => i.PropertyDescriptor.Name == "AllAreasBrush").SetFormattedValue("#FF0000");
                // Pending deferred actions are run after the edit, after Undo and after Redo,
                // before the brushes are read.
                BriveVik.Common.Deferrer.RunPendingActions();
                string red = fill();
                Assert.NotEqual(before, red);
                // Exactly one undo container must exist, named after the layer's caption with "
                // bearbeiten" appended.
                Assert.Equal(new[] { layer.Caption + " bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                Assert.True(doc.Modified);
                // Undo must give back the whole string taken before the edit, and Redo the red
                // one, so every brush is compared and not only the first.
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(before, fill());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(red, fill());
            }
            finally
            {
                // Runs even when an assert fails, so the former nThreadID value is written back
                // and the document closed in every case.
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ABorderColourChangedOnTheBorderLayersGrenzenPageIsOneUndoStep()
        {
            // Only the file is built; the layers are loaded again through the document, as in the
            // fill test.
            BuildMap("melrania-border-undo");
            var doc = HierarchyTests.NewDocument();
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-border-undo", "areas.melrania") }.CreateAndInsert(sheet));
                // Here the layer chosen is the one whose logical layer is a
                // MelraniaAreaBorderLayer, so the property view shows the border settings.
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is MelraniaAreaBorderLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                // The baseline is reset after the view has settled, so only the colour change can
                // add an undo container or set Modified.
                doc.UndoManager.Clear();
                doc.Modified = false;
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                // One ARGB value per Grenzdarstellung, joined in list order, so undo and redo must
                // restore which style carries which colour.
                Func<string> colours = () => string.Join(",", ((MelraniaAreaBorderLayer)layer.LogicalLayer).Grenzdarstellungen.Select(g => g.LineStyle.Color.ToArgb()));
                string before = colours();

                // Its Grenzen page's Linienfarbe red: one step "<Ebene> bearbeiten", the document marked changed.
                all(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()
                    .Single(i => i.PropertyDescriptor.Name == "LineColor").SetFormattedValue("#FF0000");
                // The colour was set through the first SettingsGrid found depth first in the view,
                // on the only item whose property is LineColor, from the string #FF0000.
                BriveVik.Common.Deferrer.RunPendingActions();
                string red = colours();
                Assert.NotEqual(before, red);
                // The colour change must form a single undo container named after the layer
                // caption, not one per changed style.
                Assert.Equal(new[] { layer.Caption + " bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                Assert.True(doc.Modified);
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(before, colours());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(red, colours());
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnArrowWidthChangedOnTheLabelLayersAlleEbenenPageIsOneUndoStep()
        {
            BuildMap("melrania-arrows-undo");
            var doc = HierarchyTests.NewDocument();
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-arrows-undo", "areas.melrania") }.CreateAndInsert(sheet));
                // Single needs exactly one geographic layer on the sheet with a
                // MelraniaAreatextLayer, whose settings the view then shows.
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is MelraniaAreatextLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                doc.Modified = false;
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                // Reads the pen width of StylePosArrows from the current logical layer on each
                // call, so values after undo and redo are read fresh.
                Func<float> width = () => ((MelraniaAreatextLayer)layer.LogicalLayer).StylePosArrows.Pen.Width;
                float before = width();

                // Its Alle Ebenen page's Originalpositionsanzeige Linienbreite 3: one step "<Ebene> bearbeiten", the document marked changed.
                all(view).OfType<BriveVik.Easymap.Controls.SurrogateHolderPropertyGrid>().Single().Controls.OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().Single().GridItems
                    .OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.Name == "Width").SetFormattedValue("3");
                // The width was set through the SettingsGrid inside the only
                // SurrogateHolderPropertyGrid from the string "3", and exactly 3f is expected
                // afterwards.
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(3f, width());
                Assert.Equal(new[] { layer.Caption + " bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                Assert.True(doc.Modified);
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                // Undo must bring back the exact width read before the edit, and Redo the value 3.
                Assert.Equal(before, width());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(3f, width());
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheFillBorderColourAndShadowOfAMelraniaMapComeBackWhenTheDocumentIsOpenedAgain()
        {
            // Unlike the tests that edit through the view, this one neither shows the form nor
            // touches nThreadID; it sets styles directly on the logical layers.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-reload");
            BuildMap("melrania-reload");
            var doc = HierarchyTests.NewDocument();
            BriveVik.Easymap.App.Doc.EMDocument loaded = null;
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(folder, "areas.melrania") }.CreateAndInsert(sheet));
                // Looks up the layers of a document's active page afresh on each call, so after
                // the reload it returns the new document's layers; the cast throws if any
                // geographic layer there is not a MelraniaLogicalLayer.
                Func<BriveVik.Easymap.App.Doc.EMDocument, MelraniaLogicalLayer[]> layers = d => BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(d.ActivePage.MapContainer.Zeichenflaeche).Select(l => (MelraniaLogicalLayer)l.LogicalLayer).ToArray();
                // The areas red, their shadow green and the borders red: each layer's own style.
                var areas = layers(doc).OfType<MelraniaAreaLayer>().Single();
                // Index 0 is whichever area comes first in the layer, and the same index is read
                // back after the reload.
                areas.SetAreaBrush(0, new SolidBrush(Color.FromArgb(255, 0, 0)));
                areas.Schattenfarbe = Color.FromArgb(0, 128, 0);
                var borders = layers(doc).OfType<MelraniaAreaBorderLayer>().Single();
                // Each border style is cloned, recoloured red and set back through SetDarstellung
                // instead of being changed in place.
                foreach (MGrenzdarstellung gd in borders.Grenzdarstellungen)
                {
                    var red = (MGrenzdarstellung)gd.Clone();
                    red.LineStyle.Color = Color.FromArgb(255, 0, 0);
                    borders.SetDarstellung(red);
                }

                // doc is passed by ref; the document is saved as reload.empx in the test's
                // temporary folder, and the document returned is the one read back.
                loaded = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "reload.empx"));
                areas = layers(loaded).OfType<MelraniaAreaLayer>().Single();
                // Every check reads from the reloaded document, so the test passes only if the
                // fill, the shadow colour and every border colour were written and read back.
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ((SolidBrush)areas.GetAreaBrush(0)).Color.ToArgb());
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), areas.Schattenfarbe.ToArgb());
                Assert.All(layers(loaded).OfType<MelraniaAreaBorderLayer>().Single().Grenzdarstellungen, gd => Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), gd.LineStyle.Color.ToArgb()));
            }
            finally
            {
                // Both documents are closed if set; doc is checked for null because SaveAndReload
                // receives it by ref.
                if (doc != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                if (loaded != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(loaded, false);
            }
        }

        [Fact]
        public void TheGrenzlegendeFollowsTheBorderStylesLegendVisibilityAndItsUndo()
        {
            BuildMap("melrania-legend");
            var doc = HierarchyTests.NewDocument();
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-legend", "areas.melrania") }.CreateAndInsert(sheet));
                // The map's "Neue Grenzlegende auf Blatt"; its rows as laid out on the page.
                var area = sheet.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(false).First(c => c.Commands.Cast<object>().Any(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt"));
                // The command is matched by its type name on the first windowless component of the
                // sheet that offers it, and AssertCompleted is called on the task ExecuteAsync
                // returns.
                area.Commands.Cast<BriveVik.Common.CommandSupport.Command>().First(m => m.GetType().Name == "CommandNeueGrenzlegendeBlatt").ExecuteAsync().AssertCompleted();
                // Single requires the new legend to be the only LegendComponent directly on the
                // sheet.
                var legend = sheet.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>(false).Single();
                // Returns the legend's rows as one comma-joined string, so two readings can be
                // compared whole.
                Func<string> rows = () =>
                {
                    // Layout is performed before every reading, so the rows match the current
                    // state of the border styles.
                    doc.ActivePage.MapContainer.DoPerformLayout();
                    // Display texts are sorted before joining, so two readings compare equal
                    // whatever order the rows are laid out in.
                    return string.Join(",", legend.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Select(t => t.GetDisplayText()).OrderBy(t => t));
                };
                string shown = rows();
                // The row text Außengrenze must be present before the change, or the later
                // DoesNotContain would prove nothing.
                Assert.Contains("Außengrenze", shown);
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is MelraniaAreaBorderLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                // Only the undo stack is cleared here; this test does not check the modified flag.
                doc.UndoManager.Clear();
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));

                // Its Grenzen page's "Sichtbar in der Legende" Unsichtbar: the entry leaves the legend, Rückgängig brings it back.
                all(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()
                    .Single(i => i.PropertyDescriptor.Name == "VisibleInLegends").SetFormattedValue("Unsichtbar");
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                string hidden = rows();
                // After the legend visibility is set to Unsichtbar, the row Außengrenze must be
                // gone from the laid-out legend.
                Assert.DoesNotContain("Außengrenze", hidden);
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                // After Undo the sorted rows must equal the first reading exactly, not merely
                // contain Außengrenze again.
                Assert.Equal(shown, rows());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(hidden, rows());
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ATextFromTheLabelLayerHasTheBoxOfItsTextAndAClickSelectsIt()
        {
            // Built with labels, so the file holds the area text layer whose texts are clicked.
            BuildMap("melrania-label-click", true);
            var doc = HierarchyTests.NewDocument();
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var map = doc.ActivePage.MapContainer;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-label-click", "areas.melrania") }.CreateAndInsert(map.Zeichenflaeche));
                // Finds the single geographic layer whose logical layer is an instance of the
                // given type, used for both the area layer and the text layer.
                Func<Type, BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer> layer = t => BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(map.Zeichenflaeche).Single(l => t.IsInstanceOfType(l.LogicalLayer));
                var texts = layer(typeof(MelraniaAreatextLayer));
                // Selection is directed at the text layer and locked there before the click.
                map.SelectionTarget = texts;
                map.LockSelectionTarget = true;

                // The texts have the label layer's style, its size in meters on the earth: the box of area KEY 1's text lies
                // inside the area (it was thousands of map units wide), and a click at the area's centre selects that text.
                RectangleF area = ((BriveVik.WindowlessComponents.WindowlessComponent)layer(typeof(MelraniaAreaLayer)).GetVChild(0)).RootLocation.Bounds;
                // The box of the first text must lie wholly inside the box of the first area, both
                // read as RootLocation.Bounds.
                Assert.True(area.Contains(((BriveVik.WindowlessComponents.WindowlessComponent)texts.GetVChild(0)).RootLocation.Bounds));
                // The centre of the area box, truncated to whole numbers because MouseEventArgs
                // takes ints.
                int x = (int)(area.X + area.Width / 2), y = (int)(area.Y + area.Height / 2);
                // OnMouseDown and OnMouseUp are protected on Control, so they are invoked through
                // reflection on the map, down before up, as one left click at the centre.
                foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(System.Windows.Forms.Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(map, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });
                // Exactly one object must be selected, an IVirtualChild whose key reads "1", the
                // text of area KEY 1.
                Assert.Equal("1", Assert.IsAssignableFrom<BriveVik.WindowlessComponents.Special.Predefined.IVirtualChild>(Assert.Single(map.SelectedObjects.Cast<object>())).Key.ToString());
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ABorderStyleDuplicatedOnTheGrenzenPageIsShownInTheLegendAsTheOriginalIs()
        {
            // Works on the reopened border layer alone, without a document.
            var borders = BuildMap("melrania-border-copy").OfType<MelraniaAreaBorderLayer>().Single();
            // Grenzen > Duplizieren on a border style shown in the legend: the copy is shown there too, and the original
            // keeps its colour when the copy's is changed.
            var style = (BriveVik.Maps.Layout.Styles.ILinearStyle)borders.GetStyles(BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.StyleTypes.Grenzdarstellungen).First();
            // The copy is made with the style's own ICloneable.Clone.
            var copy = (BriveVik.Maps.Layout.Styles.ILinearStyle)((ICloneable)style).Clone();
            // Properties are looked up through TypeDescriptor by name, and the descriptors taken
            // from the original are also used on the copy.
            var legend = System.ComponentModel.TypeDescriptor.GetProperties(style)["VisibleInLegends"];
            Assert.True((bool)legend.GetValue(style));
            Assert.True((bool)legend.GetValue(copy));
            var colour = System.ComponentModel.TypeDescriptor.GetProperties(style)["LineColor"];
            var before = (Color)colour.GetValue(style);
            // The copy gets ARGB 1, 2, 3, and the original must still hold the colour read before,
            // so the clone shares no colour state with it.
            colour.SetValue(copy, Color.FromArgb(1, 2, 3));
            Assert.Equal(before, colour.GetValue(style));
        }

        [Fact]
        public void ATextInAStyleInPointsIsDrawnAtThatSize()
        {
            // Built with labels; Single requires one MelraniaAreatextLayer in the reopened map.
            var texts = BuildMap("melrania-label-points", true).OfType<MelraniaAreatextLayer>().Single();
            // Texte > Neu (Arial 12 pt), then that style in area KEY 1's text's Darstellungstyp row.
            var kind = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.StyleTypes.Textdarstellungen;
            // The existing text styles plus one from CreateNewStyle are set back as the full list,
            // so the new style comes after the existing ones.
            texts.SetStyles(texts.GetStyles(kind).Concat(new[] { texts.CreateNewStyle(kind) }).ToList(), kind);
            // The first area text element is pointed at the new style, found by its Legendentext
            // "<Neu>"; Single fails if no style or several carry that text.
            texts.Elements.Cast<BriveVik.Maps.Providers.MELRANIA.Element.MelraniaAreatextElement>().First().Darstellung = texts.Textdarstellungen.Single(td => td.Legendentext == "<Neu>").ID;

            // Drawn at 100 pixels a degree: its letters are about 12 pt high (it went to Pango as 1,200 pt and more).
            IBitmap bitmap = Draw(texts, 100000);
            // For every pixel darker than brightness 0.5 only its row index y is kept, so the
            // spread between the highest and lowest row is the text's height in pixels.
            var dark = Enumerable.Range(0, 200).SelectMany(x => Enumerable.Range(0, 200).Where(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5f)).ToList();
            // The height must be 5 to 25 pixels; if nothing dark is drawn, Max throws on the empty
            // list and the test fails.
            Assert.InRange(dark.Max() - dark.Min(), 5, 25);
        }

        [Fact]
        public void AFontSizeEditedOnTheLabelLayersTextePageKeepsTheSizeChosen()
        {
            // Built with labels so the text layer and its Texte page exist.
            BuildMap("melrania-label-font", true);
            var doc = HierarchyTests.NewDocument();
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-label-font", "areas.melrania") }.CreateAndInsert(sheet));
                // The view is opened for the geographic layer holding the MelraniaAreatextLayer.
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is MelraniaAreatextLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                // The undo stack is cleared after the view has settled so that only the font edit
                // is counted.
                doc.UndoManager.Clear();
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));

                // Its Texte page's Schrift of the style 0.5 map units (half a degree): one step, the map's text that size (it became 5).
                var page = all(view).OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>().Single();
                // Here the grid is the first SettingsGrid inside the only StylesEditor of the
                // view, and Font is set from a string giving 0.5 in world units.
                all(page).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()
                    .Single(i => i.PropertyDescriptor.Name == "Font").SetFormattedValue("Segoe UI, 0.5world");
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(new[] { layer.Caption + " bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                // The style with ID 10001 must hold the size 0.5 as given; Single fails if that ID
                // is missing.
                Assert.Equal(0.5f, ((MelraniaAreatextLayer)layer.LogicalLayer).Textdarstellungen.Single(td => td.ID == 10001).Schriftart.Size);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheDarstellungstypRowOfALabelLayersTextNamesItsStyles()
        {
            // Built with labels, so each area has a text whose Darstellungstyp row is read.
            BuildMap("melrania-label-style", true);
            var doc = HierarchyTests.NewDocument();
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var map = doc.ActivePage.MapContainer;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + Path.Combine(Path.GetTempPath(), "easymap-test-melrania-label-style", "areas.melrania") }.CreateAndInsert(map.Zeichenflaeche));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(map.Zeichenflaeche).Single(l => l.LogicalLayer is MelraniaAreatextLayer);
                var texts = (MelraniaAreatextLayer)layer.LogicalLayer;
                var kind = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.StyleTypes.Textdarstellungen;
                // A second text style is appended before the properties are opened, so the row's
                // list holds two entries.
                texts.SetStyles(texts.GetStyles(kind).Concat(new[] { texts.CreateNewStyle(kind) }).ToList(), kind);
                // Area KEY 1's text in Eigenschaften.
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer.GetVChild(0)).Wait();
                // The properties are opened for the first virtual child of the text layer, and the
                // node manager must hold exactly one PropertyView.
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                // Cleared after the view opens so that Assert.Single counts only the style choice.
                doc.UndoManager.Clear();
                Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                // The combo box is the only ComboBox among the controls of the parent of the label
                // whose text is Darstellungstyp.
                var combo = all(view).OfType<System.Windows.Forms.Label>().Single(l => l.Text == "Darstellungstyp").Parent.Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                Assert.Equal("10001 Standarddarstellung", combo.Text);
                // Each item reads as ID then Legendentext, and the appended style shows as 10002.
                Assert.Equal(new[] { "10001 Standarddarstellung", "10002 <Neu>" }, combo.Items.Cast<object>().Select(o => o.ToString()));
                // The list closed on "10002 <Neu>": the text has that style, one step.
                combo.DroppedDown = true;
                // The index is changed while the list is dropped down and the list closed
                // afterwards, as a choice made from the open list.
                combo.SelectedIndex = 1;
                combo.DroppedDown = false;
                // The first area text element must now carry style 10002, and exactly one undo
                // container must hold that change.
                Assert.Equal(10002, texts.Elements.Cast<BriveVik.Maps.Providers.MELRANIA.Element.MelraniaAreatextElement>().First().Darstellung);
                Assert.Single(doc.UndoManager.UndoContainers);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AHaloChosenForATextStyleOnTheTextdarstellungenPageMarksThePageChanged()
        {
            // The page's grid shows the style's scale range, which is read only with scale based visibilities.
            bool scaleBased = MelraniaLogicalLayer.UseScaleBasedVisibilities;
            // The flag is static and shared, so its former value is saved first and written back
            // in finally.
            MelraniaLogicalLayer.UseScaleBasedVisibilities = true;
            try
            {
                // Built with labels; Single requires one MelraniaAreatextLayer.
                var texts = BuildMap("melrania-label-halo", true).OfType<MelraniaAreatextLayer>().Single();
                // The TextdarstellungenEditor is built directly on the layer, without a document,
                // and the using block disposes it.
                using (var page = new BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.TextdarstellungenEditor(texts))
                {
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(all));
                    // The first entry of the page's only ListBox; its Style and Textdarstellung
                    // properties are reached through reflection.
                    object style = all(page).OfType<System.Windows.Forms.ListBox>().Single().Items[0];
                    // The page must start without modifications, so the later true comes from the
                    // halo choice alone.
                    Assert.False(page.HasModifications());

                    // The style's Art set to Kontur: the style has a halo and the page has a change to commit.
                    style.GetType().GetProperty("Style").SetValue(style, BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.MelraniaTextStyle.Halo);
                    // Setting Style to Halo must show through Textdarstellung as Halo true on the
                    // MTextdarstellung.
                    Assert.True(((MTextdarstellung)style.GetType().GetProperty("Textdarstellung").GetValue(style)).Halo);
                    Assert.True(page.HasModifications());
                }
            }
            finally
            {
                MelraniaLogicalLayer.UseScaleBasedVisibilities = scaleBased;
            }
        }

        [Fact]
        public void BorderStylesAreListedUpTo8999AndDrawnOnlyFromTheirScale()
        {
            // The static flag is saved and turned on here as well, and written back in finally.
            bool scaleBased = MelraniaLogicalLayer.UseScaleBasedVisibilities;
            MelraniaLogicalLayer.UseScaleBasedVisibilities = true;
            try
            {
                var borders = BuildMap("melrania-borders").OfType<MelraniaAreaBorderLayer>().Single();
                // A style with ID 9000 is added next to the ones the map brings.
                borders.SetDarstellung(new MGrenzdarstellung { ID = 9000, Legendentext = "Sonder" });

                // The scale-dependent style descriptions are put into a list once, so the later
                // casts and the sets act on the same objects.
                var styles = borders.GetScaleDependentStyleDescriptions().ToList();
                // ID 9000 must be missing from the list, and the names must parse as integers
                // already in ascending order; int.Parse throws on a name that is not a number.
                Assert.DoesNotContain(styles, s => s.Name == "9000");
                Assert.Equal(styles.Select(s => int.Parse(s.Name)).OrderBy(i => i), styles.Select(s => int.Parse(s.Name)));

                // Set as in the scale list of the layer: above a view of 20 the engine's value is rounded up.
                foreach (IScaleDependentStyle style in styles)
                    style.ScaleDenominatorMin = 50000;
                // Every listed style was set to 50000, and the last one reads back 50600; set to
                // 23000 it reads back unchanged, and it is set to 50000 again so all styles get
                // the same setting before drawing.
                Assert.Equal(50600, ((IScaleDependentStyle)styles.Last()).ScaleDenominatorMin);
                ((IScaleDependentStyle)styles.Last()).ScaleDenominatorMin = 23000;
                Assert.Equal(23000, ((IScaleDependentStyle)styles.Last()).ScaleDenominatorMin);
                ((IScaleDependentStyle)styles.Last()).ScaleDenominatorMin = 50000;

                // Row 100 is 49° N and columns 95 to 105 straddle column 100, the shared edge
                // along 9° E; any non-white pixel there counts as a drawn border.
                Func<IBitmap, bool> borderAt9 = b => Enumerable.Range(95, 11).Any(x => b.GetPixel(x, 100).ToArgb() != Color.White.ToArgb());
                borders.UseZoomdependentDetails = true;
                // With zoom-dependent details on, the border must show at scale 100000 and be
                // absent at 10000, below the 50600 read back from the styles.
                Assert.True(borderAt9(Draw(borders, 100000)));
                Assert.False(borderAt9(Draw(borders, 10000)));
                // Without zoom-dependent details every style is drawn at any scale.
                borders.UseZoomdependentDetails = false;
                // The same scale of 10000 must draw the border again once UseZoomdependentDetails
                // is off.
                Assert.True(borderAt9(Draw(borders, 10000)));
            }
            finally
            {
                MelraniaLogicalLayer.UseScaleBasedVisibilities = scaleBased;
            }
        }

        [Fact]
        public void APickOnTheBorderBetweenTwoAreasFindsThatBorder()
        {
            // Built without labels; Single requires one MelraniaAreaBorderLayer.
            var borders = BuildMap("melrania-border-pick").OfType<MelraniaAreaBorderLayer>().Single();

            // The border between KEY 1 and KEY 2 runs along 9° E; a pick there gives it, one in an area's middle gives none.
            var hit = borders.Pick(new PickArgs(new PointF(9f, 49f), new DefaultStylingContext(() => 100000, () => 1)));
            // Pick coordinates are in degrees as in the GeoJSON, not in pixels: (9, 49) on the
            // shared edge must return exactly one element, a MelraniaAreaBorderElement.
            Assert.IsType<BriveVik.Maps.Providers.MELRANIA.Element.MelraniaAreaBorderElement>(Assert.Single(hit.Cast<object>()));
            // (8.5, 49) lies halfway across KEY 1, away from every edge, and must return no
            // element.
            Assert.Empty(borders.Pick(new PickArgs(new PointF(8.5f, 49f), new DefaultStylingContext(() => 100000, () => 1))).Cast<object>());
        }
    }
}
