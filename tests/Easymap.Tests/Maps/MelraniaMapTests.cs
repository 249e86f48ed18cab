/*
 * Builds small MELRANIA maps from GeoJSON squares and checks them through the map provider, folder
 * browsing, the map pool and a document's sheet: saving and reopening, listing, PNG export, masks,
 * property pages, undo steps, export-level settings and style copy and paste. Most tests go
 * through SquaresMap, which writes GeoJSON into a fixed temp folder, opens it with the OGR GeoJSON
 * provider, keys its layers by KEY and feeds them to the MELRANIA creator, whose AddLayer,
 * AddLayersComplete and Create run in that order. ConfigurationManager's configSystem field and
 * UseScaleBasedVisibilities are saved and restored in a finally block, extended editing is
 * switched off again there, and each document opened is closed unsaved.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.MELRANIA.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    /// <summary>
    /// Each test writes into its own fixed folder under the temp path, so no two tests here share
    /// files; a folder left by an earlier run is deleted before anything is written into it.
    /// </summary>
    public class MelraniaMapTests
    {
        /// <summary>
        /// Round trip: two GeoJSON polygons become a MELRANIA file, which is opened again through
        /// the MELRANIA format and must hold both areas.
        /// </summary>
        [Fact]
        public void MapBuiltFromGeoJsonAreasIsSavedAndLoadedBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania");
            // Removing a leftover folder means the creator starts from an empty folder on every
            // run.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "areas.geojson");
            // Two features with numeric KEY 1 and 2: a square 8..9° E, 48..49° N and a rectangle
            // 9..10° E, 48..50° N; each ring repeats its first point to close it.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            // The GeoJSON format's map is used as an OgrBasePhysicalMap; Open takes a connection
            // string of provider and file, as every map opened in this file does.
            var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            source.Open("Provider=GEOJSON;DSN=" + json);
            // Single() requires the GeoJSON source to expose exactly one physical layer; its first
            // logical layer holds the areas.
            ILogicalLayer areas = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            // The engine keys its areas by number.
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";

            string map = Path.Combine(folder, "areas.melrania");
            // The creator is disposed by the using block once Create has run; the ServiceContainer
            // is a new, empty service provider for the creation arguments.
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = map;
                creator.AddLayer(areas);
                // AddLayersComplete closes the list of layers before Create writes the file; the
                // levels test below reads the creator in this same state.
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }

            IPhysicalMap loaded = MelraniaFileFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            loaded.Open("Provider=MELRANIA;DSN=" + map);
            // The reopened map's logical layers are gathered over all its physical layers and the
            // first is taken as the areas.
            ILogicalLayer loadedAreas = loaded.PhysicalLayers.SelectMany(p => p.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)).First();
            // Elements.Count is unsigned, hence 2u: one element per GeoJSON feature.
            Assert.Equal(2u, loadedAreas.Elements.Count);
        }

        // A MELRANIA map made from GeoJSON squares (KEY 1, 2, NAME "Gebiet 1"...), as MapBuiltFromGeoJsonAreasIsSavedAndLoadedBack makes it.
        static string SquaresMap(string folder, bool withLabels = false)
        {
            // The folder is recreated empty on every call, so a map from an earlier run never lies
            // beside the new one.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "areas.geojson");
            // Both squares are 1° wide and share the edge at 9° E, which the mask test's rectangle
            // crosses; NAME gives each area its Gebiet name.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1,""NAME"":""Gebiet 1""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2,""NAME"":""Gebiet 2""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            source.Open("Provider=GEOJSON;DSN=" + json);
            // Materialised once because the areas come from its first entry and the label layer,
            // when asked for, from the same list.
            ILogicalLayer[] layers = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).ToArray();
            ILogicalLayer areas = layers.First();
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            string map = Path.Combine(folder, "Quadrate.melrania");
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = map;
                creator.AddLayer(areas);
                // With the label layer the texts get its style (10001 "Standarddarstellung"); without it, style 0.
                if (withLabels)
                {
                    // The first logical layer that is an ILogicalAreatextLayer supplies the
                    // labels, keyed by the same KEY column as the areas.
                    ILogicalLayer labels = layers.OfType<ILogicalAreatextLayer>().First();
                    ((IHasSelectableKeyColumn)labels).KeyColumnName = "KEY";
                    creator.AddLayer(labels);
                }
                // Every layer has to be added before AddLayersComplete; Create then writes
                // Quadrate.melrania.
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }
            // Only the GeoJSON source is removed; callers get the path of the written map file.
            File.Delete(json);
            return map;
        }

        // A MELRANIA layer cannot be reprojected, so the component that holds it in the document does not claim it can
        // (it did, and a projection asked of it did nothing).
        [Fact]
        public void AComponentHoldingAMelraniaLayerDoesNotClaimToProjectIt()
        {
            // The map is opened from a freshly built squares file and the wrapper is built around
            // its first logical layer.
            IPhysicalMap map = MelraniaFileFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=MELRANIA;DSN=" + SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-wrapper")));
            var holder = new BriveVik.Maps.Providers.Components.LogicalLayerComponentWrapper(map.PhysicalLayers.SelectMany(p => p.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)).First());

            // The wrapper is asked through IGeoProjectionSupport, the interface a caller checks
            // before asking for a reprojection.
            Assert.False(((IGeoProjectionSupport)holder).SupportsProjecting);
        }

        /// <summary>
        /// Two browses of the same folder, each keeping only results that report at least one
        /// layer; each pass must list a MELRANIA map.
        /// </summary>
        [Fact]
        public void AMelraniaMapIsListedAgainWhenItsFolderIsBrowsedASecondTime()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-browse");
            SquaresMap(folder);
            // Put back after System.Web replaced it (see InsertedElementTests.InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne).
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Read before the browse so finally can write it back and later tests see the
            // configuration system they started with.
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // The map dialog's browse (its SqLite browse context); the second one reads the first one's cached entries.
                for (int i = 0; i < 2; i++)
                {
                    // A fresh list per pass, so the second assertion sees only what the second
                    // browse reported.
                    var maps = new System.Collections.Generic.List<BriveVik.Maps.Providers.Browsing.BrowseResult>();
                    // The browse runs on a thread-pool thread while the test thread blocks on Wait
                    // until BrowseAsync has finished.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        // Browser and context are both disposed at the end of each pass; the
                        // handler keeps a result only when its layer list is not empty.
                        using (var browser = MelraniaFileFormat.Instance.CreateMapBrowser(new MapBrowserCreationArgs(null)))
                        using (var context = new BriveVik.Easymap.Controls.SqLiteBrowseContext { BrowseResultHandler = (s, map, layers) => { if (layers.Count > 0) maps.Add(map); } })
                            browser.BrowseAsync(folder, context).Wait();
                    }).Wait();
                    Assert.Contains(maps, m => m.provider == "MELRANIA");
                }
            }
            finally
            {
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        /// <summary>
        /// A layer selector filled synchronously must show the squares map at some depth of its
        /// node tree.
        /// </summary>
        [Fact]
        public void ASynchronousFillListsTheMelraniaMapOfTheFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-fill");
            SquaresMap(folder);
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // The selector makes its browse contexts through this factory; the selector is
                // disposed at the end of the block.
                using (var selector = new BriveVik.Maps.Providers.Winforms.MelraniaEbenenSelector2 { BrowseContextFactory = () => new BriveVik.Easymap.Controls.SqLiteBrowseContext() })
                {
                    // Fill without Async: the folder's map is in the tree when Fill returns.
                    selector.Fill(folder, false);
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    // Flattens the tree depth first, each node followed by all its descendants, so
                    // a map listed at any depth counts.
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    // Nodes whose Tag is not a BrowseResult give null through as and ?., and so
                    // never match.
                    Assert.Contains(all(selector.Nodes), n => (n.Tag as BriveVik.Maps.Providers.Browsing.BrowseResult)?.provider == "MELRANIA");
                }
            }
            finally
            {
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        /// <summary>
        /// The pool type is internal, so it is found by name in the controls assembly and driven by
        /// reflection: constructed with an empty ServiceContainer, given its SearchPath,
        /// initialised, then asked for its browse results.
        /// </summary>
        [Fact]
        public void AMelraniaMapInTheChosenFolderIsOfferedForKartengrundlagenWechseln()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-mapchange");
            SquaresMap(folder);
            var configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                // The pool of the Kartengrundlagen wechseln dialog, its folder chosen, scanned: it offers the folder's map.
                var poolType = typeof(BriveVik.Easymap.Controls.SqLiteBrowseContext).Assembly.GetType("BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal.GlobalMapPool");
                object pool = Activator.CreateInstance(poolType, new System.ComponentModel.Design.ServiceContainer());
                poolType.GetProperty("SearchPath").SetValue(pool, folder);
                // Task.Run with a delegate that returns a Task unwraps it, so Wait blocks until
                // InitializeAsync itself has completed, not just until it was started.
                System.Threading.Tasks.Task.Run(() => (System.Threading.Tasks.Task)poolType.GetMethod("InitializeAsync").Invoke(pool, null)).Wait();
                // Read only after initialisation has finished, so the results reflect the
                // completed scan of the folder.
                var offered = (System.Collections.Generic.IEnumerable<BriveVik.Maps.Providers.Browsing.BrowseResult>)poolType.GetMethod("GetAllBrowseResults").Invoke(pool, null);
                Assert.Contains(offered, m => m.provider == "MELRANIA");
            }
            finally
            {
                configSystem.SetValue(null, formerConfigSystem);
            }
        }

        /// <summary>
        /// A squares map with its label layer is inserted on the active page's sheet and the page
        /// exported; the check only requires a PNG wider than 100 pixels.
        /// </summary>
        [Fact]
        public void APageWithAMelraniaMapAndItsAreaTextsIsExportedAsPng()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-export");
            string map = SquaresMap(folder, true);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The factory gets the document and the map's connection string; the assertion
                // requires CreateAndInsert to report success before anything is exported.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                // The area texts are drawn in the map's world units, and the page is written.
                string png = Path.Combine(folder, "page.png");
                doc.Export(png, sheet, 0, 96);
                // The bitmap is loaded from the written file and disposed before the document is
                // closed.
                using (var image = new System.Drawing.Bitmap(png))
                    Assert.True(image.Width > 100);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AMaskOnAMelraniaMapDrawsTheBordersInsideIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-mask");
            string map = SquaresMap(folder);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                // Single() requires exactly one GeographicArea on the sheet, the one the factory
                // just inserted; the mask is given in its source projection.
                var area = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>().Single();
                // A rectangle over the border of the two squares, set as the Rechteck mode sets the one dragged (the map zoomed to it).
                BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.InseldarstellungHelper.Map.AlterMask(area,
                    new BriveVik.Maps.Providers.Masks.SimpleMask(new BriveVik.Geometry.PolyPolygonF(new BriveVik.Drawing.RectangleF(8.5f, 48.2f, 1f, 0.5f)), area.ProjectionObject.Source), BriveVik.Maps.Providers.Masks.MaskAlterOp.Set);
                // The exported page shows that border (blue, on white areas).
                string png = Path.Combine(folder, "page.png");
                // The rectangle spans 8.5..9.5° E and 48.2..48.7° N, so the squares' shared edge
                // at 9° E lies inside the masked part of the exported page.
                doc.Export(png, sheet, 0, 96);
                // Pixels are scanned row by row, index i giving column i % width and row i /
                // width; a single pixel with blue above 128 and red below 128 is enough.
                using (var image = new System.Drawing.Bitmap(png))
                    Assert.Contains(Enumerable.Range(0, image.Width * image.Height), i => image.GetPixel(i % image.Width, i / image.Width) is var c && c.B > 128 && c.R < 128);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnEditOnAMelraniaTextLayersTextsPageChangesTheLayer()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-pages"));
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // The cast exposes Textdarstellungen, the layer's own list of text styles, which
                // the assertion reads after the edit.
                var texts = (BriveVik.Maps.Providers.MELRANIA.MelraniaLogicalLayer)layer.LogicalLayer;
                // The layer's pages as the property panel takes them; its Texte page makes a new style and names it.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(layer, null, null).ToArray();
                try
                {
                    // Single() requires exactly one StylesEditor among the direct child controls
                    // of all pages.
                    var editor = pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>()).Single();
                    // The button is found by its control names and clicked as a user would;
                    // afterwards the editor must list exactly one edited style, the new one.
                    editor.Controls.Find("toolStrip1", true).OfType<System.Windows.Forms.ToolStrip>().Single().Items["toolStripButtonNew"].PerformClick();
                    var style = editor.EditedStyles.Single();
                    // The label is set through the TypeDescriptor property, as a property grid
                    // sets it, and not by a direct assignment.
                    System.ComponentModel.TypeDescriptor.GetProperties(style)["Label"].SetValue(style, "Ortsnamen");
                    // The new label must show in the layer's own Textdarstellungen, not only in
                    // the editor.
                    Assert.Contains(texts.Textdarstellungen, td => td.Legendentext == "Ortsnamen");
                }
                finally
                {
                    // Released in finally so the pages are let go even when an assertion failed,
                    // before the document closes.
                    BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AnAreaTextsPropertyPanelNamesItsPropertiesInGerman()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-names"));
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // The pages of the area text of "Gebiet 1", as the property panel shows them for a click on it; their rows are named from Element_Resources.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(layer.GetVChild(0), null, null).ToArray();
                try
                {
                    Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                    // This helper yields the descendants of each page but not the page itself.
                    all = c => c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => new[] { k }.Concat(all(k)));
                    var names = pages.SelectMany(all).OfType<System.Windows.Forms.Label>().Select(l => l.Text).ToList();
                    // Standardbeschriftung must be among the texts of all labels nested in the
                    // pages.
                    Assert.Contains("Standardbeschriftung", names);
                    Assert.DoesNotContain(names, n => n.StartsWith("****"));
                }
                finally
                {
                    BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AMelraniaMapsMetadataDialogSavesWithSpeichern()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-infos"));
            var doc = HierarchyTests.NewDocument();
            // The extended-editing switch is a private static of AssemblyGlobalProperties, so it
            // is reached by reflection.
            var properties = typeof(AssemblyGlobalProperties);
            var allow = properties.GetField("s_allowExtendedEditing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            try
            {
                // The map's "Metadaten editieren", as the MELRANIA add-in gives it to a map (shown with extended editing only).
                var pm = (MelraniaPhysicalMap)MelraniaFileFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
                // The physical map is not opened; only InfoConnectionString is set to the squares
                // file before the add-in's commands are added for it.
                pm.InfoConnectionString = "Provider=MELRANIA;DSN=" + map;
                var commands = new BriveVik.Common.CommandSupport.CommandCollection();
                BriveVik.Maps.Providers.MELRANIA.Winforms.WinformsSpecificCommands.AddTechSpecificCommands(pm, commands);
                // Both private statics are set to true before the command runs, so the metadata
                // command is available.
                allow.SetValue(null, true);
                properties.GetField("s_allowExtendedEditingValid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
                string[] buttons = null;
                // A WinForms timer ticks on the UI thread every 300 ms while messages are pumped;
                // the first tick that finds a visible modal WizardDialog stops it, records the
                // texts of the visible controls in the first control of the bottom panel and
                // clicks Abbrechen.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (dialog == null)
                        return;
                    timer.Stop();
                    buttons = dialog.PanelBottom.Controls[0].Controls.Cast<System.Windows.Forms.Control>().Where(b => b.Visible).Select(b => b.Text).ToArray();
                    dialog.AbbrechenButton.PerformClick();
                };
                timer.Start();
                // Single() requires the add-in to have added exactly one command; it is started
                // with the document's main form as owner.
                System.Windows.Forms.WinformsCommandExtensions.BeginExecute(commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(), (System.Windows.Forms.IWin32Window)doc.MainForm);
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // Messages are pumped so the Tick handler can run, until the timer has stopped
                // itself or 20 seconds have passed.
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                    System.Windows.Forms.Application.DoEvents();
                // Stopped again in case no dialog appeared in time; buttons then stays null and
                // the assertion fails.
                timer.Stop();
                // Its page with the button its text names, instead of the wizard's Zurück, Weiter and Fertig stellen.
                Assert.Equal(new[] { "Abbrechen", "Speichern" }, buttons);
            }
            finally
            {
                // Extended editing is switched off again and the document closed unsaved, also
                // when an assertion failed.
                allow.SetValue(null, false);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void DeletedAreaTextsAreNoLongerDrawnAndRueckgaengigDrawsThemAgain()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-delete-texts"), true);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // The label layer drawn onto 8..10° E, 48..49° N: the pixels its texts cover.
                Func<int> covered = () =>
                {
                    // Each call draws the label layer afresh into a new 200 by 100 bitmap and
                    // counts the pixels that are not white, so deleted texts show as fewer covered
                    // pixels.
                    var bitmap = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(200, 100);
                    using (var g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bitmap))
                    {
                        g.Clear(BriveVik.Drawing.Color.White);
                        // x maps to 100x - 800 and y to 4900 - 100y: 8° E lands on column 0, 10° E
                        // on column 200, 49° N on row 0 and 48° N on row 100, the squares' full
                        // extent.
                        g.Transform = new BriveVik.Drawing.Drawing2D.Matrix(100f, 0f, 0f, -100f, -800f, 4900f);
                        layer.LogicalLayer.Draw(new DrawArgs(g, new BriveVik.Maps.Layout.Styles.StyleSizeConversion.DefaultStylingContext(() => 100000, () => 1)));
                    }
                    // Colours are compared as ARGB values; index i gives column i % 200 and row i
                    // / 200.
                    return Enumerable.Range(0, 200 * 100).Count(i => bitmap.GetPixel(i % 200, i / 200).ToArgb() != BriveVik.Drawing.Color.White.ToArgb());
                };
                // The count before any delete, which the undo steps must give back exactly.
                int drawn = covered();
                Assert.NotEqual(0, drawn);
                // Löschen on each text (one step each, its style set to 0): none is drawn; Rückgängig draws them again.
                BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponents(doc, new[] { layer.GetVChild(0) });
                BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponents(doc, new[] { layer.GetVChild(1) });
                Assert.Equal(0, covered());
                // Two Undo calls because each delete was its own step; after both the count must
                // equal the first drawing's.
                doc.UndoManager.Undo();
                doc.UndoManager.Undo();
                Assert.Equal(drawn, covered());
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void AreaTextsDeletedTogetherAreOneStepThatOneRueckgaengigGivesBack()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-delete-two"), true);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // An ordinary rectangle on the sheet at (2, 2), 8 wide and 6 high, so one marking
                // can mix an area text with an object that is not part of the map.
                var rect = new BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect();
                sheet.AddChild(rect, new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(2, 2, 8, 6)));
                var texts = new[] { layer.GetVChild(0), layer.GetVChild(1) };
                // Bearbeiten > Löschen with both texts marked, then with a text and a rectangle: one step each, undone at once.
                foreach (var marked in new[] { texts, new BriveVik.Common.ComponentModel.ILTComponent[] { texts[0], rect } })
                {
                    // The undo stack depth before the delete; a delete of several marked items
                    // must add exactly one container.
                    int steps = doc.UndoManager.UndoContainers.Count;
                    BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponents(doc, marked);
                    Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                    // Peek returns the newest container, the one the delete just pushed.
                    Assert.StartsWith("Löschen von ", doc.UndoManager.UndoContainers.Peek().Name);
                    Assert.All(marked, c => Assert.True(c.Deleted));
                    // One Undo must clear Deleted on every marked item, so each pass starts
                    // undeleted; the second pass reuses the first text.
                    doc.UndoManager.Undo();
                    Assert.All(marked, c => Assert.False(c.Deleted));
                }
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ARenamedAreaTextIsListedForUndoUnderItsRename()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-undo"));
            var doc = HierarchyTests.NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                // The area text of "Gebiet 1" as a click on the map selects it, renamed through its "Standardbeschriftung".
                var layer = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>().Single()
                    .FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // The virtual child is a MapObjectWrapper whose Element is the MELRANIA area text
                // itself, renamed here directly.
                var text = (BriveVik.Maps.Providers.MELRANIA.Element.MelraniaAreatextElement)((BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper)layer.GetVChild(0)).Element;
                text.Name = "Nordgebiet";
                // The expected name uses the text's string form as it stands after the rename.
                Assert.Equal("Umbenennen von " + text, doc.UndoManager.UndoContainers.Peek().Name);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void ASecondLayerSetBackToAnAreaLevelInTheExportSettingsTakesBorderType0()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-melrania-levels");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            // Writes one GeoJSON file per call from the given features, opens it and returns its
            // first logical layer keyed by KEY.
            Func<string, string, ILogicalLayer> areas = (name, features) =>
            {
                string json = Path.Combine(folder, name + ".geojson");
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" + features + "]}");
                var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
                source.Open("Provider=GEOJSON;DSN=" + json);
                ILogicalLayer layer = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
                ((IHasSelectableKeyColumn)layer).KeyColumnName = "KEY";
                return layer;
            };
            // The coarse layer is one rectangle 8..10° E, 48..49° N with KEY 1; the fine one
            // splits it at 9° E into two squares with KEY 11 and 12.
            ILogicalLayer coarse = areas("coarse", @"{""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[10,48],[10,49],[8,49],[8,48]]]}}");
            ILogicalLayer fine = areas("fine", @"{""type"":""Feature"",""properties"":{""KEY"":11},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":12},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}");
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                // Create is not called here: the test checks only the level settings the creator
                // holds after AddLayersComplete.
                creator.Filename = Path.Combine(folder, "levels.melrania");
                creator.AddLayer(coarse);
                creator.AddLayer(fine);
                creator.AddLayersComplete();
                // The export settings' level list, as MelraniaProperties.Init builds it: both layers are area levels with border type 0.
                var levels = new MelraniaLayerPropertiesCollection(creator.LayerCreators);
                // Right after the layers are added, every entry is an area level.
                Assert.All(levels, l => Assert.Equal(EbenentypEx.Gebietsebene, l.Ebenentyp));

                // The second one made a topo level and then an area level again shares border type 0 and its insert block.
                levels[1].Ebenentyp = EbenentypEx.Topoebene;
                // Made a topo level, the second entry takes a non-zero border type.
                Assert.NotEqual(0, levels[1].Grenztyp);
                levels[1].Ebenentyp = EbenentypEx.Gebietsebene;
                Assert.Equal(0, levels[1].Grenztyp);
                // Back as an area level it must share the first entry's insert block as well as
                // border type 0.
                Assert.Equal(levels[0].InsertBlock, levels[1].InsertBlock);
            }
        }

        [Fact]
        public void ATextStyleCopiedAndPastedOnAMelraniaTextLayersTextsPageKeepsItsTextColour()
        {
            string map = SquaresMap(Path.Combine(Path.GetTempPath(), "easymap-test-melrania-copy-style"), true);
            var doc = HierarchyTests.NewDocument();
            var properties = typeof(AssemblyGlobalProperties);
            var allow = properties.GetField("s_allowExtendedEditing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // A style is copied with its scale range, which is kept with scale-based visibilities only.
            bool scaleBased = BriveVik.Maps.Providers.MELRANIA.MelraniaLogicalLayer.UseScaleBasedVisibilities;
            BriveVik.Maps.Providers.MELRANIA.MelraniaLogicalLayer.UseScaleBasedVisibilities = true;
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=MELRANIA;DSN=" + map }.CreateAndInsert(sheet));
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(sheet).Single(l => l.LogicalLayer is BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaAreatextLayer);
                // With extended editing the Texte page offers Kopieren and Einfügen instead of Duplizieren.
                allow.SetValue(null, true);
                properties.GetField("s_allowExtendedEditingValid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(layer, null, null).ToArray();
                try
                {
                    var editor = pages.SelectMany(p => p.Controls.OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>()).Single();
                    // The last edited style gets a red text colour through its property descriptor
                    // before it is copied.
                    var style = editor.EditedStyles.Last();
                    System.ComponentModel.TypeDescriptor.GetProperties(style)["TextColor"].SetValue(style, BriveVik.Drawing.Color.Red);
                    var list = editor.Controls.Find("listBox1", true).OfType<System.Windows.Forms.ListBox>().Single();
                    // The selection is cleared first so the copy takes just this one style.
                    list.ClearSelected();
                    list.SelectedItem = style;
                    var tools = editor.Controls.Find("toolStrip1", true).OfType<System.Windows.Forms.ToolStrip>().Single();
                    tools.Items["toolStripButtonCopy"].PerformClick();
                    tools.Items["toolStripButtonPaste"].PerformClick();
                    // The pasted style is taken as the new last entry of the editor's list.
                    var pasted = editor.EditedStyles.Last();
                    // A different instance, yet the same ARGB colour: the colour went along with
                    // the copy.
                    Assert.NotSame(style, pasted);
                    Assert.Equal(BriveVik.Drawing.Color.Red.ToArgb(), ((BriveVik.Drawing.Color)System.ComponentModel.TypeDescriptor.GetProperties(pasted)["TextColor"].GetValue(pasted)).ToArgb());
                }
                finally
                {
                    BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                }
            }
            finally
            {
                // Extended editing off, the scale-based setting back to the value read before, and
                // the document closed unsaved.
                allow.SetValue(null, false);
                BriveVik.Maps.Providers.MELRANIA.MelraniaLogicalLayer.UseScaleBasedVisibilities = scaleBased;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
