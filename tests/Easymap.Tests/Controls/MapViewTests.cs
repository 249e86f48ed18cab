/*
 * Exercises the map view and the document window end to end by driving real Windows Forms controls
 * on a shown form. Most tests build a small two-square map with MakeMap and insert it onto a page
 * through a layer factory. They then push mouse, drag and command input through protected Control
 * handlers called by reflection, and check selection, viewport size, painting, dialog state and
 * undo names. NewDocumentShown builds a full application document in its own window for tests that
 * need panels and toolbars, and each of those tests closes the document in a finally block. Some
 * tests point the Deferrer's private UI thread id or the current SynchronizationContext at the
 * test thread so queued UI work runs here, then restore the former value. Nodes and Descendants
 * flatten tree nodes and control trees for the tests that drive dialogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Controls
{
    /// <summary>
    /// The tests share no fields; each test that calls MakeMap passes its own name, so each works
    /// in its own temporary folder and no two overwrite each other's files.
    /// </summary>
    public class MapViewTests
    {
        /// <summary>Two areas side by side (keys 1 and 2), made into a MELRANIA map.</summary>
        internal static string MakeMap(string name)
        {
            // The folder name carries the caller's name, and an existing folder of that name is
            // deleted with its contents first, so files left by an earlier run cannot be picked
            // up.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-" + name);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "areas.geojson");
            // Key 1 spans longitude 8 to 9 and key 2 longitude 9 to 10, both from latitude 48 to
            // 50; they share the edge at longitude 9, so longitude 8.5 falls in key 1 and 9.5 in
            // key 2 at latitude 49.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[
 {""type"":""Feature"",""properties"":{""KEY"":1},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,50],[8,50],[8,48]]]}},
 {""type"":""Feature"",""properties"":{""KEY"":2},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,50],[9,50],[9,48]]]}}]}");
            // The created map is cast to OgrBasePhysicalMap and opened with a connection string
            // that names the GEOJSON provider and gives the file as DSN.
            var source = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            source.Open("Provider=GEOJSON;DSN=" + json);
            // Single fails unless the file yields exactly one physical layer; the first logical
            // layer of that layer is the one holding the two polygons, and KEY becomes its key
            // column.
            ILogicalLayer areas = source.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            // The MELRANIA file is written beside the GeoJSON file, so callers that need the
            // GeoJSON derive its path from the folder of the returned path.
            string map = Path.Combine(folder, "areas.melrania");
            using (var creator = (BaseFileBasedPhysicalMapCreator)MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                // The steps run in this order: set the target file, add the keyed layer, declare
                // the layer list complete, then write the map; the creator is disposed only after
                // Create.
                creator.Filename = map;
                creator.AddLayer(areas);
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }
            // Returns the path of the written MELRANIA file, not of its folder.
            return map;
        }

        /// <summary>
        /// Hit testing, locked selection and zoom to selection must agree: the pixel for longitude
        /// 8.5 hits key 1, then key 2 after zoom to selection, then key 1 again after zoom all.
        /// </summary>
        [Fact]
        public void MapOnAPageIsHitTestedSelectedAndZoomedThroughTheViewsCommands()
        {
            string map = MakeMap("mapview");
            // The form is shown and its pending messages handled once, so the docked view has a
            // handle and its real size before the map is inserted and zoomed.
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();

                // "Insert map": the layer factory puts a map area with the layer onto the view's page.
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                // Single checks that the factory added exactly one map area to the page; the area
                // layer is then picked among that area's child layers because its logical layer is
                // an area layer.
                var area = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                var layer = area.Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is ILogicalAreaLayer);
                // ZoomAll fits the whole map into the view; the pixel helper below reads the layer
                // transform that this zoom sets, so it is computed only afterwards.
                view.ZoomAll();

                // Pixels of a point in each area (lon 8.5 and 9.5, lat 49).
                Func<float, PointF> pixel = lon => layer.OuterCompositeTransform.TransformPoint(new PointF(lon, 49f));
                // keyAt asks the container what lies under a pixel, as a mouse move would, and
                // returns the key of the one map object found there, or null when none is hit;
                // SingleOrDefault throws if two map objects answer.
                Func<PointF, object> keyAt = p =>
                {
                    var e = new GetAtEventArgs(EventArgs.Empty, p, MessageTypes.Mouse_Move);
                    view.MapContainer.GetAt(view.MapContainer.Root, e);
                    return e.Objects.OfType<MapObjectWrapper>().Select(w => w.ElementKey).SingleOrDefault();
                };
                // west and east are the container pixels of longitude 8.5 and 9.5 at latitude 49
                // under the current zoom, one inside each square.
                PointF west = pixel(8.5f), east = pixel(9.5f);
                // The ?. turns a miss into a null string, so a miss fails the equality on a null
                // value instead of throwing.
                Assert.Equal("1", keyAt(west)?.ToString());
                Assert.Equal("2", keyAt(east)?.ToString());

                // A click with the area layer as the locked selection layer (the view's "Markierungsebene" and its lock command) selects the eastern area.
                view.MapContainer.SelectionTarget = layer;
                // The lock command runs after the area layer is made the selection target;
                // GetAwaiter().GetResult() waits for the command on the test thread before the
                // click is sent.
                view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandLockSelectionTarget>().Single().ExecuteAsync().GetAwaiter().GetResult();
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)east.X, (int)east.Y, 0);
                // OnMouseDown and OnMouseUp are protected on Control, so they are reached by
                // reflection and invoked on the map container, with the same event arguments for
                // press and release so the click has no drag.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                // Exactly one map object must be selected, and its key must be 2, the eastern
                // square.
                Assert.Equal("2", view.MapContainer.SelectedObjects.OfType<MapObjectWrapper>().Single().ElementKey.ToString());

                // "Zoom to selection": the eastern area fills the view, so the pixel that showed the western one now shows it.
                float before = view.MapContainer.ZoomTarget.Viewport.Width;
                view.ZoomSelection();
                // The 0.8 factor asks for the viewport to shrink by at least a fifth, not merely
                // to change.
                Assert.True(view.MapContainer.ZoomTarget.Viewport.Width < before * 0.8f);
                // After zoom to selection the eastern square covers the pixel that showed
                // longitude 8.5, so the same pixel now reports key 2.
                Assert.Equal("2", keyAt(west)?.ToString());

                // "Whole view" again: the western area is back under its pixel.
                view.ZoomAll();
                Assert.Equal("1", keyAt(west)?.ToString());
            }
        }

        /// <summary>
        /// A click of the zoom tool, pressed and released at the centre of the container without
        /// moving, must narrow the viewport and raise CurrentModeFinished.
        /// </summary>
        [Fact]
        public void AClickWithTheZoomToolZoomsInOneStepAndTellsTheViewTheToolIsDone()
        {
            string map = MakeMap("zoomclick");
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                view.ZoomAll();

                // The zoom tool, then a click without dragging: one zoom step around the click, and the tool reports itself
                // finished (which sends the view back to its default mode unless zoom mode is set to stay).
                view.SetZoomMode();
                bool finished = false;
                view.MouseModeManager.CurrentModeFinished += (s, e) => finished = true;
                float before = view.MapContainer.ZoomTarget.Viewport.Width;
                // The click lands at the centre of the map container: half its width across and
                // half its height down.
                var click = new MouseEventArgs(MouseButtons.Left, 1, view.MapContainer.Width / 2, view.MapContainer.Height / 2, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                // Any narrowing passes; the size of one zoom step is not checked here.
                Assert.True(view.MapContainer.ZoomTarget.Viewport.Width < before);
                Assert.True(finished);
            }
        }

        [Fact]
        public void AGeoJsonLayerIsZoomedInAndOutAndItsSquareSelectedByAClick()
        {
            // MakeMap writes both files; only the folder of the returned path is used, to reach
            // the GeoJSON file that the layer here is read from.
            string json = Path.Combine(Path.GetDirectoryName(MakeMap("geojsonview")), "areas.geojson");
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                var area = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                var layer = area.Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is ILogicalAreaLayer);
                view.ZoomAll();
                // "Zoom in" and "Zoom out" step the map through its scale ranges: its viewport shrinks, then grows again.
                float before = area.Viewport.Width;
                view.ZoomIn();
                float zoomedIn = area.Viewport.Width;
                // Zoom in must cut the width by more than a fifth, and zoom out must widen the
                // zoomed-in width by more than a fifth again; for a width of 100 that means below
                // 80, then above 1.2 times the new width.
                Assert.True(zoomedIn < before * 0.8f);
                view.ZoomOut();
                Assert.True(area.Viewport.Width > zoomedIn * 1.2f);
                // ZoomAll before the click restores the full extent, so the eastern square sits
                // where the transform below expects it.
                view.ZoomAll();

                // A click on the eastern square (lon 9.2, lat 49 in the layer's web mercator metres) selects its feature; without
                // the OGR formats' licence the layer is a demo version that answers only in the middle third of its extent.
                view.MapContainer.SelectionTarget = layer;
                view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandLockSelectionTarget>().Single().ExecuteAsync().GetAwaiter().GetResult();
                // The point in layer units goes through the layer's outer composite transform to
                // give container pixels, which are truncated to int for the mouse event.
                PointF east = layer.OuterCompositeTransform.TransformPoint(new PointF(1024144f, 6274861f));
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)east.X, (int)east.Y, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.MapContainer, new object[] { click });
                Assert.Equal("1", view.MapContainer.SelectedObjects.OfType<MapObjectWrapper>().Single().ElementKey.ToString());
            }
        }

        // A new document in its shown main window, as EMApplication.CreateDoc makes it once the licence check has passed.
        internal static EMDocument NewDocumentShown()
        {
            // CreateInNewForm is non-public on EMApplication, so it is found by reflection and
            // invoked on the application returned by EMApplication.Create, with an empty document
            // moniker.
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                var doc = (EMDocument)create.Invoke(EMApplication.Create(), new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true), false, true });
                // Pending messages are handled once so the new window is laid out before the test
                // reads its page.
                Application.DoEvents();
                return doc;
            }
            catch (TargetInvocationException ex)
            {
                // Invoke wraps any exception from the method in a TargetInvocationException;
                // throwing the inner one lets the test fail with the error from the document
                // creation itself.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Painting is checked against the page's own transform: a pixel inside the rectangle must
        /// read red and one elsewhere on the page white.
        /// </summary>
        [Fact]
        public void ThePageOfANewDocumentIsPaintedInItsMapView()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                // A red rectangle on the page; the view paints on the screen (a paint request done at once) and shows the
                // same picture when painted into a bitmap through its OnPaint.
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                // The rectangle spans page coordinates 2 to 10 across and 2 to 8 down, so page
                // point (6, 5) lies inside it and (15, 25) outside.
                host.Zeichenflaeche.AddChild(new Rect { Fill = new SolidBrush(Color.Red) }, new ParallelogramF(new RectangleF(2, 2, 8, 6)));
                host.Refresh(true);
                // The bitmap has the container's size and is drawn from its origin, so transformed
                // page points can be read as bitmap pixels.
                using (var bitmap = new System.Drawing.Bitmap(host.Width, host.Height))
                {
                    host.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, host.Width, host.Height));
                    PointF inRect = host.Zeichenflaeche.CompositeTransform.TransformPoint(new PointF(6, 5));
                    PointF onPage = host.Zeichenflaeche.CompositeTransform.TransformPoint(new PointF(15, 25));
                    // Colours are compared by ToArgb because Color equality also compares names,
                    // and a named colour never equals a pixel read from a bitmap.
                    Assert.Equal(System.Drawing.Color.Red.ToArgb(), bitmap.GetPixel((int)inRect.X, (int)inRect.Y).ToArgb());
                    Assert.Equal(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel((int)onPage.X, (int)onPage.Y).ToArgb());
                }
            }
            finally
            {
                // Closing in finally runs even when an assertion fails, so the next test starts
                // without this document open.
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// A toolbox drag is played by calling the container's drag handlers with a RectFactory as
        /// the dragged data.
        /// </summary>
        [Fact]
        public void AnObjectDraggedFromTheToolboxOntoThePageIsInserted()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                // The toolbox drags its element factory ("Rechteck") as the data; it is dropped onto the page.
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                // The factory is tied to the document before the drop.
                var factory = new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc };
                PointF p = host.Zeichenflaeche.CompositeTransform.TransformPoint(new PointF(6, 5));
                // DragEventArgs carry screen coordinates, so the page point is turned into
                // container pixels first and then into screen pixels with PointToScreen.
                System.Drawing.Point screen = host.PointToScreen(new System.Drawing.Point((int)p.X, (int)p.Y));
                // The arguments give no key state, the screen position, Link as the allowed effect
                // and Link as the starting effect.
                var e = new DragEventArgs(factory, 0, screen.X, screen.Y, DragDropEffects.Link, DragDropEffects.Link);
                typeof(Control).GetMethod("OnDragOver", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { e });
                // OnDragOver must set an effect other than None, meaning the container accepts the
                // factory; only then is the drop sent.
                Assert.NotEqual(DragDropEffects.None, e.Effect);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { e });
                // Exactly one Rect must be on the page after the drop.
                Assert.Single(host.Zeichenflaeche.Childs.OfType<Rect>());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Unlike the handler-calling tests, this one runs through the tree's own drag loop, so it
        /// relies on the message loop, window placement and a release posted from another thread.
        /// </summary>
        [Fact]
        public void AnElementDraggedFromTheObjektePanelIsDroppedWhereThePointerIs()
        {
            // The test's thread plays the program's UI thread, whose deferred actions (the Objekte panel's list) the Deferrer runs.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            // The former id is saved so the finally block can restore it for tests that run later.
            object formerUiThread = uiThread.GetValue(null);
            // The id is set before the document is created, so any deferral made during creation
            // already sees the test thread.
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            EMDocument doc = NewDocumentShown();
            try
            {
                // Runs the queued actions, which fill the Objekte panel's list that the test
                // searches next.
                BriveVik.Common.Deferrer.RunPendingActions();
                // The X server places the window in its own time.
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // A fixed one-second pump rather than a condition, since the test has no value to
                // poll for the window's placement.
                while (wait.ElapsedMilliseconds < 1000)
                    Application.DoEvents();
                // "Pfeil" in the Objekte panel pressed and moved: the panel drags its element factory. The pointer rests on the
                // page (moved there twice: the page answers the second position), where the button is let go half a second into
                // the drag (posted from another thread: the drag's own loop runs no timers here).
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                // The Objekte panel is found by its type among the document's nodes, and its tree
                // is the single tree control among the panel's direct children.
                var tree = doc.NodeManager.FindByType<MapObjectToolbox>().Single().Controls.OfType<Crownwood.DotNetMagic.Controls.TreeControl>().Single();
                // Scans the tree's height one pixel row at a time for the first row whose node
                // reads Pfeil; First throws if no row shows it.
                int y = Enumerable.Range(0, tree.Height).First(i => tree.GetNodeAt(i)?.Text == "Pfeil");
                // The drop point is the centre of the map container in container pixels.
                var drop = new System.Drawing.Point(host.Width / 2, host.Height / 2);
                // The cursor is first put five pixels up and left of the drop point, then onto it,
                // so the page sees a move that ends on its final position.
                Cursor.Position = host.PointToScreen(drop) - new System.Drawing.Size(5, 5);
                Cursor.Position = host.PointToScreen(drop);
                // Msg and XplatUI are internal types of the Windows Forms assembly, so the message
                // enum and the static PostMessage overload are looked up by reflection, the
                // overload by its four parameter types.
                Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
                MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
                IntPtr handle = tree.Handle;
                // After 500 ms a thread-pool continuation posts 0x202, the Win32 left-button-up
                // message, to the tree's window; the handle is read beforehand on this thread so
                // the continuation does not touch the control.
                System.Threading.Tasks.Task.Delay(500).ContinueWith(t => post.Invoke(null, new object[] { handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, IntPtr.Zero }));
                // A press at row y, then a move 20 pixels down, both at x 100; the move starts the
                // panel's drag, whose loop runs until the posted release ends it.
                foreach (var (name, dy) in new[] { ("OnMouseDown", 0), ("OnMouseMove", 20) })
                    typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, y + dy, 0) });

                // The drop reaches the page through the message loop; the arrow starts where it was dropped.
                wait.Restart();
                while (wait.ElapsedMilliseconds < 2000 && !host.Zeichenflaeche.Childs.OfType<Arrow>().Any())
                    Application.DoEvents();
                var arrow = host.Zeichenflaeche.Childs.OfType<Arrow>().Single();
                // The arrow's start point is in page coordinates, so it is transformed back into
                // container pixels and compared with the drop point within one pixel either way.
                PointF start = host.Zeichenflaeche.CompositeTransform.TransformPoint(arrow.StartPoint);
                Assert.InRange(start.X, drop.X - 1, drop.X + 1);
                Assert.InRange(start.Y, drop.Y - 1, drop.Y + 1);
            }
            finally
            {
                // The document is closed before the Deferrer's thread id is put back.
                EMApplication.Current.CloseDocument(doc, false);
                uiThread.SetValue(null, formerUiThread);
            }
        }

        /// <summary>
        /// The travel-time Umgebung selection must pick the same square on a second identical click
        /// as on the first.
        /// </summary>
        [Fact]
        public void ATravelTimeSurroundingIsSelectedAgainAtTheSecondClick()
        {
            string json = Path.Combine(Path.GetDirectoryName(MakeMap("umgebung")), "areas.geojson");
            // A LocalXServer is started on the port taken from the configured geocoder base URL
            // before the view is built, and is disposed after it.
            using (var server = new XServer.LocalXServer(new Uri(BriveVik.GeocoderService.Clients.GeocoderServiceClientBase.GetConfiguredBaseUrl()).Port))
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                var area = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                var layer = area.Childs.OfType<GeographicLayer>().Single(l => l.LogicalLayer is ILogicalAreaLayer);
                view.ZoomAll();
                view.MapContainer.SelectionTarget = layer;
                // The pro "Umgebung" selection with half an hour's travel time, as its settings page answers; a click without a drag
                // on the eastern square (lon 9.2, lat 49 in the layer's web mercator metres) asks the isoline service and selects
                // the square whose middle the isoline takes in.
                var type = typeof(MapView).Assembly.GetType("BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode.UmgebungSelectionMode");
                using (var mode = (BriveVik.WindowlessComponents.Special.Mouse.CircularSelectionMode)Activator.CreateInstance(type, view.MapContainer))
                {
                    // The handler plays the settings page: clearing Cancel lets the selection go
                    // on, 1800 is half an hour in seconds, and SelectionType, set by reflection on
                    // the event arguments, chooses travel time.
                    mode.RadiusRequested += (s, e) =>
                    {
                        e.Cancel = false;
                        e.Radius = 1800;
                        e.GetType().GetProperty("SelectionType").SetValue(e, BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode.UmgebungSelectionModeTypes.Fahrzeit);
                    };
                    PointF east = layer.OuterCompositeTransform.TransformPoint(new PointF(1024144f, 6274861f));
                    // Finish is non-public, so it is found by reflection and the overload chosen
                    // by its Point and int parameter types.
                    MethodInfo finish = typeof(BriveVik.WindowlessComponents.Special.Mouse.CircularSelectionMode).GetMethod("Finish", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Point), typeof(int) }, null);
                    // The answers go on on the program's UI thread, played by the test's.
                    var uiContext = new TestThreadContext();
                    // The former context is kept so the finally block can put it back, and later
                    // tests do not inherit the test context.
                    var formerContext = System.Threading.SynchronizationContext.Current;
                    System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
                    try
                    {
                        // The same click twice: the second is answered as the first.
                        for (int click = 0; click < 2; click++)
                        {
                            // Each round starts from an empty selection, so a selection left by
                            // the first click cannot pass the second check.
                            view.MapContainer.DeselectAll();
                            finish.Invoke(mode, new object[] { new Point((int)east.X, (int)east.Y), 0 });
                            // Up to five seconds per click for the answer, running queued
                            // continuations and pumping messages; the loop ends as soon as
                            // anything is selected.
                            var wait = System.Diagnostics.Stopwatch.StartNew();
                            while (wait.ElapsedMilliseconds < 5000 && !view.MapContainer.SelectedObjects.Any())
                            {
                                uiContext.RunPending();
                                Application.DoEvents();
                            }
                            Assert.Equal("1", view.MapContainer.SelectedObjects.OfType<MapObjectWrapper>().Single().ElementKey.ToString());
                        }
                    }
                    finally
                    {
                        System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                    }
                }
            }
        }

        /// <summary>
        /// The map area's scale is set in both modes, checking the reached scale within one percent
        /// and which size stays put.
        /// </summary>
        [Fact]
        public void MassstabSetzenReachesTheScaleAskedForKeepingTheFrameOrTheExtent()
        {
            string map = MakeMap("mapscale");
            using (var form = new Form { Width = 800, Height = 600 })
            using (var view = new MapView { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                var area = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                // The current scale and frame size are read before any change, as the references
                // for both checks.
                double scale = area.GetMapScale();
                var frame = area.Location.Bounds.Size;
                // "Objektgröße beibehalten, Kartenausschnitt ändern": the frame stays and shows half the extent.
                area.SetMapScale(scale / 2, ScaleChangeMode.ChangeViewport);
                // The reached scale must lie within one percent of half the original: from a scale
                // of 100000 the target is 50000, so 49500 to 50500 passes.
                Assert.InRange(area.GetMapScale(), scale / 2 * 0.99, scale / 2 * 1.01);
                // Equal with precision 3 compares the frame width to three decimal places.
                Assert.Equal(frame.Width, area.Location.Bounds.Width, 3);
                // "Kartenausschnitt beibehalten, Objektgröße ändern": the extent stays in a frame twice as large.
                var extent = area.Viewport.Bounds.Size;
                area.SetMapScale(scale / 4, ScaleChangeMode.ChangeLocation);
                Assert.InRange(area.GetMapScale(), scale / 4 * 0.99, scale / 4 * 1.01);
                Assert.Equal(extent.Width, area.Viewport.Bounds.Width, 3);
                // The dialog's choice for the viewport mode is the one that keeps the object's size.
                using (var dialog = new BriveVik.Easymap.Controls.Dialogs.DlgEditMaszstab())
                    Assert.StartsWith("Objektgröße beibehalten", dialog.Pages.Cast<Control>().Single().Controls.Find("rbChangeViewport", true).Single().Text);
            }
        }

        /// <summary>
        /// The finish button must follow the scale field's text: disabled while it is empty,
        /// enabled again once a number is typed.
        /// </summary>
        [Fact]
        public void MassstabSetzensOkIsDisabledWhileTheScaleFieldIsEmptied()
        {
            // The dialog starts with 25000 as its scale, so the field holds a value before it is
            // emptied.
            using (var dialog = new BriveVik.Easymap.Controls.Dialogs.DlgEditMaszstab { Maßstab = 25000 })
            {
                // Show rather than ShowDialog, so the test goes on while the dialog is open.
                dialog.Show();
                // The user empties the scale field's text box and types a new scale.
                var box = dialog.Controls.Find("numMaszstab", true).Single().Controls.OfType<TextBox>().Single();
                box.Text = "";
                Assert.False(dialog.FinishButton.Enabled);
                box.Text = "5000";
                Assert.True(dialog.FinishButton.Enabled);
            }
        }

        /// <summary>
        /// Choosing the map in the toolbar's Auswahl list must make the map area the container's
        /// selection target.
        /// </summary>
        [Fact]
        public void TheMainWindowsAuswahlBoxListsThePagesMapAndMakesItTheMarkingLayer()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + MakeMap("auswahl")).CreateAndInsert(host.Zeichenflaeche));
                var area = host.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                // The toolbar's "Auswahl" box opened and the map chosen from its list.
                var form = (Form)doc.Form;
                // The combo box is a private field of the main form, read by reflection; it is
                // used as a ToolStripDropDownItem so its list can be opened and its items clicked.
                var box = (ToolStripDropDownItem)form.GetType().GetField("toolStripComboBoxSelectionTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                box.ShowDropDown();
                // The item whose Tag is the map area is the map's entry; PerformClick chooses it
                // as a user click would.
                box.DropDownItems.Cast<ToolStripItem>().Single(i => i.Tag == area).PerformClick();
                box.HideDropDown();
                // The map area itself becomes the selection target.
                Assert.Same(area, host.SelectionTarget);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// The Inhalt panel's check box, passed on twice through its node handler host, must hide
        /// the layer and then show it again.
        /// </summary>
        [Fact]
        public void ALayersCheckBoxInTheInhaltPanelHidesAndShowsTheLayer()
        {
            // The test's thread plays the program's UI thread, whose deferred actions (the Inhalt panel's tree) the Deferrer runs.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                Assert.True(new GeographicLayerFactory("Provider=MELRANIA;DSN=" + MakeMap("inhaltcheck")).CreateAndInsert(host.Zeichenflaeche));
                // The area layer is found among the page's geographic layers by its logical layer
                // being an area layer.
                var layer = host.Zeichenflaeche.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is ILogicalAreaLayer);
                // The pending actions are run after the map is inserted, so the Inhalt tree is
                // built with the new layer in it.
                BriveVik.Common.Deferrer.RunPendingActions();
                // The exact type test skips subclasses of InhaltExplorer, so only the plain Inhalt
                // panel is used.
                var explorer = doc.NodeManager.FindByType<InhaltExplorer>(false).First(e => e.GetType() == typeof(InhaltExplorer));
                // Each grid row is mapped to its tree node by the LTNode extension; rows without a
                // node give null and are skipped, and the first node whose item is the layer is
                // taken.
                var node = explorer.Grid.Rows.Cast<C1.Win.C1FlexGrid.Row>().Select(r => BriveVik.Easymap.Controls.TreeNodeExplorer.NodeExplorerExtensionMethods.LTNode(r)).First(n => n != null && n.Item == layer);
                // A click on the layer's check box, as the tree's node handler passes it on.
                var host2 = (BriveVik.Easymap.Controls.TreeNodeExplorer.INodeHandlerHost)explorer;
                // Each call flips visibility: the first hides the layer, the second shows it
                // again, so the two asserts prove the state flips both ways.
                host2.OnCheckChanged(node);
                Assert.False(layer.Visible);
                host2.OnCheckChanged(node);
                Assert.True(layer.Visible);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                // The Deferrer's thread id is restored after the document is closed.
                uiThread.SetValue(null, formerUiThread);
            }
        }

        /// <summary>
        /// The Rasterung nach Liste dialog is opened from the layer's and the map's command: a key
        /// is ticked, the dialog reopened to read the ticked keys, and the undo step's name
        /// checked.
        /// </summary>
        [Fact]
        public void RasterungNachListeOpensWithTheLayersMaskTickedAndItsStepReadsAsItsMenuItem()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                // The layer is inserted through the application's factory with the document set,
                // unlike the bare GeographicLayerFactory of the view-only tests.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + Path.Combine(Path.GetDirectoryName(MakeMap("masklist")), "areas.geojson") }.CreateAndInsert(host.Zeichenflaeche));
                var layer = host.Zeichenflaeche.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is ILogicalAreaLayer);
                // A "Rasterung nach Liste..." of the Inhalt's rows opened; in its dialog the list is read or edited, then closed.
                Action<BriveVik.Common.CommandSupport.Command, Action<BriveVik.Easymap.Controls.Dialogs.Hierarchical.DlgHierarchicalSelectionInsel, BriveVik.Common.Controls.TreeViews.TriStateTreeView>> open = (command, inDialog) =>
                {
                    using (var timer = new Timer { Interval = 50 })
                    {
                        timer.Tick += (s, e) =>
                        {
                            var dialog = Application.OpenForms.OfType<BriveVik.Easymap.Controls.Dialogs.Hierarchical.DlgHierarchicalSelectionInsel>().SingleOrDefault(d => d.Visible);
                            // Ticks before the dialog is visible return without stopping the
                            // timer, so polling goes on.
                            if (dialog == null)
                                return;
                            // The timer stops before the callback, so a callback that keeps the
                            // dialog open is not entered a second time.
                            timer.Stop();
                            inDialog(dialog, Descendants(dialog).OfType<BriveVik.Common.Controls.TreeViews.TriStateTreeView>().Single());
                        };
                        timer.Start();
                        command.ExecuteAsync((IWin32Window)doc.Form).Wait();
                    }
                };
                // Ticks the node whose tag reads 1 and clicks Fertig stellen; Single expects
                // exactly one such node in the flattened tree.
                Action<BriveVik.Easymap.Controls.Dialogs.Hierarchical.DlgHierarchicalSelectionInsel, BriveVik.Common.Controls.TreeViews.TriStateTreeView> tickTheSecondArea = (dialog, tree) =>
                {
                    tree.SetChecked(Nodes(tree.Nodes).Single(n => Convert.ToString(n.Tag) == "1"), CheckState.Checked);
                    dialog.FinishButton.PerformClick();
                };
                // The layer's row: the second area ticked, Fertig stellen; opened again, the dialog shows that mask.
                var layerCommand = layer.Commands.OfType<BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.LayerBased.CommandSetMaskByList>().Single();
                open(layerCommand, tickTheSecondArea);
                // ticked is filled inside the dialog callback and read after open returns.
                object[] ticked = null;
                open(layerCommand, (dialog, tree) =>
                {
                    // The keys are copied with ToArray while the dialog is still open, before
                    // Close.
                    ticked = dialog.PageHierachicalSelection.SelectedKeys.ToArray();
                    dialog.Close();
                });
                // Keys are compared as strings through Convert.ToString, so a numeric key 1 and
                // the text 1 both match.
                Assert.Equal(new[] { "1" }, ticked.Select(Convert.ToString));
                // The map's row: its step reads as its menu item, with the map's name.
                open(layer.GeographicArea.Commands.OfType<BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased.CommandSetMaskByList>().Single(), tickTheSecondArea);
                // The newest undo step, peeked from the undo stack, must be named by the map's
                // caption followed by the command's menu text.
                Assert.Equal(layer.GeographicArea.Caption + " Rasterung nach Liste...", doc.UndoManager.UndoContainers.Peek().Name);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// After switching the Markieren nach Liste dialog from a map with layers to one without
        /// offered layers, no layer and no ticked keys may remain from the first map.
        /// </summary>
        [Fact]
        public void MarkierenNachListeSwitchedToAMapWithoutOfferedLayersKeepsNoLayerOrKeysOfTheMapBefore()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                string json = Path.Combine(Path.GetDirectoryName(MakeMap("marknolayers")), "areas.geojson");
                // The same GeoJSON file is inserted twice onto the page, giving two separate maps.
                for (int i = 0; i < 2; i++)
                    Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(host.Zeichenflaeche));
                var maps = host.Zeichenflaeche.FindByType<GeographicArea>(false).ToArray();
                Assert.Equal(2, maps.Length);
                // The second map's layers hidden, so "Markieren nach Liste..." offers none of them.
                foreach (var hidden in maps[1].FindByType<GeographicLayer>(false))
                    hidden.Visible = false;
                object layerBefore = null, layerAfter = null;
                object[] keysBefore = null, keysAfter = null;
                // The same timer pattern as open above: the command's Wait blocks while the
                // dialog's loop delivers the ticks.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<BriveVik.Easymap.Controls.Dialogs.Hierarchical.DlgHierarchicalSelectionMark>().SingleOrDefault(d => d.Visible);
                        if (dialog == null)
                            return;
                        timer.Stop();
                        // The first map's areas all ticked, then the second map chosen in the map list.
                        var karten = Descendants(dialog).OfType<ComboBox>().Single(c => c.Name == "cbKarten");
                        var tree = Descendants(dialog).OfType<BriveVik.Common.Controls.TreeViews.TriStateTreeView>().Single();
                        // The first map is chosen before ticking, so the tree shows that map's
                        // areas.
                        karten.SelectedItem = maps[0];
                        foreach (var node in Nodes(tree.Nodes))
                            tree.SetChecked(node, CheckState.Checked);
                        // The layer and keys are read from the dialog's own state after ticking
                        // and again after the switch, both before the dialog is closed.
                        layerBefore = dialog.PageHierachicalSelection.SelectedLayer;
                        keysBefore = dialog.PageHierachicalSelection.SelectedKeys.ToArray();
                        karten.SelectedItem = maps[1];
                        layerAfter = dialog.PageHierachicalSelection.SelectedLayer;
                        keysAfter = dialog.PageHierachicalSelection.SelectedKeys.ToArray();
                        dialog.Close();
                    };
                    timer.Start();
                    // The command is built directly for the container rather than taken from a
                    // menu.
                    new BriveVik.Easymap.Controls.MapViewHelper.Markierung.Commands.CommandMarkierungNachListe(host).ExecuteAsync((IWin32Window)doc.Form).Wait();
                }
                // The before values show that the first map did offer a layer and keys, so the
                // null and empty values after come from the switch.
                Assert.NotNull(layerBefore);
                Assert.NotEmpty(keysBefore);
                // No layer of the second map is offered: neither the first map's layer nor its ticked keys remain.
                Assert.Null(layerAfter);
                Assert.Empty(keysAfter);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheRasterungNachListeAndMarkierenDialogsAreTitledAsTheirCommands()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + Path.Combine(Path.GetDirectoryName(MakeMap("listtitles")), "areas.geojson") }.CreateAndInsert(host.Zeichenflaeche));
                var layer = host.Zeichenflaeche.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is ILogicalAreaLayer);
                // The layer's "Rasterung nach Liste..." and Markieren opened: each dialog's title and heading read, then it is closed.
                var titles = new System.Collections.Generic.List<string>();
                // m_labelCaption is the wizard's private heading control, read by reflection so
                // its text can be set beside the window title.
                var heading = typeof(BriveVik.Common.Controls.Wizard.WizardDialog).GetField("m_labelCaption", BindingFlags.NonPublic | BindingFlags.Instance);
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // OfType with this type finds both dialogs, so one timer serves both
                        // commands in turn; it is never stopped, and each tick closes whichever
                        // dialog is visible.
                        var dialog = Application.OpenForms.OfType<BriveVik.Easymap.Controls.Dialogs.Hierarchical.DlgHierachicalSelection>().SingleOrDefault(d => d.Visible);
                        if (dialog == null)
                            return;
                        // Each entry reads as the title, a slash, then the heading.
                        titles.Add(dialog.Text + " / " + ((Control)heading.GetValue(dialog)).Text);
                        dialog.Close();
                    };
                    timer.Start();
                    layer.Commands.OfType<BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.LayerBased.CommandSetMaskByList>().Single().ExecuteAsync((IWin32Window)doc.Form).Wait();
                    new BriveVik.Easymap.Controls.MapViewHelper.Markierung.Commands.CommandMarkierungNachListe(host).ExecuteAsync((IWin32Window)doc.Form).Wait();
                }
                // The entries come in the order the two commands run.
                Assert.Equal(new[] { "Rasterung nach Liste / Rasterung nach Liste", "Markieren / Markieren" }, titles);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// A layer added to an open map must carry the map-based Rasterung nach Liste command in
        /// its own command list.
        /// </summary>
        [Fact]
        public void ALayerInsertedIntoAnOpenDocumentsMapHasTheMapsRasterungNachListeInItsMenu()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                string json = "Provider=GEOJSON;DSN=" + Path.Combine(Path.GetDirectoryName(MakeMap("newlayer")), "areas.geojson");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = json }.CreateAndInsert(host.Zeichenflaeche));
                GeographicArea map = host.Zeichenflaeche.FindByType<GeographicArea>(false).Single();
                // The layers present before are remembered so Except leaves only those the second
                // insertion adds.
                var before = map.FindByType<GeographicLayer>(false).ToArray();
                // A second layer inserted into the open map: its menu carries the map's commands, as in a document opened from file.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = json }.CreateAndInsert(map));
                var layer = map.FindByType<GeographicLayer>(false).Except(before).First(l => l.LogicalLayer is ILogicalAreaLayer);
                // Exactly one map-based CommandSetMaskByList must be among the new layer's
                // commands.
                Assert.Single(layer.Commands.OfType<BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased.CommandSetMaskByList>());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// A GeoJSON file dropped onto the open map must add at least one layer to that map.
        /// </summary>
        [Fact]
        public void AGeoJsonFileDroppedOntoAnOpenDocumentsMapIsInsertedAsALayer()
        {
            EMDocument doc = NewDocumentShown();
            try
            {
                EasyMapContainerCtrl host = doc.ActivePage.MapContainer;
                string json = Path.Combine(Path.GetDirectoryName(MakeMap("filedrop")), "areas.geojson");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(host.Zeichenflaeche));
                GeographicArea map = host.Zeichenflaeche.FindByType<GeographicArea>(false).Single();
                int before = map.FindByType<GeographicLayer>(false).Count();
                // The file manager drags the file as a file list (FileDrop); it is dropped onto the middle of the map.
                var data = new DataObject(DataFormats.FileDrop, new[] { json });
                var b = map.Location.Bounds;
                // The centre of the map's bounds, in page coordinates, becomes container pixels
                // and then screen pixels, as drag events expect.
                PointF p = host.Zeichenflaeche.CompositeTransform.TransformPoint(new PointF(b.X + b.Width / 2, b.Y + b.Height / 2));
                System.Drawing.Point screen = host.PointToScreen(new System.Drawing.Point((int)p.X, (int)p.Y));
                // Copy and Link are allowed, and Copy is the starting effect.
                var e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy | DragDropEffects.Link, DragDropEffects.Copy);
                typeof(Control).GetMethod("OnDragOver", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { e });
                Assert.NotEqual(DragDropEffects.None, e.Effect);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { e });
                // Any increase passes; how many layers one file adds is not fixed here.
                Assert.True(map.FindByType<GeographicLayer>(false).Count() > before);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Flattens a tree depth first: each node comes before its children, at any depth.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>
        /// The same depth-first flattening for controls; the parent itself is not included.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// A press that an element handles must capture it; the release then reaches that element
        /// once and frees the capture.
        /// </summary>
        [Fact]
        public void AnElementThatTakesTheMousePressGetsTheReleaseAndLetsTheMouseGo()
        {
            using (var form = new Form { Width = 400, Height = 300 })
            using (var host = new WindowlessHostControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(host);
                form.Show();
                Application.DoEvents();
                // An element in the middle of the view that takes the press, as an add-in's element does by setting Handled.
                var view = host.Root.Viewport.Bounds;
                var element = new WindowlessComponent();
                host.Root.AddChild(element, new ParallelogramF(new RectangleF(view.X + view.Width / 4, view.Y + view.Height / 4, view.Width / 2, view.Height / 2)));
                element.MouseDown += (s, e) => e.Handled = true;
                int releases = 0;
                element.MouseUp += (s, e) => releases++;
                // The element's pivot, transformed into host pixels, is where the click lands.
                PointF middle = host.Root.CompositeTransform.TransformPoint(element.Location.Pivot);
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)middle.X, (int)middle.Y, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { click });
                // The capture is checked between press and release, while the press is in
                // progress.
                Assert.Same(element, host.CapturedComponent);
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { click });
                // Exactly one release reaches the element, and after it no component is captured.
                Assert.Equal(1, releases);
                Assert.Null(host.CapturedComponent);
            }
        }

        /// <summary>
        /// The route tool's command must be visible with the pro licence and hidden without it.
        /// </summary>
        [Fact]
        public void RouteToolIsOfferedWithTheProLicenceOnly()
        {
            using (var view = new MapView())
            {
                // The route command is the single command of its type among the view's commands.
                var route = view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Pro.CommandStartCalcRouteModeMode>().Single();
                var app = BriveVik.Easymap.App.EMApplication.Create();
                try
                {
                    app.IsPro = true;
                    // Update is called after each IsPro change, and Visible is read after it.
                    route.Update();
                    Assert.True(route.Visible);
                }
                finally
                {
                    // IsPro is reset in finally, so the pro setting does not carry into later
                    // tests even when the assert fails.
                    app.IsPro = false;
                }
                route.Update();
                Assert.False(route.Visible);
            }
        }
    }
}
