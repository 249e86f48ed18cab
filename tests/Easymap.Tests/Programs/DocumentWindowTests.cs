using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.Controls.FileDialogs.UI;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Dialogs.ToolbarAnpassen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Programs
{
    /// <summary>
    /// Jobs of a document's main window: the open dialog, a layer's table, the panels of the Fenster menu, the
    /// Diagnose menu.
    /// </summary>
    public class DocumentWindowTests
    {
        /// <summary>
        /// The licence check stays in force; the document is made by the step the application runs once
        /// the check has passed: a new main window with a new document (EMApplication.CreateInNewForm).
        /// </summary>
        private static EMDocument NewDocument()
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Current ?? EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private static Command NewCommand(string typeName, params object[] args)
        {
            Type t = typeof(EMApplication).Assembly.GetType(typeName);
            return (Command)Activator.CreateInstance(t, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
        }

        private static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).First();
        }

        [Fact]
        public void TheOpenDialogListsTheRecentFilesAndBrowsesTheFileSystem()
        {
            string recent = Path.Combine(Path.GetTempPath(), "recent" + Guid.NewGuid().ToString("N") + ".empx");
            File.WriteAllText(recent, "");
            EMDocument doc = NewDocument();
            try
            {
                // Datei > Öffnen, as the open command sets up its arguments (FileDialog.ShowOpenFileDialog
                // shows the same dialog modally).
                var mru = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList();
                mru.AddFile(recent);
                var args = new OpenFileDialogArgs { Filter = EMApplication.Current.OpenFileFormats.Filter, DefaultExtension = ".empx", MRUList = mru };
                using (FileOpenOrSaveDialog dlg = FileOpenOrSaveDialog.CreateOpen(args))
                {
                    dlg.Show((IWin32Window)doc.Form);
                    for (int i = 0; i < 100 && !Find(dlg, "btnLocal").Enabled; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    Control lastFiles = Find(dlg, "lastFiles");
                    Assert.False(Find(lastFiles, "lblMsgError").Visible);
                    var list = (ListView)Find(lastFiles, "listView1");
                    Assert.Contains(list.Items.Cast<ListViewItem>(), item => item.Text.StartsWith(Path.GetFileNameWithoutExtension(recent)));
                    // Durchsuchen (the system's file dialog) can be clicked.
                    Assert.True(Find(dlg, "btnLocal").Enabled);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(recent);
            }
        }

        [Fact]
        public void ALayersTableOpensWithItsElements()
        {
            string json = Path.Combine(Path.GetTempPath(), "layertable" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            EMDocument doc = NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First();

                // Tabelle anzeigen on the layer.
                NewCommand("BriveVik.Easymap.App.ControlUI.SpecialCommands.CommandOpenGeographicLayerTable", layer, doc)
                    .ExecuteAsync((IWin32Window)doc.Form).Wait();

                GridControl grid = doc.FindTypedObject(typeof(GridControl), false).Cast<GridControl>().Single();
                Assert.Same(layer, grid.DataSource);
                Assert.Equal(2, ((System.ComponentModel.IListSource)grid.DataSource).GetList().Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(json);
            }
        }

        [Fact]
        public void TheContentViewListsAPageAndAMapAddedLaterAndDropsItWhileDeleted()
        {
            string json = Path.Combine(Path.GetTempPath(), "contentview" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""}," +
                @"""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            EMDocument doc = NewDocument();
            try
            {
                var explorer = doc.FindTypedObject(typeof(InhaltExplorer), false).Cast<InhaltExplorer>().First();
                BriveVik.Common.Deferrer.RunPendingActions();
                // Einfügen > Neues Blatt, then a map on the new page.
                var insertPage = (Command)doc.Form.GetType().GetField("cmdInsertPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                insertPage.ExecuteAsync((IWin32Window)doc.Form).Wait();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));

                Assert.NotNull(explorer.FindNode(sheet));
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First();
                Assert.NotNull(explorer.FindNode(layer));
                // Its row hands back its node, as the view's drawing and clicks read it.
                var node = explorer.FindNode(layer);
                Assert.Same(node, BriveVik.Easymap.Controls.TreeNodeExplorer.NodeExplorerExtensionMethods.LTNode(node.Node.Row));

                // The map deleted as the sheet's Löschen deletes it, then Rückgängig.
                DocumentHelper.DeleteComponents(doc, new[] { layer });
                Assert.Null(explorer.FindNode(layer));
                doc.UndoManager.Undo();
                Assert.NotNull(explorer.FindNode(layer));
                // The analyses' view beside it has a caption of its own.
                Assert.NotEqual(explorer.Caption, doc.FindTypedObject(typeof(AnalysenExplorer), false).Cast<AnalysenExplorer>().Single().Caption);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(json);
            }
        }

        [Fact]
        public void ARightClickOnALayersRowInTheContentViewShowsTheLayersMenu()
        {
            string json = Path.Combine(Path.GetTempPath(), "contentmenu" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""}," +
                @"""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            // The test's thread plays the program's UI thread, the only one whose deferred actions (the view's rows)
            // the Deferrer queues; an earlier test may have touched it first on another.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            EMDocument doc = NewDocument();
            try
            {
                var explorer = doc.FindTypedObject(typeof(InhaltExplorer), false).Cast<InhaltExplorer>().First();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);

                // A right click on the label of the layer's row.
                BriveVik.Common.Deferrer.RunPendingActions();
                explorer.AutoShowNode(layer);
                var node = explorer.FindNode(layer);
                var grid = explorer.Grid;
                System.Drawing.Rectangle cell = grid.GetCellDisplayRect(node.Node.Row.Index, grid.Tree.Column);
                var click = new MouseEventArgs(MouseButtons.Right, 1, cell.Left + (node.Node.Level + 1) * grid.Tree.Indent + 2 * BriveVik.Easymap.Controls.TreeNodeExplorer.LTComponentNode.CheckImageWidth + 4, cell.Top + cell.Height / 2, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });

                // The menu shown is the layer's own, as the map view shows it (the panel's control UI keeps the last one).
                var ui = doc.ControlUIManager.ControlUIs.Cast<object>().Single(u => u.GetType() == typeof(BriveVik.Easymap.App.ControlUI.InhaltExplorerControlUI));
                object lifetime = ui.GetType().GetField("m_ContextMenuLifetimeMgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
                Assert.NotNull(lifetime);
                var last = (WeakReference<IDisposable>)lifetime.GetType().GetField("_LastCtxMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lifetime);
                Assert.True(last.TryGetTarget(out IDisposable shown));
                var menu = ((BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu)shown).ContextMenu;
                Assert.True(menu.Visible);
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == "Kartenexport");
                menu.Close();
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                uiThread.SetValue(null, formerUiThread);
                File.Delete(json);
            }
        }

        [Fact]
        public void TheToolbarResetLeavesHiddenTheButtonsAPlugInShowsOnlyInItsMode()
        {
            // The district plugin (in the program's configuration) puts its assignment mode's button and level list on
            // the toolbar, shown only in that mode.
            var plugin = (IEMPlugin)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPlugin"), true);
            EMPluginManager plugins = (EMApplication.Current ?? EMApplication.Create()).Plugins;
            plugin.Initialize(plugins);
            // The test's thread plays the program's UI thread, the only one whose deferred actions (the plugin's
            // attach to the new window) the Deferrer queues; an earlier test may have touched it first on another.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            EMDocument doc = NewDocument();
            try
            {
                BriveVik.Common.Deferrer.RunPendingActions();
                var form = (Form)doc.Form;
                var bar = (ToolStrip)form.GetType().GetProperty("MainToolStrip").GetValue(form);
                ToolStripItem[] pluginItems = bar.Items.Cast<ToolStripItem>().Where(i => ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(form, i)).ToArray();
                Assert.NotEmpty(pluginItems);
                Assert.All(pluginItems, i => Assert.False(i.Available));

                // Fenster > Symbolleiste zurücksetzen (without a calling window nothing is asked).
                Command reset = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarResetCommand", new System.ComponentModel.Container());
                reset.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reset, form);
                reset.ExecuteAsync((IExecutionContext)null).Wait();

                Assert.All(pluginItems, i => Assert.False(i.Available));
                Assert.True(bar.Items["toolEditUndo"].Available);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                EMApplication.Current.CloseDocument(doc, false);
                plugin.UnInitialize(plugins);
            }
        }

        [Fact]
        public void TheToolbarResetRemovesTheButtonTheToolbarDialogAdded()
        {
            EMDocument doc = NewDocument();
            var timer = new Timer { Interval = 300 };
            try
            {
                var form = (Form)doc.Form;
                var bar = (ToolStrip)form.GetType().GetProperty("MainToolStrip").GetValue(form);
                int buttons = bar.Items.Count;
                // Fenster > Symbolleiste > bearbeiten: a command not on the toolbar ticked, OK.
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<DlgToolbarAnpassen>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    timer.Stop();
                    var list = Descendants(dlg).OfType<ListView>().First();
                    list.Items.Cast<ListViewItem>().First(i => !i.Checked && ((Entry)i.Tag).EntrySource == EntrySources.Command).Checked = true;
                    ((Button)dlg.AcceptButton).PerformClick();
                };
                timer.Start();
                Command edit = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarEditCommand", new System.ComponentModel.Container());
                edit.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(edit, form);
                edit.ExecuteAsync(form).Wait();
                Assert.Equal(buttons + 1, bar.Items.Count);

                // Fenster > Symbolleiste zurücksetzen (without a calling window nothing is asked).
                Command reset = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarResetCommand", new System.ComponentModel.Container());
                reset.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reset, form);
                reset.ExecuteAsync((IExecutionContext)null).Wait();
                Assert.Equal(buttons, bar.Items.Count);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void TheObjectsPanelClosedAndOpenedAgainIsOnePanel()
        {
            EMDocument doc = NewDocument();
            try
            {
                var form = (Form)doc.Form;
                var docking = (IDockingManager)form.GetType().GetProperty("DockingManager").GetValue(form);
                Func<int> panels = () => docking.Contents.Cast<IDockingContent>().Count(c => c.Control is MapObjectToolbox);
                Command show = NewCommand("BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster.ShowObjektfensterCommand", new System.ComponentModel.Container());
                show.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(show, form);
                Assert.Equal(1, panels());

                // Fenster > Objekte: closes the panel, then opens it again.
                show.ExecuteAsync(form).Wait();
                Assert.Equal(0, panels());
                show.ExecuteAsync(form).Wait();
                Assert.Equal(1, panels());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APageCopiedAndPastedIntoAnotherDocumentBecomesTheSheetOfItsNewPage()
        {
            EMDocument source = NewDocument();
            EMDocument target = NewDocument();
            try
            {
                Paper sheet = source.ActivePage.MapContainer.Zeichenflaeche;
                sheet.AddChild(new BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect(), new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(2, 2, 8, 6)));
                // Bearbeiten > Kopieren on the page, Einfügen in the other document's content view.
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(source, sheet);
                int pages = target.FindTypedObject(typeof(MapView), false).Count();
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.PasteAsNewPage(target);

                MapView page = target.FindTypedObject(typeof(MapView), false).Cast<MapView>().Last();
                Assert.Equal(pages + 1, target.FindTypedObject(typeof(MapView), false).Count());
                Paper pasted = Assert.Single(page.MapContainer.Root.Childs.OfType<Paper>());
                Assert.Same(pasted, page.MapContainer.Zeichenflaeche);
                Assert.Single(pasted.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect>());
            }
            finally
            {
                EMApplication.Current.CloseDocument(target, false);
                EMApplication.Current.CloseDocument(source, false);
            }
        }

        [Fact]
        public void TheActivePagesMenusStandInTheMainMenu()
        {
            EMDocument doc = NewDocument();
            try
            {
                var form = (Form)doc.Form;
                var edit = (ToolStripMenuItem)form.MainMenuStrip.Items["mnuEdit"];
                Func<int> copies = () => edit.DropDownItems.Cast<ToolStripItem>().Count(i => i.Text == "Kopieren");
                Assert.Equal(1, copies());
                Assert.Contains(((ToolStripMenuItem)form.MainMenuStrip.Items["mnuView"]).DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Lineal anzeigen");

                // Einfügen > Seite, then back to the first page: the menus are those of one page.
                MapView first = doc.ActivePage;
                var insertPage = (Command)form.GetType().GetField("cmdInsertPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                insertPage.ExecuteAsync(form).Wait();
                Assert.NotSame(first, doc.ActivePage);
                Assert.Equal(1, copies());
                doc.ActivePage = first;
                Assert.Equal(1, copies());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APlugInsDataExportStandsInTheExportMenu()
        {
            EMDocument doc = NewDocument();
            var plugin = new BriveVik.Easymap.MSOfficeInterop.DataExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            try
            {
                // Datei > Exportieren, opened.
                var export = (ToolStripMenuItem)doc.Form.GetType().GetField("exportToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                export.ShowDropDown();
                Assert.Contains(export.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Daten exportieren");
                export.HideDropDown();
            }
            finally
            {
                plugin.UnInitialize(EMApplication.Current.Plugins);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheDiagnoseUndoCommandsServeTheUndoEntries()
        {
            EMDocument doc = NewDocument();
            try
            {
                // An undo entry: a new query.
                DocumentHelper.CreateEMViewAsync(doc, new BriveVik.Easymap.App.DataManager.EMView(doc), false).Wait();
                // Extras opened.
                var extras = (ToolStripMenuItem)doc.Form.GetType().GetField("extrasToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                extras.ShowDropDown();
                var diagnose = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuExtrasDiagnose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                ToolStripItem clear = diagnose.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(g => g.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == "Rückgängig-Liste leeren");
                Assert.True(clear.Enabled);
                extras.HideDropDown();
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheSettingsAggregationTabShowsTheTerritorySettings()
        {
            EMDocument doc = NewDocument();
            try
            {
                // Extras > Einstellungen, as the command hands the settings to the dialog.
                doc.DocumentSettings.AggregationSettings = BriveVik.Easymap.Aggregation.AggregationGlobalSettings.Instance;
                using (var dlg = new BriveVik.Easymap.App.Dialogs.AppInfo.AppSettingsWizard { GlobalSettings = doc.DocumentSettings })
                {
                    var grids = (PropertyGrid[])dlg.GetType().GetField("m_grids", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    Assert.Same(BriveVik.Easymap.Aggregation.AggregationGlobalSettings.Instance, grids.Last().SelectedObject);
                    Assert.Same(doc.DocumentSettings, grids.First().SelectedObject);
                }
            }
            finally
            {
                doc.DocumentSettings.AggregationSettings = null;
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheShownMainWindowsMenuLiesBelowItsCaption()
        {
            EMDocument doc = NewDocument();
            try
            {
                var form = (Form)doc.Form;
                form.Show();
                // The X server places the window and its client area in its own time.
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (wait.ElapsedMilliseconds < 1000)
                    Application.DoEvents();
                // The menu's top on the screen lies inside the window, below the caption the form paints.
                Assert.True(form.MainMenuStrip.PointToScreen(System.Drawing.Point.Empty).Y > form.Top);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheDiagnoseMenuListsItsCommands()
        {
            EMDocument doc = NewDocument();
            try
            {
                var diagnose = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuExtrasDiagnose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                var groups = diagnose.DropDownItems.OfType<ToolStripMenuItem>().ToList();
                Assert.Contains(groups, g => g.Text == "Information");
                Assert.True(groups.Sum(g => Math.Max(1, g.DropDownItems.Count)) > 20);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
