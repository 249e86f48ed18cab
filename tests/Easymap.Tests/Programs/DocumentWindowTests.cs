/*
 * Drives a document's main window through reflection and simulated input, and checks what the user
 * would see: the open dialog, a layer's table window with editing, sorting and undo, docking
 * arrangements, the content view, clipboard pastes, toolbar customisation, plug-in menus, the
 * settings dialog and the Diagnose menu. Each test makes its own document through NewDocument,
 * which invokes the application's non-public window-creation step on the one application object
 * the tests share. Each test closes its document without saving in a finally block and deletes the
 * temporary files it wrote. Modal dialogs are answered from a WinForms Timer, whose Tick runs on
 * the UI thread while the dialog's modal loop dispatches messages, so the blocking call that
 * opened the dialog can return. Helpers that several tests share build a three-row imported table
 * and its window, click grid cells by calling protected mouse handlers, paste a copied rectangle
 * and walk a control's descendants.
 */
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
            // The method is looked up by name with NonPublic and Instance flags, so GetMethod
            // returns null if no such non-public instance method exists, and the Invoke below then
            // throws a NullReferenceException before any document is made.
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                // Current is used when an earlier test already created the application, so every
                // test in the process works on one application object and its Documents list. The
                // two trailing booleans go to the non-public method positionally, in the order of
                // its parameters.
                return (EMDocument)create.Invoke(EMApplication.Current ?? EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps whatever CreateInNewForm throws in a TargetInvocationException;
                // throwing the inner exception lets xUnit report the real error and its type
                // instead of the reflection wrapper.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Creates one of the application's command classes from its full type name, with flags
        /// that let a non-public constructor be chosen. The args must match the parameters of one
        /// constructor, or CreateInstance throws MissingMethodException. An unknown name makes
        /// GetType return null, and CreateInstance then throws ArgumentNullException.
        /// </summary>
        private static Command NewCommand(string typeName, params object[] args)
        {
            Type t = typeof(EMApplication).Assembly.GetType(typeName);
            return (Command)Activator.CreateInstance(t, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
        }

        /// <summary>
        /// Searches the whole subtree, because searchAllChildren is true, for controls with the
        /// given Name and returns the first one. First throws InvalidOperationException when
        /// nothing matches, so a renamed designer control fails the test at this call.
        /// </summary>
        private static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true).First();
        }

        /// <summary>
        /// Shows the open dialog modelessly so the test can inspect it while it runs, then checks
        /// that a file put into its recent-files list is listed and that Durchsuchen becomes
        /// clickable.
        /// </summary>
        [Fact]
        public void TheOpenDialogListsTheRecentFilesAndBrowsesTheFileSystem()
        {
            // A new Guid in the name keeps runs and tests from sharing the file. The file stays
            // empty because the dialog only has to list it, not read it.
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
                    // Show, unlike ShowDialog, returns at once, so the test keeps control of the
                    // thread and must pump messages itself while the dialog loads.
                    dlg.Show((IWin32Window)doc.Form);
                    // Polls at most 100 times, 20 ms apart, which is about two seconds plus
                    // processing time, until btnLocal is enabled. If it never is, the loop simply
                    // ends and the assertion on btnLocal below fails. Find is called anew on each
                    // pass.
                    for (int i = 0; i < 100 && !Find(dlg, "btnLocal").Enabled; i++)
                    {
                        // DoEvents lets the dialog process its queued messages between the checks,
                        // since nothing else pumps them on this thread.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    // The recent-files panel is located once and then searched for its own
                    // controls, so the names below are looked up inside that panel only.
                    Control lastFiles = Find(dlg, "lastFiles");
                    // The panel's error label is checked first, so a failed load shows up as its
                    // own assertion and not only as a missing list entry.
                    Assert.False(Find(lastFiles, "lblMsgError").Visible);
                    var list = (ListView)Find(lastFiles, "listView1");
                    // The match uses StartsWith on the name without extension, so an item whose
                    // text holds more after the name, such as the extension, is still found. A
                    // file named recentabc.empx is found by an item reading recentabc or
                    // recentabc.empx.
                    Assert.Contains(list.Items.Cast<ListViewItem>(), item => item.Text.StartsWith(Path.GetFileNameWithoutExtension(recent)));
                    // Durchsuchen (the system's file dialog) can be clicked.
                    Assert.True(Find(dlg, "btnLocal").Enabled);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the document does not stay open in the
                // application that the next test reuses. The false closes without saving.
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(recent);
            }
        }

        /// <summary>
        /// Lets a timer click through both the modal open dialog and the system file dialog that
        /// its Durchsuchen opens, then checks that the file picked there becomes the open dialog's
        /// result.
        /// </summary>
        [Fact]
        public void AFileChosenThroughDurchsuchenIsTheOpenDialogsChoice()
        {
            // The file alone in its folder: Mono's file dialog lists the folder (a full temp folder makes its list's
            // pixmap too large for the X server, BadAlloc).
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "easymap-test-browse-" + Guid.NewGuid().ToString("N"))).FullName, "browse.empx");
            File.WriteAllText(file, "");
            EMDocument doc = NewDocument();
            // Datei > Öffnen: Durchsuchen once the dialog is ready, then Öffnen in the system's file dialog (the file named
            // in it); either again while its dialog stays (should Mono's file dialog fail to paint, it ends without enabling
            // the open dialog again), and the dialogs are given up after a while.
            int ticks = 0, clicked = -10;
            // ticks counts 300 ms ticks. clicked holds the tick of the last click and starts at
            // -10, so the first test ticks - clicked >= 5 gives 0 - (-10) = 10 and passes at once.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The last visible modal form in OpenForms is taken as the one in front: the open
                // dialog at first, and the system's file dialog once Durchsuchen has opened it.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                // ++ticks runs only when a modal form is up, because && stops at a null top. After
                // 60 counted ticks, about 18 s, the dialog in front is cancelled, so a stuck
                // dialog ends its modal loop and the test fails on its assertion instead of
                // hanging.
                if (top != null && ++ticks > 60)
                    top.DialogResult = DialogResult.Cancel;
                else if (top is FileOpenOrSaveDialog && ticks - clicked >= 5 && Find(top, "btnLocal").Enabled)
                {
                    // Recording the tick keeps clicks at least five ticks, 1.5 s, apart, so a
                    // dialog has time to react before it is clicked again.
                    clicked = ticks;
                    top.Enabled = true;
                    // BeginInvoke posts the click so that it runs after this Tick handler has
                    // returned. The modal loop the click starts is then not nested inside the
                    // handler.
                    top.BeginInvoke(new Action(() => ((Button)Find(top, "btnLocal")).PerformClick()));
                }
                else if (top != null && !(top is FileOpenOrSaveDialog) && ticks - clicked >= 5)
                {
                    // Any other modal form in front is handled as the system's file dialog and
                    // gets the same five-tick spacing.
                    clicked = ticks;
                    // The AcceptButton of the system dialog is pressed; the folder and file name
                    // given through the args are already filled in, so nothing has to be typed.
                    top.BeginInvoke(new Action(() => ((Button)top.AcceptButton).PerformClick()));
                }
            };
            try
            {
                // The timer starts before the blocking call, because ShowOpenFileDialog does not
                // return until a dialog is answered, and the ticks are delivered by the modal loop
                // meanwhile.
                timer.Start();
                // InitialDirectory and Filename point the system dialog at the folder and the lone
                // file in it, so accepting it chooses that file.
                var args = new OpenFileDialogArgs { Parent = (IWin32Window)doc.Form, Filter = EMApplication.Current.OpenFileFormats.Filter, DefaultExtension = ".empx",
                    InitialDirectory = Path.GetDirectoryName(file), Filename = Path.GetFileName(file), MRUList = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList() };
                // OK comes back only if the answer of the system dialog reached the open dialog
                // and closed it. The false is passed to ShowOpenFileDialog as it stands.
                Assert.Equal(DialogResult.OK, BriveVik.Common.Controls.FileDialogs.FileDialog.ShowOpenFileDialog(args, false));
                // args.Filename went in as the bare name browse.empx and must come back as the
                // full path, which shows that the call stored the chosen file in the same args
                // object.
                Assert.Equal(file, args.Filename);
            }
            finally
            {
                // The timer is disposed first, so no tick acts on dialogs while the document
                // closes.
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                // Deleting recursively removes the temporary folder together with the file in it.
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        /// <summary>
        /// Loads a GeoJSON file with two features as a map layer, runs Tabelle anzeigen, and checks
        /// that one grid opens, bound to the layer, with a row per feature.
        /// </summary>
        [Fact]
        public void ALayersTableOpensWithItsElements()
        {
            string json = Path.Combine(Path.GetTempPath(), "layertable" + Guid.NewGuid().ToString("N") + ".geojson");
            // Two unit squares in degrees, keys A and B, side by side; the row count of 2 asserted
            // below comes from these two features.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            EMDocument doc = NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The connection string names the GEOJSON provider and the temporary file as its
                // DSN. CreateAndInsert returning true is asserted, so a failed load stops the test
                // here and not at a later lookup.
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));
                // First throws when no geographic layer is on the sheet, which would also mean the
                // insert did not take.
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First();

                // Tabelle anzeigen on the layer.
                NewCommand("BriveVik.Easymap.App.ControlUI.SpecialCommands.CommandOpenGeographicLayerTable", layer, doc)
                    .ExecuteAsync((IWin32Window)doc.Form).Wait();

                // Single fails if the document has no grid or more than one, so this also checks
                // that exactly one table window was opened.
                GridControl grid = doc.FindTypedObject(typeof(GridControl), false).Cast<GridControl>().Single();
                // Assert.Same requires the layer object itself as the grid's DataSource, not a
                // copy of its data.
                Assert.Same(layer, grid.DataSource);
                // The layer is read through IListSource; GetList().Count is the number of rows, 2
                // for the two features.
                Assert.Equal(2, ((System.ComponentModel.IListSource)grid.DataSource).GetList().Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(json);
            }
        }

        /// <summary>
        /// Copies the rows of a layer's table window, pastes them on the page, and checks that the
        /// pasted text element keeps the umlaut of a column header.
        /// </summary>
        [Fact]
        public void RowsCopiedFromATableWindowArePastedOnThePageWithTheirUmlauts()
        {
            string json = Path.Combine(Path.GetTempPath(), "umlauts" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""}," +
                @"""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            EMDocument doc = NewDocument();
            try
            {
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));
                // The filter takes the geographic layer whose logical layer is an
                // ILogicalAreaLayer; First throws if the polygon file produced none.
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                NewCommand("BriveVik.Easymap.App.ControlUI.SpecialCommands.CommandOpenGeographicLayerTable", layer, doc)
                    .ExecuteAsync((IWin32Window)doc.Form).Wait();
                GridControl grid = doc.FindTypedObject(typeof(GridControl), false).Cast<GridControl>().Single();

                // The table window's Kopieren (its rows under their headers, "Fläche" among them), then Bearbeiten > Einfügen
                // on the page: a text element.
                ((ToolStripItem)typeof(GridControl).GetField("toolCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)).PerformClick();
                ((Command)doc.Form.GetType().GetField("cmdEditPaste", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).ExecuteAsync((IWin32Window)doc.Form).Wait();
                // Single requires that the paste produced exactly one text element among the
                // sheet's children.
                var text = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>().Single();
                // The GeoJSON properties hold only KEY, so Fläche must be a header the table
                // window adds itself; finding it with its ä shows the non-ASCII text survived the
                // clipboard.
                Assert.Contains("Fläche", text.Text);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(json);
            }
        }

        /// <summary>
        /// A table Filialen (Name, Umsatz: Nord 150, Sued 80, West 300) brought in with Daten > Importieren (XML), the
        /// table as the import wizard makes it (ImportWizard.CreateDataSource), shown in its window; gives the window.
        /// </summary>
        private static GridControl ShowImportedTable(EMDocument doc, string xml, out BriveVik.Easymap.App.DataManager.EMDataSource table)
        {
            // The three rows are built in memory first. The whole numbers 150, 80 and 300 land in
            // a double column, which is why the tests compare against 150.0, 80.0 and 300.0.
            var data = new System.Data.DataTable("Filialen");
            data.Columns.Add("Name", typeof(string));
            data.Columns.Add("Umsatz", typeof(double));
            data.Rows.Add("Nord", 150);
            data.Rows.Add("Sued", 80);
            data.Rows.Add("West", 300);
            // WriteSchema puts the column types into the XML file, so the provider can read Umsatz
            // back as a number and Name as text.
            new System.Data.DataSet("Daten") { Tables = { data } }.WriteXml(xml, System.Data.XmlWriteMode.WriteSchema);
            ((Form)doc.Form).Show();
            // The provider reads the file by its path and the table name Filialen. The source is
            // tied to the document's DataManager before it is registered below.
            table = new BriveVik.Easymap.App.DataManager.EMDataSource(new BriveVik.Data.Providers.XMLDataProvider.XMLDataProvider { Filename = xml, TableName = "Filialen" })
                { DataManager = doc.DataManager, PersistData = true, Caption = "Filialen" };
            // Generates the source's columns, which the tests then look up by name as
            // table.Columns["Name"] and table.Columns["Umsatz"].
            table.AutoGenerateColumns();
            // Asserting here makes a failed load of the XML file fail inside the helper instead of
            // as a missing grid later.
            Assert.NotNull(table.InnerDataSource);
            // The table is registered with the document before its view is shown.
            doc.CreateNewDataSource(table);
            // GetAwaiter().GetResult() waits synchronously and rethrows the task's own exception
            // rather than an AggregateException, as Wait would.
            BriveVik.Easymap.App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(null, doc, table).GetAwaiter().GetResult();
            // Single requires exactly one grid among the components bound to the table, which is
            // the window just shown.
            return doc.FindBoundComponents(table, null, typeof(GridControl)).OfType<GridControl>().Single();
        }

        /// <summary>A click on a cell of the table window (a row header in column 0).</summary>
        private static void ClickCell(GridControl grid, int row, int col)
        {
            // GetCellRect gives the cell in the grid's client coordinates; the click goes to its
            // centre, so a cell at X 100 and width 60 is clicked at X 130.
            var cell = grid.Grid.GetCellRect(row, col);
            // The last argument, 0, is the wheel delta; the click count is 1.
            var e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            // The protected handlers of Control are invoked directly, in the order down, up,
            // click, so no real mouse or focus is needed. The tests that open a header menu raise
            // click before up instead.
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.Grid, new object[] { e });
        }

        /// <summary>
        /// Checks that a value typed into a table window lands in the clicked record as one undo
        /// step, that Rückgängig restores it, and that Zeilen löschen removes the record whose row
        /// header was clicked.
        /// </summary>
        [Fact]
        public void AValueTypedInATableWindowIsWrittenToTheClickedRowAndZeilenLoeschenDeletesTheClickedRow()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                // Rows.Fixed is the number of header rows, so grid row first shows Nord, first + 1
                // Sued and first + 2 West, in import order. GetColumnIndex maps a column name to
                // its grid column.
                int first = flex.Rows.Fixed, umsatz = grid.GetColumnIndex("Umsatz");
                // The lambda only binds the grid, so the clicks below read as row and column.
                Action<int, int> click = (row, col) => ClickCell(grid, row, col);

                // A click on Sued's Umsatz, 999 typed, Enter: Sued holds 999, in one step that Rückgängig takes back.
                int steps = doc.UndoManager.UndoContainers.Count;
                // The click moves the grid's current row to Sued before the editor opens.
                click(first + 1, umsatz);
                // StartEditing returns false if no editor could be opened; the text is then
                // replaced, and FinishEditing commits it.
                Assert.True(flex.StartEditing(first + 1, umsatz));
                flex.Editor.Text = "999";
                Assert.True(flex.FinishEditing());
                // The table is read record by record; index 1 is Sued, so 999 must stand there and
                // only there.
                Assert.Equal(new object[] { 150.0, 999.0, 300.0 }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Umsatz"], i]));
                // One more undo container than before the click shows that the edit was recorded
                // once.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                ((ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                // After Rückgängig Sued holds 80 again and Nord and West were not touched.
                Assert.Equal(new object[] { 150.0, 80.0, 300.0 }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Umsatz"], i]));

                // West's row header clicked, then Zeilen löschen: West goes.
                click(first + 2, 0);
                // Column 0 is the row header, so the click before this made West the current
                // record; the navigator's delete item removes the current record.
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorDeleteItem"].PerformClick();
                // Nord and Sued remain, in their original order.
                Assert.Equal(new object[] { "Nord", "Sued" }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Name"], i]));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that Standardanordnung 2 docks the table window into the same docking zone as the
        /// explorer and toolbox panels.
        /// </summary>
        [Fact]
        public void StandardanordnungZweiMovesTheTableWindowIntoTheZoneOfTheExplorers()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out _);
                var frm = (IEMMainForm)doc.Form;
                // Fenster > Standardanordnung 2: the table's windows join the zone of the explorers and toolboxes.
                DockingHelper.ArrangeStandard(frm, doc, BriveVik.Easymap.GlobalSettingsClasses.EMStandardAnordnung.Std2);
                // GetZone is given the five panel types of the explorers and toolboxes and an
                // empty State array; NotNull below makes sure a zone was found for them.
                IDockingZone explorers = DockingHelper.GetZone(frm, new[] { typeof(LayerAuswahl), typeof(InhaltExplorer), typeof(MapObjectToolbox), typeof(BriveVik.Easymap.Controls.Tabellenauswahl.Tabellenauswahl), typeof(AnalysenExplorer) }, new Crownwood.DotNetMagic.Docking.State[0]);
                Assert.NotNull(explorers);
                // Comparing with the zone found for GridControl shows that the table window sits
                // in that same zone.
                Assert.Equal(explorers, DockingHelper.GetZone(frm, new[] { typeof(GridControl) }, new Crownwood.DotNetMagic.Docking.State[0]));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that a row added with Neuer Datensatz becomes one undo step once it is left, and
        /// that a later cell edit is recorded as a step of its own.
        /// </summary>
        [Fact]
        public void ARowAddedWithNeuerDatensatzInATableWindowIsOneStepAndTheTablesLaterEditsAreRecorded()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, name = grid.GetColumnIndex("Name"), umsatz = grid.GetColumnIndex("Umsatz");
                // The undo menu item is a private field of the main form, read by reflection so
                // that the test clicks the very item the user would.
                var undo = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                // names reads the Name column in record order and is evaluated on each call, so it
                // always shows the current contents.
                Func<object[]> names = () => Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Name"], i]).ToArray();

                // Neuer Datensatz, 55 typed into its Name, Enter, then Nord's Umsatz clicked: the row is one step.
                int steps = doc.UndoManager.UndoContainers.Count;
                // The new row comes after the three imported ones, hence grid row first + 3 in the
                // editing below.
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorAddNewItem"].PerformClick();
                Assert.True(flex.StartEditing(first + 3, name));
                flex.Editor.Text = "55";
                Assert.True(flex.FinishEditing());
                // Clicking Nord's cell leaves the new row, and the assertions that follow check
                // what leaving it recorded.
                ClickCell(grid, first, umsatz);
                // 55 was typed into a string column, so it is stored as the string "55".
                Assert.Equal(new object[] { "Nord", "Sued", "West", "55" }, names());
                // One container covers both the new row and the value typed into it.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);

                // Nord's Umsatz 777 typed: a step of its own.
                Assert.True(flex.StartEditing(first, umsatz));
                flex.Editor.Text = "777";
                Assert.True(flex.FinishEditing());
                // steps + 2: the added row and this edit are separate containers.
                Assert.Equal(steps + 2, doc.UndoManager.UndoContainers.Count);

                // Rückgängig twice: Nord's 150 again, then the added row gone.
                undo.PerformClick();
                // The first Rückgängig takes back the newest step, the 777, so Nord is at 150
                // while the added row is still there.
                Assert.Equal(150.0, table[table.Columns["Umsatz"], 0]);
                undo.PerformClick();
                // The second Rückgängig removes the added row, leaving the three imported records.
                Assert.Equal(new object[] { "Nord", "Sued", "West" }, names());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Runs twice. With typed true a name is entered in the new row before it is deleted; with
        /// false the empty new row is deleted at once. Both times the table must end as imported
        /// and later edits must still be recorded.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ARowAddedWithNeuerDatensatzAndDeletedBeforeItIsLeftLeavesTheTablesLaterEditsRecorded(bool typed)
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, name = grid.GetColumnIndex("Name"), umsatz = grid.GetColumnIndex("Umsatz");
                // The navigator is looked up once, because both its add and its delete item are
                // used.
                var navigator = grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single();

                // Neuer Datensatz, "Neu" typed into its Name and Enter (or nothing typed), Zeilen löschen: the table is as before.
                navigator.Items["bindingNavigatorAddNewItem"].PerformClick();
                // Only the typed case opens an editor; without it the new row holds no values when
                // it is deleted.
                if (typed)
                {
                    Assert.True(flex.StartEditing(first + 3, name));
                    flex.Editor.Text = "Neu";
                    Assert.True(flex.FinishEditing());
                }
                // Zeilen löschen acts on the current record, which after Neuer Datensatz is the
                // new one, so the three imported records stay.
                navigator.Items["bindingNavigatorDeleteItem"].PerformClick();
                Assert.Equal(new object[] { "Nord", "Sued", "West" }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Name"], i]));

                // Nord's Umsatz 777 typed: a step of its own, which Rückgängig takes back, the table staying.
                int steps = doc.UndoManager.UndoContainers.Count;
                // steps is counted after the delete, so the assertions below look only at the 777
                // edit and not at how the add and delete were recorded.
                Assert.True(flex.StartEditing(first, umsatz));
                flex.Editor.Text = "777";
                Assert.True(flex.FinishEditing());
                // Exactly one new container for the edit shows that undo recording still works
                // after the row was added and deleted.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                ((ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                // Rückgängig restores Nord's 150 and leaves Sued and West as imported.
                Assert.Equal(new object[] { 150.0, 80.0, 300.0 }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Umsatz"], i]));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks a new row in a table sorted by Name: what is typed stays in that row, an untyped
        /// cell stays empty, and leaving the row commits it as one undo step.
        /// </summary>
        [Fact]
        public void ARowAddedWithNeuerDatensatzInASortedTableWindowKeepsItsTypedValuesAndIsSavedAsOneStepWhenLeft()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, name = grid.GetColumnIndex("Name"), umsatz = grid.GetColumnIndex("Umsatz");
                Func<string, object[]> values = column => Enumerable.Range(0, table.Count).Select(i => table[table.Columns[column], i]).ToArray();

                // Name sorted from its header menu, Nord's Umsatz clicked, Neuer Datensatz: the editor opens on the new row's Umsatz.
                var cell = flex.GetCellRect(0, name);
                // Row 0 is the header row. The click in the middle of Name's header, with its
                // events in the order down, click, up, opens that column's menu.
                var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                foreach (string method in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                    typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(flex, new object[] { click });
                // ToolStripManager keeps its tool strips in a private static list of
                // WeakReferences, which is the only place the header menu is reachable from here.
                // OfType skips the null Target of a strip that has been collected.
                var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Single by text throws if the menu lacks Aufsteigend sortieren or holds it twice.
                strips.Select(w => w.Target).OfType<BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip>().Last(m => m.Visible)
                    .Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Aufsteigend sortieren").PerformClick();
                // Sorted ascending by Name, the imported rows keep the order Nord, Sued, West, so
                // grid row first is still Nord.
                ClickCell(grid, first, umsatz);
                // Steps are counted before the row is added, so the check after leaving the row
                // covers the add and both typed values together.
                int steps = doc.UndoManager.UndoContainers.Count;
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorAddNewItem"].PerformClick();

                // Mitte typed into its Name (the Umsatz left untyped stays empty), then 500 into its Umsatz: both in the new row.
                Assert.True(flex.StartEditing(first + 3, name));
                flex.Editor.Text = "Mitte";
                Assert.True(flex.FinishEditing());
                // The table is read, not the grid: the committed name already created record 3,
                // and its Umsatz is DBNull.Value because nothing was typed there yet.
                Assert.Equal(DBNull.Value, values("Umsatz")[3]);
                Assert.True(flex.StartEditing(first + 3, umsatz));
                flex.Editor.Text = "500";
                Assert.True(flex.FinishEditing());
                // Mitte sorts before Nord by name, yet the grid still shows it in the last row,
                // first + 3, so the row being edited is not moved by the sort.
                Assert.Equal("Mitte", flex.Rows[first + 3][name]);

                // Nord's Umsatz clicked: the row left is saved as one step, which Rückgängig takes back whole.
                ClickCell(grid, first, umsatz);
                // The table keeps records in the order they were added, so Mitte is last here
                // whatever order the grid shows.
                Assert.Equal(new object[] { "Nord", "Sued", "West", "Mitte" }, values("Name"));
                // 500 reached the same record as Mitte, next to the imported 150, 80 and 300.
                Assert.Equal(new object[] { 150.0, 80.0, 300.0, 500.0 }, values("Umsatz"));
                // One container for the whole new row, although two cells were edited in it.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                ((ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                // Rückgängig takes the whole row back, leaving only the imported names.
                Assert.Equal(new object[] { "Nord", "Sued", "West" }, values("Name"));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that Escape in the editor and then Escape in the grid discard a new row that was
        /// never committed, and that no undo step is left.
        /// </summary>
        [Fact]
        public void EscapeOnARowAddedWithNeuerDatensatzAndNoLongerEditedCancelsTheRowWithoutAStep()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, name = grid.GetColumnIndex("Name"), umsatz = grid.GetColumnIndex("Umsatz");
                // OnKeyDown is protected on Control; invoking it through reflection hands the key
                // to the editor and to the grid without keyboard focus.
                var escape = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);

                // Neuer Datensatz, Neu typed into its Name, Escape in the editor, then Escape in the grid: the new row goes.
                int steps = doc.UndoManager.UndoContainers.Count;
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorAddNewItem"].PerformClick();
                Assert.True(flex.StartEditing(first + 3, name));
                flex.Editor.Text = "Neu";
                // The first Escape goes to the editor control itself.
                escape.Invoke(flex.Editor, new object[] { new KeyEventArgs(Keys.Escape) });
                Assert.Null(flex.Editor);
                // The second Escape goes to the grid, which has no editor open any more.
                escape.Invoke(flex, new object[] { new KeyEventArgs(Keys.Escape) });

                // Nord's Umsatz clicked: the table as before, and no step.
                ClickCell(grid, first, umsatz);
                Assert.Equal(new object[] { "Nord", "Sued", "West" }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Name"], i]));
                // first + 3 rows means the header rows plus the three imported records, so the
                // grid holds no row for the cancelled record.
                Assert.Equal(first + 3, flex.Rows.Count);
                // An unchanged count shows that adding and cancelling the row left no undo step.
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that a left click on a column header opens its menu and that its items, and the
        /// sub-items of Zahlenfilter for the number column Umsatz, read their German texts.
        /// </summary>
        [Fact]
        public void ALeftClickOnAColumnHeaderOfATableWindowOpensAMenuWhoseItemsReadTheirTexts()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out _);
                // A left click in the middle of Umsatz's header, its events in the order Windows raises them (the grid takes a header
                // click only while it knows where the button went down, which MouseUp forgets).
                var cell = grid.Grid.GetCellRect(0, grid.GetColumnIndex("Umsatz"));
                var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                foreach (string name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                    typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.Grid, new object[] { click });

                // The menu shown last (Mono's list of tool strips holds it, and may still hold an earlier table's menu): the sort items, Statistik, the filter's removal and, for a
                // number column, Zahlenfilter with its items.
                var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Last(m => m.Visible) throws if no header menu is visible, so a menu that did not
                // open fails the test here.
                var menu = strips.Select(w => w.Target).OfType<BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip>().Last(m => m.Visible);
                // The inner try closes the menu even when an assertion fails, so it does not stay
                // open into the document's closing or later tests.
                try
                {
                    // Its statistics come 100 ms after it opened.
                    var wait = System.Diagnostics.Stopwatch.StartNew();
                    // Messages are pumped for 300 ms, three times the 100 ms delay, so the
                    // statistics are in before the items are read.
                    while (wait.ElapsedMilliseconds < 300)
                        Application.DoEvents();
                    // Available is filtered on because it reports the item's own setting, while
                    // Visible also depends on whether the menu is currently shown.
                    var items = menu.Items.OfType<ToolStripMenuItem>().Where(i => i.Available).ToArray();
                    // The order of the expected texts is part of the check, and Zahlenfilter comes
                    // last, which the next assertion uses through items.Last().
                    Assert.Equal(new[] { "Aufsteigend sortieren", "Absteigend sortieren", "Statistik", "Spaltenfilter von Umsatz entfernen", "Zahlenfilter" }, items.Select(i => i.Text));
                    // The eight filter entries must appear in this order among the sub-items of
                    // Zahlenfilter.
                    Assert.Equal(new[] { "Ist gleich...", "Ist nicht gleich...", "Größer als...", "Größer oder gleich...", "Kleiner als...", "Kleiner oder gleich...", "Zwischen...", "Benutzerdefinierter Filter..." },
                        items.Last().DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text));
                }
                finally
                {
                    // Escape closes it, as the user does (see TableSettingsTests.TheTablesPanelsContextMenuOpensOnAnEmptyClipboardWithoutAnError).
                    typeof(ToolStripDropDown).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { Keys.Escape });
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Opens Benutzerdefinierter Filter... from the Zahlenfilter of Umsatz and from the
        /// Textfilter of Name, and checks the German title of each dialog, read by a timer while it
        /// is modal.
        /// </summary>
        [Fact]
        public void TheUserFilterDialogsOfAColumnHeaderMenuShowTheirGermanTitles()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            // Titles are collected in the order the dialogs appear, which the final assertion
            // compares.
            var titles = new System.Collections.Generic.List<string>();
            // The dialog shown (modal) is read and closed.
            var timer = new Timer { Interval = 300 };
            // On each tick the last modal form in OpenForms is taken; with none, the tick does
            // nothing.
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                titles.Add(dialog.Text);
                // Close on the modal dialog ends its ShowDialog, so PerformClick in the loop
                // returns and the next column is handled.
                dialog.Close();
            };
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out _);
                timer.Start();
                // Benutzerdefinierter Filter... of Zahlenfilter (Umsatz) and of Textfilter (Name), from the header menu a left click opens.
                foreach (var (column, filter) in new[] { ("Umsatz", "Zahlenfilter"), ("Name", "Textfilter") })
                {
                    var cell = grid.Grid.GetCellRect(0, grid.GetColumnIndex(column));
                    var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                    foreach (string name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                        typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.Grid, new object[] { click });
                    // The list is read anew for each column, because opening another header menu
                    // changes what it holds.
                    var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    // Zahlenfilter is taken from the double column and Textfilter from the string
                    // column; each Single throws if its entry is missing or doubled.
                    strips.Select(w => w.Target).OfType<BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip>().Last(m => m.Visible)
                        .Items.OfType<ToolStripMenuItem>().Single(i => i.Text == filter).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Benutzerdefinierter Filter...").PerformClick();
                }
                // Exactly two titles in this order also shows that each click opened one dialog
                // and no more.
                Assert.Equal(new[] { "Benutzerdefinierter Zahlenfilter", "Benutzerdefinierter Textfilter" }, titles);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that a sort chosen in a header menu is an undoable step: Rückgängig brings back
        /// the earlier order in the grid and Wiederholen the later one.
        /// </summary>
        [Fact]
        public void ASortChosenInAColumnHeaderMenuOfATableWindowComesBackWithRueckgaengigAndWiederholen()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out _);
                var flex = grid.Grid;
                // shown reads the Name of each grid row below the header rows, which is the order
                // the user sees, not the table's record order.
                Func<object[]> shown = () => Enumerable.Range(flex.Rows.Fixed, flex.Rows.Count - flex.Rows.Fixed).Select(r => flex.Rows[r][grid.GetColumnIndex("Name")]).ToArray();
                // pump processes messages for 300 ms, so work posted by a sort, an undo or a redo
                // is done before the grid is read.
                Action pump = () => { var wait = System.Diagnostics.Stopwatch.StartNew(); while (wait.ElapsedMilliseconds < 300) Application.DoEvents(); };
                // An item of a column's header menu clicked (the menu opened by a left click on the header, as the user does).
                Action<string, string> sort = (column, item) =>
                {
                    var cell = flex.GetCellRect(0, grid.GetColumnIndex(column));
                    var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                    foreach (string name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                        typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(flex, new object[] { click });
                    var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    // The menu opened last is the one of the column just clicked, and its item is
                    // chosen by text.
                    strips.Select(w => w.Target).OfType<BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip>().Last(m => m.Visible)
                        .Items.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
                    // Pumping inside the helper means each call returns only after the sort has
                    // shown in the grid.
                    pump();
                };
                // Reads a private menu item field of the main form by name, for Rückgängig and
                // Wiederholen.
                ToolStripMenuItem Menu(string field) => (ToolStripMenuItem)doc.Form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);

                // Umsatz ascending, then Name descending; Rückgängig brings back the Umsatz order, Wiederholen the Name order.
                sort("Umsatz", "Aufsteigend sortieren");
                // Umsatz ascending gives Sued 80, Nord 150, West 300.
                Assert.Equal(new object[] { "Sued", "Nord", "West" }, shown());
                sort("Name", "Absteigend sortieren");
                // Name descending gives West, Sued, Nord.
                Assert.Equal(new object[] { "West", "Sued", "Nord" }, shown());
                Menu("mnuEditUndo").PerformClick();
                pump();
                // Rückgängig returns to the Umsatz order and not to the import order, so each sort
                // is a step of its own.
                Assert.Equal(new object[] { "Sued", "Nord", "West" }, shown());
                Menu("mnuEditRedo").PerformClick();
                pump();
                // Wiederholen applies the Name sort again.
                Assert.Equal(new object[] { "West", "Sued", "Nord" }, shown());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that the current row follows its record through a sort and that a value typed
        /// into the current row reaches that record.
        /// </summary>
        [Fact]
        public void TheCurrentRowOfATableWindowStaysOnItsRecordAfterASortAndATypedValueGoesToIt()
        {
            string xml = Path.Combine(Path.GetTempPath(), "filialen" + Guid.NewGuid().ToString("N") + ".xml");
            EMDocument doc = NewDocument();
            try
            {
                GridControl grid = ShowImportedTable(doc, xml, out var table);
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, umsatz = grid.GetColumnIndex("Umsatz");
                // West's Umsatz clicked, then Umsatz sorted descending from its header menu: West comes first and stays current.
                ClickCell(grid, first + 2, umsatz);
                // Row 0 of Umsatz's column is its header, where the left click opens the menu.
                var cell = flex.GetCellRect(0, umsatz);
                var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                foreach (string name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                    typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(flex, new object[] { click });
                var strips = (System.Collections.Generic.List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                strips.Select(w => w.Target).OfType<BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip>().Last(m => m.Visible)
                    .Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Absteigend sortieren").PerformClick();
                // The sort gets 300 ms of message processing before the grid is read.
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (wait.ElapsedMilliseconds < 300)
                    Application.DoEvents();
                // Umsatz descending gives West 300, Nord 150, Sued 80, so West is in grid row
                // first.
                Assert.Equal("West", flex.Rows[first][grid.GetColumnIndex("Name")]);
                // The current row was first + 2 when West was clicked; being first now shows it
                // moved with West.
                Assert.Equal(first, flex.Row);

                // 999 typed into the current row's Umsatz: West holds it.
                Assert.True(flex.StartEditing(flex.Row, umsatz));
                flex.Editor.Text = "999";
                Assert.True(flex.FinishEditing());
                // The table is in record order Nord, Sued, West, so 999 at index 2 shows the edit
                // reached West and not Sued, which now stands in the grid row that was clicked.
                Assert.Equal(new object[] { 150.0, 80.0, 999.0 }, Enumerable.Range(0, table.Count).Select(i => table[table.Columns["Umsatz"], i]));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(xml);
            }
        }

        /// <summary>
        /// Checks that the content view gets nodes for a page inserted later and for a map on it,
        /// drops the map's node while it is deleted, and shows it again after undo.
        /// </summary>
        [Fact]
        public void TheContentViewListsAPageAndAMapAddedLaterAndDropsItWhileDeleted()
        {
            string json = Path.Combine(Path.GetTempPath(), "contentview" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""}," +
                @"""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            EMDocument doc = NewDocument();
            try
            {
                // The view is taken before the new page exists, so the same view must pick up the
                // page and its map.
                var explorer = doc.FindTypedObject(typeof(InhaltExplorer), false).Cast<InhaltExplorer>().First();
                // Actions the Deferrer queued so far are run before the page is inserted.
                BriveVik.Common.Deferrer.RunPendingActions();
                // Einfügen > Neues Blatt, then a map on the new page.
                var insertPage = (Command)doc.Form.GetType().GetField("cmdInsertPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                // The sheet read next belongs to the new page, which the insert makes the active
                // one.
                insertPage.ExecuteAsync((IWin32Window)doc.Form).Wait();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));

                Assert.NotNull(explorer.FindNode(sheet));
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First();
                Assert.NotNull(explorer.FindNode(layer));
                // Its row hands back its node, as the view's drawing and clicks read it.
                var node = explorer.FindNode(layer);
                // LTNode maps a grid row back to its node; Assert.Same demands the very node
                // object, not an equal one.
                Assert.Same(node, BriveVik.Easymap.Controls.TreeNodeExplorer.NodeExplorerExtensionMethods.LTNode(node.Node.Row));

                // The map deleted as the sheet's Löschen deletes it, then Rückgängig.
                DocumentHelper.DeleteComponents(doc, new[] { layer });
                // Deleting the layer removes its node from the view.
                Assert.Null(explorer.FindNode(layer));
                // UndoManager.Undo is called directly, and the restored layer must get a node
                // again.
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

        /// <summary>
        /// Checks that Datei &gt; Neu swaps the document inside the same window instead of opening
        /// another one, and that the panels are not doubled.
        /// </summary>
        [Fact]
        public void FileNewLeavesAnEmptyDocumentInItsWindow()
        {
            EMDocument doc = NewDocument();
            var form = (Form)doc.Form;
            try
            {
                // The number of open documents before the command is compared afterwards: one
                // closed and one made leave it unchanged.
                int documents = EMApplication.Current.Documents.Count;
                // Datei > Neu.
                var fileNew = (Command)form.GetType().GetField("cmdFileNew", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                fileNew.ExecuteAsync(form).Wait();

                // The old document is closed while its form lives on with a different document.
                Assert.True(doc.IsClosed);
                Assert.False(form.IsDisposed);
                EMDocument empty = ((IEMForm)form).Document;
                Assert.NotNull(empty);
                Assert.NotSame(doc, empty);
                Assert.Equal(documents, EMApplication.Current.Documents.Count);
                // DockingManager is a public property read by reflection, because the form is
                // typed only as Form here.
                var docking = (IDockingManager)form.GetType().GetProperty("DockingManager").GetValue(form);
                // Exactly one objects panel after the switch shows that the new document did not
                // add a second one.
                Assert.Equal(1, docking.Contents.Cast<IDockingContent>().Count(c => c.Control is MapObjectToolbox));
            }
            finally
            {
                // The window now holds the new document, so that one is closed; if Document is
                // null the original is closed instead.
                EMApplication.Current.CloseDocument(((IEMForm)form).Document ?? doc, false);
            }
        }

        /// <summary>
        /// Checks that opening and cancelling the page setup dialog leaves the images of the Datei
        /// menu drawable.
        /// </summary>
        [Fact]
        public void ThePageSetupDialogLeavesTheMenusImagesWhole()
        {
            EMDocument doc = NewDocument();
            var form = (Form)doc.Form;
            var timer = new Timer { Interval = 300 };
            try
            {
                // Datei > Seite einrichten..., cancelled.
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<BriveVik.Easymap.Controls.Dialogs.PageSetup.DlgPageSetup>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    // The timer stops itself once it finds the dialog, so it answers only once.
                    timer.Stop();
                    // Setting DialogResult on the modal dialog closes it, and the command can
                    // finish.
                    dlg.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                var pageSetup = (Command)form.GetType().GetField("cmdFileShowPageSetup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The timer can answer the dialog only while some message loop runs; the dialog's
                // modal loop provides it while Wait blocks.
                pageSetup.ExecuteAsync(form).Wait();

                // The Datei menu's images can still be drawn.
                var file = (ToolStripMenuItem)form.GetType().GetField("mnuFile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Width is read for each item that has an image; GDI+ throws on a disposed image's
                // Width, which would fail the test here.
                Assert.All(file.DropDownItems.Cast<ToolStripItem>().Where(i => i.Image != null), i => Assert.True(i.Image.Width > 0));
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that saving a window arrangement twice under one name asks to overwrite and keeps
        /// a single entry, and that the managing dialog removes it.
        /// </summary>
        [Fact]
        public void AnArrangementSavedUnderItsNameAgainIsReplacedAndTheManagingDialogRemovesIt()
        {
            EMDocument doc = NewDocument();
            var form = (Form)doc.Form;
            var timer = new Timer { Interval = 200 };
            // Set by the timer when a message box is answered, so the test can tell that the
            // overwrite question was asked.
            bool asked = false;
            try
            {
                // The name is entered, the question whether to overwrite answered Ja, and in the managing dialog the
                // arrangement removed.
                timer.Tick += (s, e) =>
                {
                    // The last visible form other than the main window is the dialog in front; the
                    // branches below answer it by its type.
                    Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form && f.Visible);
                    if (dlg is BriveVik.Common.Controls.Wizard.Special.InputBoxDialog input)
                    {
                        // The name holds a ß, so the stored caption is also checked with a
                        // non-ASCII character.
                        input.Value = "Karte groß";
                        input.DialogResult = DialogResult.OK;
                    }
                    else if (dlg is BriveVik.Easymap.App.Dialogs.DlgEditWindowArrangements edit)
                    {
                        // The dialog has one ListBox, and index 0 selects the only saved
                        // arrangement.
                        var list = Descendants(edit).OfType<ListBox>().Single();
                        list.SelectedIndex = 0;
                        // btnRemove removes the entry, and Cancel then closes the dialog; the
                        // final assertion shows the removal stays.
                        Descendants(edit).OfType<Button>().Single(b => b.Name == "btnRemove").PerformClick();
                        edit.DialogResult = DialogResult.Cancel;
                    }
                    else if (dlg != null && dlg.GetType().Name.Contains("MessageBox"))
                    {
                        // Message boxes are recognised by a type name containing MessageBox; Yes
                        // confirms the overwrite.
                        asked = true;
                        dlg.DialogResult = DialogResult.Yes;
                    }
                };
                timer.Start();
                // Fenster > Fensteranordnungen > Aktuelle Anordnung speichern..., twice under one name.
                var save = (ToolStripMenuItem)form.GetType().GetField("mnuWindowFensteranordnungenSpeichern", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The first save stores the arrangement under the name the timer enters.
                save.PerformClick();
                // The second save uses the same name, which brings up the overwrite question.
                save.PerformClick();
                Assert.True(asked);
                // Assert.Single returns the only configuration, so a second entry from the second
                // save fails here.
                Assert.Equal("Karte groß", Assert.Single(doc.DockingConfigManager.Configurations).Caption);

                // Fenster > Fensteranordnungen > Anordnungen verwalten...
                ((ToolStripMenuItem)form.GetType().GetField("mnuWindowFensteranordnungenVerwalten", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                Assert.Empty(doc.DockingConfigManager.Configurations);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that a right click on a layer's row in the content view shows the layer's own
        /// context menu, holding Kartenexport.
        /// </summary>
        [Fact]
        public void ARightClickOnALayersRowInTheContentViewShowsTheLayersMenu()
        {
            string json = Path.Combine(Path.GetTempPath(), "contentmenu" + Guid.NewGuid().ToString("N") + ".geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""}," +
                @"""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            // The test's thread plays the program's UI thread, the only one whose deferred actions (the view's rows)
            // the Deferrer queues; an earlier test may have touched it first on another.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            // The former value is kept so that finally can put it back for the tests that follow.
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            EMDocument doc = NewDocument();
            try
            {
                var explorer = doc.FindTypedObject(typeof(InhaltExplorer), false).Cast<InhaltExplorer>().First();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // This factory is given the document and the connection string as properties; its
                // constructor argument false is passed as it stands.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
                GeographicLayer layer = sheet.FindByType<GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);

                // A right click on the label of the layer's row.
                BriveVik.Common.Deferrer.RunPendingActions();
                explorer.AutoShowNode(layer);
                var node = explorer.FindNode(layer);
                var grid = explorer.Grid;
                // The display rectangle of the tree column's cell in the node's row, in the grid's
                // coordinates.
                System.Drawing.Rectangle cell = grid.GetCellDisplayRect(node.Node.Row.Index, grid.Tree.Column);
                // X is the cell's left edge plus (level + 1) indents, two check-image widths and 4
                // pixels, landing past the indent and the two images on the label. With level 1,
                // an indent of 16 and an image width of 16 that is left + 32 + 32 + 4 = left + 68;
                // Y is the row's middle.
                var click = new MouseEventArgs(MouseButtons.Right, 1, cell.Left + (node.Node.Level + 1) * grid.Tree.Indent + 2 * BriveVik.Easymap.Controls.TreeNodeExplorer.LTComponentNode.CheckImageWidth + 4, cell.Top + cell.Height / 2, 0);
                // Only down and click are raised for the right click, through the protected
                // handlers of Control.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });

                // The menu shown is the layer's own, as the map view shows it (the panel's control UI keeps the last one).
                var ui = doc.ControlUIManager.ControlUIs.Cast<object>().Single(u => u.GetType() == typeof(BriveVik.Easymap.App.ControlUI.InhaltExplorerControlUI));
                object lifetime = ui.GetType().GetField("m_ContextMenuLifetimeMgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
                Assert.NotNull(lifetime);
                // _LastCtxMenu holds the last menu weakly, so TryGetTarget fails if it has been
                // collected.
                var last = (WeakReference<IDisposable>)lifetime.GetType().GetField("_LastCtxMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lifetime);
                Assert.True(last.TryGetTarget(out IDisposable shown));
                var menu = ((BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu)shown).ContextMenu;
                Assert.True(menu.Visible);
                // Kartenexport in the items marks the layer's own menu rather than a menu of the
                // view.
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == "Kartenexport");
                // The menu is closed so it does not stay open for later tests.
                menu.Close();
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                // Restored after the document closed, leaving the Deferrer as the test found it.
                uiThread.SetValue(null, formerUiThread);
                File.Delete(json);
            }
        }

        /// <summary>
        /// Checks that Symbolleiste zurücksetzen leaves hidden the toolbar items a plug-in shows
        /// only in its own mode, while the normal buttons are shown.
        /// </summary>
        [Fact]
        public void TheToolbarResetLeavesHiddenTheButtonsAPlugInShowsOnlyInItsMode()
        {
            // The district plugin (in the program's configuration) puts its assignment mode's button and level list on
            // the toolbar, shown only in that mode.
            var plugin = (IEMPlugin)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPlugin"), true);
            // The plug-in registers with the shared application's plug-in manager, and finally
            // unregisters it from the same manager.
            EMPluginManager plugins = (EMApplication.Current ?? EMApplication.Create()).Plugins;
            plugin.Initialize(plugins);
            // The test's thread plays the program's UI thread, the only one whose deferred actions (the plugin's
            // attach to the new window) the Deferrer queues; an earlier test may have touched it first on another.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            // The document is made after the plug-in and the thread change, so the plug-in's
            // attach to the new window is queued for this thread.
            EMDocument doc = NewDocument();
            try
            {
                // Runs the queued attach, which puts the plug-in's items on the toolbar.
                BriveVik.Common.Deferrer.RunPendingActions();
                var form = (Form)doc.Form;
                var bar = (ToolStrip)form.GetType().GetProperty("MainToolStrip").GetValue(form);
                // The registry names the items whose visibility is controlled from outside the
                // toolbar, here the plug-in's.
                ToolStripItem[] pluginItems = bar.Items.Cast<ToolStripItem>().Where(i => ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(form, i)).ToArray();
                // Checked first, so that the Available checks cannot pass on an empty set.
                Assert.NotEmpty(pluginItems);
                Assert.All(pluginItems, i => Assert.False(i.Available));

                // Fenster > Symbolleiste zurücksetzen (without a calling window nothing is asked).
                Command reset = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarResetCommand", new System.ComponentModel.Container());
                // Form is set by reflection with non-public flags, so the command acts on this
                // window although it was made outside it.
                reset.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reset, form);
                // A null IExecutionContext runs the command without a calling window.
                reset.ExecuteAsync((IExecutionContext)null).Wait();

                // The plug-in's items are still unavailable after the reset.
                Assert.All(pluginItems, i => Assert.False(i.Available));
                // The undo button is available, so the reset did not simply hide every item.
                Assert.True(bar.Items["toolEditUndo"].Available);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                EMApplication.Current.CloseDocument(doc, false);
                plugin.UnInitialize(plugins);
            }
        }

        /// <summary>
        /// Checks that Symbolleiste zurücksetzen removes a button that the toolbar dialog added.
        /// </summary>
        [Fact]
        public void TheToolbarResetRemovesTheButtonTheToolbarDialogAdded()
        {
            EMDocument doc = NewDocument();
            var timer = new Timer { Interval = 300 };
            try
            {
                var form = (Form)doc.Form;
                var bar = (ToolStrip)form.GetType().GetProperty("MainToolStrip").GetValue(form);
                // Item count before the dialog, compared after the edit and after the reset.
                int buttons = bar.Items.Count;
                // Fenster > Symbolleiste > bearbeiten: a command not on the toolbar ticked, OK.
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<DlgToolbarAnpassen>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    timer.Stop();
                    var list = Descendants(dlg).OfType<ListView>().First();
                    // The first unchecked entry whose EntrySource is Command is a command not yet
                    // on the toolbar; ticking it and pressing OK adds it.
                    list.Items.Cast<ListViewItem>().First(i => !i.Checked && ((Entry)i.Tag).EntrySource == EntrySources.Command).Checked = true;
                    ((Button)dlg.AcceptButton).PerformClick();
                };
                timer.Start();
                Command edit = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarEditCommand", new System.ComponentModel.Container());
                edit.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(edit, form);
                edit.ExecuteAsync(form).Wait();
                // buttons + 1: exactly one item was added.
                Assert.Equal(buttons + 1, bar.Items.Count);

                // Fenster > Symbolleiste zurücksetzen (without a calling window nothing is asked).
                Command reset = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarResetCommand", new System.ComponentModel.Container());
                reset.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reset, form);
                reset.ExecuteAsync((IExecutionContext)null).Wait();
                // Back to buttons: the reset removed the added item and nothing else changed the
                // count.
                Assert.Equal(buttons, bar.Items.Count);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that with the tile export plug-in loaded but no licence for it, the toolbar
        /// dialog does not offer the plug-in's Kacheln... command.
        /// </summary>
        [Fact]
        public void TheToolbarDialogDoesNotOfferAPlugInsCommandWithoutItsLicence()
        {
            EMDocument doc = NewDocument();
            var plugin = new BriveVik.Easymap.App.Export.TileExport.TileExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            var timer = new Timer { Interval = 300 };
            string[] offered = null;
            try
            {
                var form = (Form)doc.Form;
                // Fenster > Symbolleiste > bearbeiten: the commands offered, then Abbrechen.
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<DlgToolbarAnpassen>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    timer.Stop();
                    // The texts of the first ListView in the dialog are copied before it is
                    // cancelled.
                    offered = Descendants(dlg).OfType<ListView>().First().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    dlg.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                Command edit = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarEditCommand", new System.ComponentModel.Container());
                edit.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(edit, form);
                edit.ExecuteAsync(form).Wait();

                // Grafik... being offered shows the list was read at all, so the missing
                // Kacheln... is meaningful.
                Assert.Contains("Grafik...", offered);
                Assert.DoesNotContain("Kacheln...", offered);
            }
            finally
            {
                timer.Dispose();
                plugin.UnInitialize(EMApplication.Current.Plugins);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheB2BImportTheToolbarDialogAddsIsEnabledWithALicenceWithoutProfessional()
        {
            // The plug-in class is created by name, with nonPublic true allowing a non-public
            // parameterless constructor.
            var plugin = (IEMPlugin)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Data.Providers.Gartavel.EMPlugin.B2BSelectPlugin"), true);
            EMDocument doc = NewDocument();
            plugin.Initialize(EMApplication.Current.Plugins);
            var timer = new Timer { Interval = 300 };
            try
            {
                // The licence without Professional, as the licence check loads it.
                EMApplication.Current.IsPro = false;
                var form = (Form)doc.Form;
                var bar = (ToolStrip)form.GetType().GetProperty("MainToolStrip").GetValue(form);
                // Fenster > Symbolleiste > bearbeiten: "B2B-Auswahl importieren..." ticked, OK.
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<DlgToolbarAnpassen>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    timer.Stop();
                    // Single by text fails if the entry is missing from the dialog or listed
                    // twice.
                    Descendants(dlg).OfType<ListView>().First().Items.Cast<ListViewItem>().Single(i => i.Text == "B2B-Auswahl importieren...").Checked = true;
                    ((Button)dlg.AcceptButton).PerformClick();
                };
                timer.Start();
                Command edit = NewCommand("BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar.ExtrasToolbarEditCommand", new System.ComponentModel.Container());
                edit.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(edit, form);
                edit.ExecuteAsync(form).Wait();

                // The added item must be enabled although IsPro was set false.
                Assert.True(bar.Items.Cast<ToolStripItem>().Single(i => i.Text == "B2B-Auswahl importieren...").Enabled);
            }
            finally
            {
                timer.Dispose();
                plugin.UnInitialize(EMApplication.Current.Plugins);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Yields every control below parent, depth first, each before its own children; parent
        /// itself is not included. Unlike Find it needs no name, so controls can be picked by type.
        /// </summary>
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
                // Counts docking contents that hold an objects panel, evaluated fresh on each
                // call.
                Func<int> panels = () => docking.Contents.Cast<IDockingContent>().Count(c => c.Control is MapObjectToolbox);
                // ShowObjektfensterCommand is built by name and bound to this form through its
                // Form property.
                Command show = NewCommand("BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster.ShowObjektfensterCommand", new System.ComponentModel.Container());
                show.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(show, form);
                // A new document starts with exactly one objects panel.
                Assert.Equal(1, panels());

                // Fenster > Objekte: closes the panel, then opens it again.
                show.ExecuteAsync(form).Wait();
                Assert.Equal(0, panels());
                show.ExecuteAsync(form).Wait();
                // One again, not two, after the panel is reopened.
                Assert.Equal(1, panels());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that a page copied from one document and pasted into another becomes the sheet of
        /// a new page there, with its content.
        /// </summary>
        [Fact]
        public void APageCopiedAndPastedIntoAnotherDocumentBecomesTheSheetOfItsNewPage()
        {
            EMDocument source = NewDocument();
            EMDocument target = NewDocument();
            try
            {
                Paper sheet = source.ActivePage.MapContainer.Zeichenflaeche;
                // A rectangle at 2, 2, 8 by 6 is added so the pasted sheet can be recognised by
                // its child.
                sheet.AddChild(new BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect(), new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(2, 2, 8, 6)));
                // Bearbeiten > Kopieren on the page, Einfügen in the other document's content view.
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(source, sheet);
                // Pages are counted after copying and before pasting; the paste must add exactly
                // one.
                int pages = target.FindTypedObject(typeof(MapView), false).Count();
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.PasteAsNewPage(target);

                // The last MapView is taken as the new page.
                MapView page = target.FindTypedObject(typeof(MapView), false).Cast<MapView>().Last();
                Assert.Equal(pages + 1, target.FindTypedObject(typeof(MapView), false).Count());
                // The pasted Paper is the only Paper under the new page's root; Assert.Single
                // returns it.
                Paper pasted = Assert.Single(page.MapContainer.Root.Childs.OfType<Paper>());
                // Being the page's Zeichenflaeche shows that the pasted sheet became the page's
                // sheet and does not sit beside another.
                Assert.Same(pasted, page.MapContainer.Zeichenflaeche);
                // The rectangle came along with the sheet.
                Assert.Single(pasted.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect>());
            }
            finally
            {
                EMApplication.Current.CloseDocument(target, false);
                EMApplication.Current.CloseDocument(source, false);
            }
        }

        // A rectangle 10..15 cm across and 12..16 cm down the page, selected, copied and pasted on the same page by
        // Bearbeiten > Kopieren and Einfügen.
        private static Paper PasteACopyOfARectangle(EMDocument doc)
        {
            Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            var rect = new BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect();
            sheet.AddChild(rect, new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(10, 12, 5, 4)));
            // Selecting the rectangle makes it what Kopieren copies.
            rect.Select(true);
            // Kopieren and then Einfügen run through the form's own command fields, each awaited
            // before the next starts.
            foreach (string command in new[] { "cmdEditCopy", "cmdEditPaste" })
                ((Command)doc.Form.GetType().GetField(command, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).ExecuteAsync((IWin32Window)doc.Form).Wait();
            return sheet;
        }

        /// <summary>
        /// Rectangles flagged Deleted are skipped, so one whose paste was undone counts as gone
        /// even if it is still among the children.
        /// </summary>
        private static int Rectangles(Paper sheet)
        {
            return sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect>().Count(r => !r.Deleted);
        }

        /// <summary>
        /// Checks that an element copied and pasted on its own page lands at the page's middle.
        /// </summary>
        [Fact]
        public void AnElementPastedOnItsPageLandsAtThePagesMiddle()
        {
            EMDocument doc = NewDocument();
            try
            {
                Paper sheet = PasteACopyOfARectangle(doc);
                // Pasted at the sheet's middle (10.5 cm, 14.85 cm on the A4 sheet), in the sheet's centimetres.
                var copy = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.Rect>().Last();
                // The original's X of 10 lies inside this first range too, so it is the Y range,
                // which the original's 12 misses, that tells the copy from the original.
                Assert.InRange(copy.Location.Origin.X, 10f, 11f);
                Assert.InRange(copy.Location.Origin.Y, 14.5f, 15.5f);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APastedElementIsTakenBackByUndoAndComesBackByRedo()
        {
            // Checks that Rückgängig takes back a pasted element and Wiederholen brings it back,
            // twice in a row.
            EMDocument doc = NewDocument();
            try
            {
                Paper sheet = PasteACopyOfARectangle(doc);
                // The original and the copy.
                Assert.Equal(2, Rectangles(sheet));
                // Bearbeiten > Rückgängig, then Wiederholen, twice.
                for (int i = 0; i < 2; i++)
                {
                    ((ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                    // Rückgängig leaves only the original.
                    Assert.Equal(1, Rectangles(sheet));
                    ((ToolStripMenuItem)doc.Form.GetType().GetField("mnuEditRedo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).PerformClick();
                    // Wiederholen puts the copy back; the second pass shows the cycle can repeat.
                    Assert.Equal(2, Rectangles(sheet));
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that pasting plain text from the clipboard creates a text element as one undo
        /// step and marks the document modified.
        /// </summary>
        [Fact]
        public void APastedTextIsOneUndoStepAndMarksTheDocument()
        {
            EMDocument doc = NewDocument();
            try
            {
                // "Köln" copied as text elsewhere, then Bearbeiten > Einfügen on the page.
                Clipboard.SetDataObject(new DataObject(DataFormats.UnicodeText, "Köln"));
                ((Command)doc.Form.GetType().GetField("cmdEditPaste", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form)).ExecuteAsync((IWin32Window)doc.Form).Wait();
                // Single requires exactly one text element on the sheet after the paste.
                var text = doc.ActivePage.MapContainer.Zeichenflaeche.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement>(false).Single();
                // The whole undo list must be this one name, so any extra step, or a differently
                // named one, makes the sequences differ.
                Assert.Equal(new[] { BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI.GetInsertUndoText(text) }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                Assert.True(doc.Modified);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the toolbar's undo list names the undo entries newest first and that
        /// choosing the oldest takes back all of them.
        /// </summary>
        [Fact]
        public void TheToolbarsUndoListTakesBackTheStepsDownToTheChosenOne()
        {
            EMDocument doc = NewDocument();
            try
            {
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // Two rectangles are inserted through the factory, each asserted to succeed.
                for (int i = 0; i < 2; i++)
                    Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(sheet));
                // The toolbar's Rückgängig opened: the undo entries by name, newest first; choosing the oldest takes back all.
                var undo = (ToolStripSplitButton)doc.Form.GetType().GetField("toolEditUndo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                // The drop-down is opened and closed as a user would before choosing; its items
                // are read afterwards.
                undo.ShowDropDown();
                undo.HideDropDown();
                // The item texts equal the container names in the same order.
                Assert.Equal(doc.UndoManager.UndoContainers.Select(c => c.Name), undo.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // The last item is the oldest entry, so choosing it undoes every step down to it.
                undo.DropDownItems[undo.DropDownItems.Count - 1].PerformClick();
                Assert.Empty(doc.UndoManager.UndoContainers);
                // Each undone step moves to the redo list, so its count equals the number of
                // items.
                Assert.Equal(undo.DropDownItems.Count, doc.UndoManager.RedoContainers.Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the active page's menu items appear in the main menu once, also after
        /// switching pages.
        /// </summary>
        [Fact]
        public void TheActivePagesMenusStandInTheMainMenu()
        {
            EMDocument doc = NewDocument();
            try
            {
                var form = (Form)doc.Form;
                var edit = (ToolStripMenuItem)form.MainMenuStrip.Items["mnuEdit"];
                // Counts Kopieren items in the Bearbeiten menu, fresh on each call.
                Func<int> copies = () => edit.DropDownItems.Cast<ToolStripItem>().Count(i => i.Text == "Kopieren");
                Assert.Equal(1, copies());
                // Lineal anzeigen in the mnuView menu shows that the page's view items were merged
                // in.
                Assert.Contains(((ToolStripMenuItem)form.MainMenuStrip.Items["mnuView"]).DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Lineal anzeigen");

                // Einfügen > Seite, then back to the first page: the menus are those of one page.
                MapView first = doc.ActivePage;
                var insertPage = (Command)form.GetType().GetField("cmdInsertPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                insertPage.ExecuteAsync(form).Wait();
                // The insert made the new page active.
                Assert.NotSame(first, doc.ActivePage);
                Assert.Equal(1, copies());
                doc.ActivePage = first;
                // Still one Kopieren after switching either way, so items of one page are not left
                // beside those of the other.
                Assert.Equal(1, copies());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the data export plug-in adds Daten exportieren to Datei &gt; Exportieren.
        /// </summary>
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
                // The submenu is opened before its items are read, as a user would open it.
                export.ShowDropDown();
                Assert.Contains(export.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Daten exportieren");
                export.HideDropDown();
            }
            finally
            {
                // Unregistered before the document closes, in the reverse order of the set-up.
                plugin.UnInitialize(EMApplication.Current.Plugins);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks the layout of the data export wizard: the Bericht box fits its panel, the file
        /// name box ends before the folder button, and the macro button shows its own text.
        /// </summary>
        [Fact]
        public void TheDataExportDialogKeepsItsBoxesInTheirPanels()
        {
            EMDocument doc = NewDocument();
            var plugin = new BriveVik.Easymap.MSOfficeInterop.DataExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            // A table Gebiete with one string column and no rows, registered with the document so
            // the wizard has a table to tick.
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager) { Caption = "Gebiete" };
            var data = new System.Data.DataTable("Gebiete");
            data.Columns.Add("Gebiet", typeof(string));
            table.SetInnerDataSource((object)data);
            table.AutoGenerateColumns();
            doc.CreateNewDataSource(table);
            // These stay null or empty until the timer has read the wizard, and are asserted after
            // it closes.
            Control reports = null;
            System.Drawing.Rectangle file = System.Drawing.Rectangle.Empty, folder = file;
            string macro = null;
            // The first page read, the table ticked, Weiter; the file page read, then Abbrechen.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The as cast gives null for any modal form that is not a WizardDialog, so such
                // ticks do nothing.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                if (dialog == null)
                    return;
                // A null reports means the first page has not been read yet.
                if (reports == null)
                {
                    reports = Find(dialog, "cbReports");
                    // Setting CheckedObjects ticks the table, so Weiter can go on to the file
                    // page.
                    Descendants(dialog).OfType<BriveVik.Common.Controls.UIElements.TypeDescriptionTreeViewMultiSelect>().Single().CheckedObjects = new object[] { table };
                    dialog.NextButton.PerformClick();
                }
                else if (Descendants(dialog).Any(c => c.Name == "btnFolder" && c.Visible))
                {
                    timer.Stop();
                    // Found once the folder button is visible, which marks the file page.
                    Control box = Find(dialog, "filecomboBox"), button = Find(dialog, "btnFolder");
                    // Both rectangles go through screen coordinates into the dialog's client
                    // coordinates, so controls in different panels can be compared.
                    file = dialog.RectangleToClient(box.Parent.RectangleToScreen(box.Bounds));
                    folder = dialog.RectangleToClient(button.Parent.RectangleToScreen(button.Bounds));
                    macro = ((BriveVik.Common.Controls.Buttons.DropDownButton)Find(dialog, "textMakro")).ButtonText;
                    // Abbrechen ends the wizard, and the blocking click below returns.
                    dialog.AbbrechenButton.PerformClick();
                }
            };
            try
            {
                // Datei > Exportieren > Daten exportieren.
                var export = (ToolStripMenuItem)doc.Form.GetType().GetField("exportToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                export.ShowDropDown();
                // The item is found while the submenu is open and is clicked after it was closed
                // again.
                ToolStripItem item = export.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Daten exportieren");
                export.HideDropDown();
                timer.Start();
                // PerformClick blocks while the wizard is modal; the timer drives it meanwhile.
                item.PerformClick();
                timer.Stop();

                // The Bericht box ends inside its panel; the file name ends before the folder button.
                Assert.InRange(reports.Right, reports.Left + 1, reports.Parent.ClientSize.Width);
                // The file box has width and ends no later than where the folder button starts.
                Assert.InRange(file.Right, file.Left + 1, folder.Left);
                // The macro button beside them shows its own text.
                Assert.Equal("{…}", macro);
            }
            finally
            {
                timer.Dispose();
                plugin.UnInitialize(EMApplication.Current.Plugins);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that after an undo entry exists, Rückgängig-Liste leeren in the Diagnose menu is
        /// enabled.
        /// </summary>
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
                // Extras is opened before the item's state is read, as a user would open it.
                extras.ShowDropDown();
                var diagnose = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuExtrasDiagnose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                // SelectMany flattens the Diagnose groups, and Single requires the item once among
                // all their sub-items.
                ToolStripItem clear = diagnose.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(g => g.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == "Rückgängig-Liste leeren");
                Assert.True(clear.Enabled);
                extras.HideDropDown();
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the OGR driver list opens inside the screen's working area and names the
        /// GeoJSON driver.
        /// </summary>
        [Fact]
        public void TheOgrDriverListFitsOnTheScreen()
        {
            EMDocument doc = NewDocument();
            System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Empty;
            string list = null;
            // The list's dialog read and closed once it shows.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The first modal form in OpenForms is taken as the driver list.
                Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (shown == null)
                    return;
                // Bounds and the text of every text box are copied before Close, since the form is
                // gone afterwards.
                bounds = shown.Bounds;
                // The texts are joined with line breaks so one Contains check covers all boxes.
                list = string.Join("\n", Descendants(shown).OfType<TextBoxBase>().Select(t => t.Text));
                shown.Close();
            };
            try
            {
                // Extras > Diagnose > Information > Verfügbare OGR-Treiber anzeigen.
                var extras = (ToolStripMenuItem)doc.Form.GetType().GetField("extrasToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                extras.ShowDropDown();
                var diagnose = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuExtrasDiagnose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                ToolStripItem drivers = diagnose.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(g => g.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Text == "Verfügbare OGR-Treiber anzeigen");
                extras.HideDropDown();
                timer.Start();
                // The click can return before the list is read; the loop below waits for it.
                drivers.PerformClick();
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // Pumps messages for at most 10 s, stopping as soon as the timer has read the
                // list.
                while (list == null && wait.ElapsedMilliseconds < 10000)
                    Application.DoEvents();
                // Contains holds only if the whole window lies inside the working area of the
                // screen showing the main window.
                Assert.True(Screen.FromControl((Form)doc.Form).WorkingArea.Contains(bounds));
                // The provider the layer tests use must be among the listed drivers.
                Assert.Contains("GeoJSON", list);
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the settings wizard shows the aggregation settings on the
        /// Gebietsorganisation tab and the document settings on the first tab.
        /// </summary>
        [Fact]
        public void TheSettingsAggregationTabShowsTheTerritorySettings()
        {
            EMDocument doc = NewDocument();
            try
            {
                // Extras > Einstellungen, as the command hands the settings to the dialog.
                doc.DocumentSettings.AggregationSettings = BriveVik.Easymap.Aggregation.AggregationGlobalSettings.Instance;
                // The wizard is only constructed, not shown; the assertions read its m_grids array
                // directly.
                using (var dlg = new BriveVik.Easymap.App.Dialogs.AppInfo.AppSettingsWizard { GlobalSettings = doc.DocumentSettings })
                {
                    var grids = (PropertyGrid[])dlg.GetType().GetField("m_grids", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    // The enum value indexes the array of grids, one per tab; that grid must hold
                    // the aggregation settings object itself.
                    Assert.Same(BriveVik.Easymap.Aggregation.AggregationGlobalSettings.Instance, grids[(int)BriveVik.Easymap.GlobalSettingsTabs.TabGebietsorganisation].SelectedObject);
                    // The first grid holds the document settings object itself.
                    Assert.Same(doc.DocumentSettings, grids.First().SelectedObject);
                }
            }
            finally
            {
                // Undone before the document closes, so the settings are not left pointing at the
                // shared aggregation object.
                doc.DocumentSettings.AggregationSettings = null;
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that Zurücksetzen on a chosen location symbol restores the default, through the
        /// property descriptor as the settings grid uses it.
        /// </summary>
        [Fact]
        public void ResetOnAChosenLocationSymbolInTheSettingsGridBringsBackTheDefaultSymbol()
        {
            // Gebietsorganisation settings: a symbol chosen for the finest district locations, then Zurücksetzen on
            // it, as the settings grid resets a property.
            var settings = BriveVik.Easymap.Aggregation.AggregationGlobalSettings.Instance;
            // The property is reached through TypeDescriptor, as a PropertyGrid reaches it, so the
            // reset calls below behave as the grid's Zurücksetzen.
            var symbol = System.ComponentModel.TypeDescriptor.GetProperties(settings)["AggLocSymbol1"];
            try
            {
                // Copying symbol 2 into symbol 1 gives it a chosen value that can be reset.
                settings.AggLocSymbol1 = settings.AggLocSymbol2;
                Assert.True(symbol.CanResetValue(settings));
                symbol.ResetValue(settings);
                // ShouldSerializeValue false after the reset means the property holds its default
                // again.
                Assert.False(symbol.ShouldSerializeValue(settings));
            }
            finally
            {
                // The registry value Settings/AggLocSymbol1 is reset whatever happened above, so
                // tests after this one read the default.
                BriveVik.Common.Registry.Registry.Default.ResetValue("Settings", "AggLocSymbol1");
            }
        }

        /// <summary>
        /// Checks that changing a setting in the settings dialog asks whether it applies to the
        /// document or to all, with the question owned by the dialog, and that cancelling keeps the
        /// old value.
        /// </summary>
        [Fact]
        public void ASettingChangedInTheSettingsDialogAsksWhetherItAppliesToTheDocumentOrToAll()
        {
            EMDocument doc = NewDocument();
            var timer = new Timer { Interval = 300 };
            // Written by the timer and read after SetValue returns.
            Form asked = null, owner = null;
            try
            {
                // Extras > Einstellungen, as the command hands the settings to the dialog.
                using (var dlg = new BriveVik.Easymap.App.Dialogs.AppInfo.AppSettingsWizard { GlobalSettings = doc.DocumentSettings })
                {
                    dlg.Show((IWin32Window)doc.Form);
                    // Rückgängig verwenden = Nein; the question is cancelled.
                    timer.Tick += (s, e) =>
                    {
                        asked = Application.OpenForms.OfType<BriveVik.Easymap.App.Dialogs.DlgAskModifyGlobalSetting>().FirstOrDefault();
                        if (asked == null)
                            return;
                        timer.Stop();
                        // The owner is captured before the question is cancelled.
                        owner = asked.Owner;
                        ((Button)asked.CancelButton).PerformClick();
                    };
                    timer.Start();
                    var grids = (PropertyGrid[])dlg.GetType().GetField("m_grids", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    // Setting UseUndo through its property descriptor, as the grid does, brings up
                    // the question before SetValue returns.
                    System.ComponentModel.TypeDescriptor.GetProperties(grids[0].SelectedObject)["UseUndo"].SetValue(grids[0].SelectedObject, false);

                    Assert.NotNull(asked);
                    // The settings dialog owns the question, so it appears over that dialog and
                    // not over the main window.
                    Assert.Same(dlg, owner);
                    // The cancelled question leaves UseUndo at true.
                    Assert.True(doc.DocumentSettings.UseUndo);
                }
            }
            finally
            {
                timer.Dispose();
                doc.DocumentSettings.ParentWindow = null;
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the rows of the document settings show German names, including the
        /// document-only row on the Tabellen tab.
        /// </summary>
        [Fact]
        public void TheDocumentsSettingsNameTheirRowsInGerman()
        {
            EMDocument doc = NewDocument();
            // DebugFeatures is global, so its value is kept and restored in finally.
            bool debug = BriveVik.Common.GlobalConfig.DebugFeatures;
            try
            {
                // Extras > Einstellungen, as the command hands the settings to the dialog; the Tabellen tab's
                // document-only row is shown with the debug features.
                BriveVik.Common.GlobalConfig.DebugFeatures = true;
                using (var dlg = new BriveVik.Easymap.App.Dialogs.AppInfo.AppSettingsWizard { GlobalSettings = doc.DocumentSettings })
                {
                    dlg.Show((IWin32Window)doc.Form);
                    // One pass of the message loop lets the shown dialog fill its grids before
                    // they are read.
                    Application.DoEvents();
                    var grids = (PropertyGrid[])dlg.GetType().GetField("m_grids", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    // all is declared first and assigned on the next line because a lambda cannot
                    // refer to itself in its own declaration.
                    Func<GridItem, System.Collections.Generic.IEnumerable<GridItem>> all = null;
                    // Yields every item below g, each before its own children.
                    all = g => g.GridItems.Cast<GridItem>().SelectMany(k => new[] { k }.Concat(all(k)));
                    // Starting from the tab's selected item and climbing through Parent reaches
                    // the grid's root, from which every row can be reached.
                    GridItem root = grids[(int)BriveVik.Easymap.GlobalSettingsTabs.TabTabellen].SelectedGridItem;
                    while (root.Parent != null)
                        root = root.Parent;
                    // Single by descriptor name requires the row once on that tab.
                    GridItem row = all(root).Single(i => i.PropertyDescriptor?.Name == "PreserveAnalysisFilter");
                    Assert.Equal("Analysefilter beibehalten", row.Label);
                    // The row's parent category reads Tabellen.
                    Assert.Equal("Tabellen", row.Parent.Label);
                    Assert.DoesNotContain(all(root), i => i.Label.StartsWith("****"));
                }
            }
            finally
            {
                BriveVik.Common.GlobalConfig.DebugFeatures = debug;
                doc.DocumentSettings.ParentWindow = null;
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the shown main window's menu starts below the window's top edge, inside the
        /// window.
        /// </summary>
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
                // Messages are pumped for one second before the position is read.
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

        /// <summary>
        /// Checks that Enter in a text box of the docked property panel commits the typed value to
        /// the selected object.
        /// </summary>
        [Fact]
        public void AValueTypedInTheDockedPropertyPanelIsTakenOnEnter()
        {
            EMDocument doc = NewDocument();
            try
            {
                var form = (Form)doc.Form;
                form.Show();
                // Fenster > Eigenschaften, showing the sheet's rows.
                Command show = NewCommand("BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster.ShowEigenschaftenfensterCommand", new System.ComponentModel.Container());
                show.GetType().GetProperty("Form", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(show, form);
                show.ExecuteAsync(form).Wait();
                // Single requires one property panel in the form after the command ran.
                var view = Descendants(form).OfType<BriveVik.Easymap.Controls.PropertyView.PropertyView>().Single();
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The sheet is selected directly in the panel, so its rows show.
                view.SelectectedObjects = new object[] { sheet };

                // Bezeichnung: a name typed, Enter pressed in the box (the main window sees the key first, KeyPreview).
                TextBox box = Descendants(view).OfType<TextBox>().First(t => t.Text == sheet.Caption);
                // Focus and one pass of the message loop make the box the focused control before
                // the key arrives.
                box.Focus();
                Application.DoEvents();
                box.Text = "Blatt Enter";
                // 0x100 is the Windows WM_KEYDOWN message with Enter as its key; sending it
                // through the box's WndProc follows the path a real key press takes.
                object[] keyDown = { Message.Create(box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero) };
                typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, keyDown);
                // The caption holds the typed text right after Enter.
                Assert.Equal("Blatt Enter", sheet.Caption);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that the Diagnose menu has an Information group and more than 20 entries in all.
        /// </summary>
        [Fact]
        public void TheDiagnoseMenuListsItsCommands()
        {
            EMDocument doc = NewDocument();
            try
            {
                var diagnose = (ToolStripMenuItem)doc.Form.GetType().GetField("mnuExtrasDiagnose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                var groups = diagnose.DropDownItems.OfType<ToolStripMenuItem>().ToList();
                Assert.Contains(groups, g => g.Text == "Information");
                // Each group counts its sub-items, or 1 if it has none, and the sum must exceed
                // 20; groups of 8, 7, 0 and 6 items count 8 + 7 + 1 + 6 = 22.
                Assert.True(groups.Sum(g => Math.Max(1, g.DropDownItems.Count)) > 20);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        /// <summary>
        /// Checks that saving drops the star from the title and names the file, and that a further
        /// change brings the star back.
        /// </summary>
        [Fact]
        public void AfterSavingTheTitleNamesTheFileWithoutTheStarAndAChangeBringsItBack()
        {
            EMDocument doc = NewDocument();
            var form = (Form)doc.Form;
            // A fixed file name, so the name part of the title after saving is known.
            string file = Path.Combine(Path.GetTempPath(), "easymap-titel.empx");
            try
            {
                // Each call inserts a rectangle and so modifies the document.
                Func<bool> change = () => new BriveVik.Easymap.App.Factories.WindowlessComponents.RectFactory { Document = doc }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche);
                Assert.True(change());
                // The title of a new, changed document ends with its default name and a star.
                Assert.EndsWith(" - Kartenmappe *", form.Text);
                // Datei > Speichern under the file name the Speichern-unter dialog gives the document.
                doc.Filename = file;
                ((Command)form.GetType().GetField("cmdFileSave", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).ExecuteAsync(form).Wait();
                // The save wrote the file to the path set on the document.
                Assert.True(File.Exists(file));
                // After saving, the title shows the file name without its extension and no star.
                Assert.EndsWith(" - easymap-titel", form.Text);
                Assert.True(change());
                // A new change puts the star back behind the file name.
                Assert.EndsWith(" - easymap-titel *", form.Text);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Checks that the title painted by the main window changes on screen when the window's
        /// text changes.
        /// </summary>
        [Fact]
        public void TheTitleBarPaintsTheWindowsNewText()
        {
            EMDocument doc = NewDocument();
            try
            {
                // The main window paints its own title (MetroForm); a document's "*" going is painted, read from the screen.
                var form = (Form)(object)doc.Form;
                form.Show();
                // title sets the text, pumps messages for about a second, then copies a strip from
                // the screen and returns it as PNG bytes.
                Func<string, byte[]> title = text =>
                {
                    form.Text = text;
                    // Fifty passes with 20 ms sleeps, about one second, give the window time to
                    // repaint its title.
                    for (int i = 0; i < 50; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    // The strip is the window's width and 20 pixels high.
                    using (var shot = new System.Drawing.Bitmap(form.Width, 20))
                    using (var g = System.Drawing.Graphics.FromImage(shot))
                    using (var png = new MemoryStream())
                    {
                        // The strip starts at the client area's origin on screen, where this
                        // window paints its title.
                        g.CopyFromScreen(form.PointToScreen(System.Drawing.Point.Empty), System.Drawing.Point.Empty, shot.Size);
                        shot.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                        return png.ToArray();
                    }
                };
                byte[] modified = title("Kartenmappe *");
                // Different bytes for the two texts show the painted title changed; equal images
                // would mean the old text stayed on screen.
                Assert.NotEqual(modified, title("Kartenmappe"));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
