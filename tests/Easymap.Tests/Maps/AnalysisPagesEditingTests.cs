/*
 * Drives the mapping program's documents through their Eigenschaften pane (PropertyView), their
 * commands and their UndoManager, checking what each edit records, whether the document becomes
 * modified, and what analyses, legends, diagrams and result tables show after Rückgängig and
 * Wiederholen. Most tests run inside OnTheUiThread, which creates a document, points Deferrer's
 * thread field at the test thread, and afterwards restores that field, closes the document and
 * deletes Folder. Helpers such as AreaColouring, SymbolAnalysisPages, Werte and SheetKreis build
 * the data in Folder and open its pages. Find and the local `all` lambdas search the control tree.
 * Modal dialogs are answered by WinForms timers whose ticks run inside the dialog's own message
 * loop. Pump or paired Deferrer.RunPendingActions calls let deferred steps finish before each
 * assertion.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.PropertyView;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using Xunit;

namespace Easymap.Tests.Maps
{
    // An existing analysis edited again: its row opens the analysis's own pages, and a change on them is one undo step.
    public class AnalysisPagesEditingTests
    {
        /// <summary>
        /// One fixed folder under the temp path, shared by every helper that writes CSV tables or
        /// saved documents; each test that builds a document deletes it recursively when it ends,
        /// so no file outlives its test.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "easymap-test-analysis-pages");

        // An area colouring of the squares A/B/C as its wizard inserts it (factory), its column Umsatz chosen on its pages.
        static EinfacheFlaechenfarbung AreaColouring(EMDocument doc, out PropertyView view)
        {
            // Builds the squares layer with its table in Folder and hands the table out, because
            // the area colouring is inserted on that pair.
            var layer = KopplungTests.SquaresAndTable(doc, Folder, out var table);
            // Inserts the colouring with its three classes as its factory leaves it; the tests
            // below rely on that count of 3 before they change it.
            var analysis = Easymap.Tests.Maps.AnalysisTests.InsertAreaColouring(doc, layer, table);
            // Opening the properties creates the PropertyView node that the next line looks up;
            // AssertCompleted requires the task to have finished synchronously here.
            DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
            // Single() means exactly one PropertyView exists among the document's nodes; all later
            // lookups of pages go through this view.
            view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
            // Choosing the column on the classification page does not change the analysis at once;
            // it queues the panel's step, which the two passes below run.
            Find<PageKlassifizierung>(view).DataColumnName = "Umsatz";
            // The panel's step is an idle action, which a pass longer than 200 ms leaves to the next.
            Deferrer.RunPendingActions();
            Deferrer.RunPendingActions();
            return analysis;
        }

        /// <summary>
        /// Depth-first, pre-order search: the control itself is returned if it is a T, otherwise
        /// the first match found among its children in Controls order, or null when the subtree
        /// holds none. Because the parent is tested first, a T nested inside another T is never
        /// reached.
        /// </summary>
        static T Find<T>(Control control) where T : Control
        {
            // FirstOrDefault stops at the first non-null result, so only the subtrees before the
            // match are searched.
            return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        [Fact]
        public void EditingAnAnalysisRowShowsTheAnalysisPages()
        {
            // Runs without OnTheUiThread, so Deferrer's thread field is left as it is, and the
            // cleanup below is done by hand.
            var doc = HierarchyTests.NewDocument();
            try
            {
                // The pages the colouring's own editing opened stay in the same view, which the
                // row's editing must now fill.
                var analysis = AreaColouring(doc, out var view);
                // Inhalt's double click on the analysis's row.
                DocumentHelper.DoEditPropertiesAsync(doc, analysis.AnalyseLayer).AssertCompleted();
                // Same checks identity: editing the AnalyseLayer row must select the analysis
                // object itself, not the layer the row stands for.
                Assert.Same(analysis, view.SelectectedObjects.Single());
            }
            finally
            {
                // Closes without saving (false), then removes everything the test wrote under
                // Folder.
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void AChangeOnTheAnalysisPagesMarksTheDocumentAndIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                var analysis = AreaColouring(doc, out var view);
                // Clearing the undo history drops the insert and column steps, so the counts below
                // see only the class-count change.
                doc.UndoManager.Clear();
                // The factory's colouring starts with three classes, the baseline the change to 2
                // is measured against.
                Assert.Equal(3, analysis.Klassifizierung.Count);

                // Anzahl Klassen 3 -> 2.
                Find<EditCtrl>(view).SetAnzahlKlassen(2);
                Deferrer.RunPendingActions();
                Deferrer.RunPendingActions();
                // Two classes now: the idle action has rebuilt the classification.
                Assert.Equal(2, analysis.Klassifizierung.Count);
                Assert.True(doc.Modified);
                // Exactly one container: the class-count change and the rebuild it causes are
                // recorded together, not as separate steps.
                Assert.Single(doc.UndoManager.UndoContainers);

                // Undo then Redo, each followed by one pass of deferred actions, so the rebuild of
                // the classes has run before the count is read.
                doc.UndoManager.Undo();
                Deferrer.RunPendingActions();
                Assert.Equal(3, analysis.Klassifizierung.Count);
                doc.UndoManager.Redo();
                Deferrer.RunPendingActions();
                Assert.Equal(2, analysis.Klassifizierung.Count);
            });
        }

        [Fact]
        public void AColumnChangeComesBackWithRedoAfterASheetLegendInsertedAfterItWasUndone()
        {
            OnTheUiThread(doc =>
            {
                var analysis = AreaColouring(doc, out var view);
                // Only the column change and the legend insert below are in the history after
                // this.
                doc.UndoManager.Clear();
                // Spalte Gebiet on its pages, then "Neue Legende auf dem Blatt"; both undone, both redone in order.
                Find<PageKlassifizierung>(view).DataColumnName = "Gebiet";
                // The panel's step is an idle action, which a pass longer than 200 ms leaves to the next.
                Deferrer.RunPendingActions();
                Deferrer.RunPendingActions();
                // The command type is looked up by name in the application's assembly and built by
                // reflection with (document, analysis); if the name no longer resolves, GetType
                // returns null and CreateInstance throws.
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
                command.ExecuteAsync().AssertCompleted();
                // The new sheet legend is the single AnalysisLegendComponent that has a
                // LegendBuilder; Single fails on none or more than one.
                var legend = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
                // Two undos take back the legend insert and then the column change, newest first.
                doc.UndoManager.Undo();
                doc.UndoManager.Undo();
                Deferrer.RunPendingActions();
                // With both undone the column is the Umsatz chosen in AreaColouring, and both
                // steps wait on the redo stack.
                Assert.Equal("Umsatz", analysis.DataColumnNames[0]);
                Assert.Equal(2, doc.UndoManager.RedoContainers.Count());

                // The first Wiederholen replays only the older step, the column change, so the
                // legend is still deleted at this point.
                doc.UndoManager.Redo();
                Deferrer.RunPendingActions();
                Assert.Equal("Gebiet", analysis.DataColumnNames[0]);
                Assert.True(legend.Deleted);
                // The second Wiederholen restores the legend; the pair shows that redo replays the
                // steps in the order they were done.
                doc.UndoManager.Redo();
                Assert.False(legend.Deleted);
            });
        }

        [Fact]
        public void ALupeInsertedAndTheAnalysisDeletedWhileItIsShownAreOneUndoStepEach()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                doc.UndoManager.Clear();
                // Einfügen > Objekte > Lupe dragged on the map, its dialog accepted: the Lupe draws the colouring at its own scale.
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The first map area's bounds on the sheet give the place where the Lupe is
                // dragged.
                var loc = sheet.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>(false).First().RootLocation.Bounds;
                // While the Lupe's dialog is modal, each tick clicks the AcceptButton of the last
                // modal form; the null checks make a tick do nothing while no such form or button
                // exists, and the timer keeps ticking until disposed.
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) => (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.AcceptButton as Button)?.PerformClick();
                timer.Start();
                // The Lupe covers the top-left quarter of the map area: bounds at (10, 20) sized
                // 200 by 100 give a rectangle at (10, 20) sized 100 by 50. CreateAndInsert returns
                // only after the dialog has been accepted.
                Assert.True(new BriveVik.Easymap.App.Factories.WindowlessComponents.LupeFactory { Document = doc }.CreateAndInsert(sheet, new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(loc.X, loc.Y, loc.Width / 2, loc.Height / 2))));
                // Disposing stops the timer, so no later modal dialog in this test is accepted by
                // it.
                timer.Dispose();
                // Exactly one Lupe among the sheet's children, kept to check its Deleted flag
                // after Rückgängig.
                var lupe = sheet.Childs.OfType<BriveVik.WindowlessComponents.Special.Predefined.Lupe>().Single();
                Pump();
                // One Rückgängig removes it.
                doc.UndoManager.Undo();
                Pump();
                Assert.True(lupe.Deleted);
                // An empty history after one undo shows that the Lupe's insert was a single
                // container.
                Assert.Empty(doc.UndoManager.UndoContainers);

                // Löschen of the shown analysis in Inhalt.
                DocumentHelper.DeleteComponents(doc, new[] { analysis.AnalyseLayer });
                Pump();
                // The single container carries the delete's name, so deleting the analysis shown
                // in the pane adds no step of its own.
                Assert.Equal("Löschen von Flächenfärbung", doc.UndoManager.UndoContainers.Single().Name);
            });
        }

        [Fact]
        public void TheShownAnalysisDeletedLeavesEigenschaftenEmpty()
        {
            OnTheUiThread(doc =>
            {
                var analysis = AreaColouring(doc, out var view);
                // Löschen of the shown analysis in Inhalt: its pages go from the pane.
                DocumentHelper.DeleteComponents(doc, new[] { analysis.AnalyseLayer });
                // One pass is enough for the view to drop the deleted analysis from its selection.
                Deferrer.RunPendingActions();
                Assert.Empty(view.SelectectedObjects);
            });
        }

        // "Feld hinzufügen" on the table: the Tabellen panel's dialog, a field "Neu", OK.
        static void AddField(EMDocument doc, BriveVik.Easymap.App.DataManager.EMDataSource table)
        {
            // Shown modeless with the document window as owner, so the test reaches its controls
            // directly instead of through a timer; the using block disposes the dialog after OK.
            using (var dialog = new BriveVik.Easymap.App.Dialogs.AddColumnDialog { DataSource = table })
            {
                dialog.Show(doc.Form);
                // The dialog has one TextBox, the field's name; Single fails if that changes.
                dialog.Controls.OfType<TextBox>().Single().Text = "Neu";
                // The OK button is found by its text, because the dialog holds more than one
                // button.
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
            // Lets the deferred part of the field insert run before the caller reads the history.
            Deferrer.RunPendingActions();
        }

        [Fact]
        public void AFieldAddedToTheShownAnalysisTableIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                var analysis = AreaColouring(doc, out var view);
                doc.UndoManager.Clear();
                // "Feld hinzufügen" on its table (the Tabellen panel's dialog, OK): one step, which one Rückgängig takes back.
                AddField(doc, (BriveVik.Easymap.App.DataManager.EMDataSource)analysis.DataSource);
                // Exactly one container, with this name, in the history.
                Assert.Equal(new[] { "Feld hinzufügen annullieren" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Deferrer.RunPendingActions();
                Assert.Empty(doc.UndoManager.UndoContainers);
            });
        }

        [Fact]
        public void AFieldAddedToADatengebirgesTableIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                // A third column Kosten is added to the squares' table; the Datengebirge uses
                // Umsatz.
                var layer = KopplungTests.SquaresAndTable(doc, Folder, out var table, "Gebiet;Umsatz;Kosten\nA;10;70\nB;55;20\nC;90;40\n");
                // InsertAnalysis<T> inserts an analysis of the given type on the column named
                // last.
                Easymap.Tests.Maps.AnalysisTests.InsertAnalysis<Datengebirge>(doc, layer, table, "Umsatz");
                Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                // "Feld hinzufügen" on its table (the Tabellen panel's dialog, OK): one step, which one Rückgängig takes back.
                AddField(doc, table);
                Assert.Equal(new[] { "Feld hinzufügen annullieren" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Deferrer.RunPendingActions();
                // After the undo the field is still reachable by name in Columns but flagged
                // Deleted, so undo marks the column instead of removing it from the collection.
                Assert.True(table.Columns["Neu"].Deleted);
                Assert.Empty(doc.UndoManager.UndoContainers);
            });
        }

        // Klassen: "abc" typed into Anzahl Klassen + Return: the row's label turns red and its tooltip reads why the value was
        // refused (the text was shown nowhere).
        [Fact]
        public void ARefusedValuesMessageIsTheTooltipOfItsRow()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                AreaColouring(doc, out var view);
                // The SettingsGrid inside the classification editor is where the Anzahl Klassen
                // row lives.
                var grid = Find<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>(Find<EditCtrl>(view));
                // Declared as null first so the lambda can call itself; it yields the control and
                // then all its descendants, parents before children.
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // The row is found by its label's text, and its TextBox is the label's sibling in
                // the same parent.
                var label = all(grid).OfType<Label>().Single(l => l.Text == "Anzahl Klassen");
                var box = label.Parent.Controls.OfType<TextBox>().Single();
                box.Text = "abc";
                // OnKeyDown is protected, so it is invoked by reflection with Return, which raises
                // the box's KeyDown handlers as a real key press would; a virtual override in the
                // box's class is the one called.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                // The grid item named Anzahl Klassen carries the refusal text in Error; it must
                // not be empty.
                string error = grid.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>().Single(i => i.PropertyName == "Anzahl Klassen").Error;
                Assert.False(string.IsNullOrEmpty(error));
                Assert.Equal(System.Drawing.Color.Red, label.ForeColor);
                // The grid's tooltip is a private field read by reflection; the label's tooltip
                // must be exactly the item's Error text.
                Assert.Equal(error, ((ToolTip)typeof(BriveVik.Common.Controls.PropertyEditors.SettingsGrid).GetField("m_toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)).GetToolTip(label));
            });
        }

        // Klassen: "abc" refused in Anzahl Klassen, then the value the row shows (3) typed back + Return: the label is no longer
        // red and has no tooltip (a text equal to the shown value was passed over before the mark was cleared).
        [Fact]
        public void ARefusedValuesMarkGoesWhenTheShownValueIsTypedBack()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                AreaColouring(doc, out var view);
                var grid = Find<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>(Find<EditCtrl>(view));
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                var label = all(grid).OfType<Label>().Single(l => l.Text == "Anzahl Klassen");
                var box = label.Parent.Controls.OfType<TextBox>().Single();
                // "abc" is refused first, then "3", the value the row already shows, is typed back
                // and confirmed with Return the same way.
                foreach (string text in new[] { "abc", "3" })
                {
                    box.Text = text;
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                }
                // ControlText is the label's normal colour, so the red mark is gone.
                Assert.Equal(System.Drawing.SystemColors.ControlText, label.ForeColor);
                // ToolTip.GetToolTip returns an empty string when a control has no tooltip, so ""
                // means the message was removed.
                Assert.Equal("", ((ToolTip)typeof(BriveVik.Common.Controls.PropertyEditors.SettingsGrid).GetField("m_toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)).GetToolTip(label));
            });
        }

        [Fact]
        public void ADatengebirgesColumnChangedOnItsPagesIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                var layer = KopplungTests.SquaresAndTable(doc, Folder, out var table, "Gebiet;Umsatz;Kosten\nA;10;70\nB;55;20\nC;90;40\n");
                var analysis = Easymap.Tests.Maps.AnalysisTests.InsertAnalysis<Datengebirge>(doc, layer, table, "Umsatz");
                DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                // Two passes let the pages finish their idle actions before the history is
                // cleared, so none of them lands in the step checked below.
                Deferrer.RunPendingActions();
                Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                // Spalte Kosten on its pages: one step "Datengebirge bearbeiten", which one Rückgängig takes back and Wiederholen brings again.
                Find<PageKlassifizierung>(view).DataColumnName = "Kosten";
                Deferrer.RunPendingActions();
                Deferrer.RunPendingActions();
                // The column change is exactly one container with the analysis's edit name.
                Assert.Equal(new[] { "Datengebirge bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Deferrer.RunPendingActions();
                // DataColumnNames[0] is the column the analysis reads; undo restores Umsatz and
                // redo brings Kosten back.
                Assert.Equal("Umsatz", analysis.DataColumnNames[0]);
                doc.UndoManager.Redo();
                Deferrer.RunPendingActions();
                Assert.Equal("Kosten", analysis.DataColumnNames[0]);
            });
        }

        [Fact]
        public void EigenschaftenChosenAgainOnAKontinuierlichAreaColouringRecordsNothing()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // Klassifizierung Kontinuierlich on its pages.
                var page = Find<PageKlassifizierung>(view);
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // The Klassifizierung row is the Panel holding a Label with that text; its single
                // ComboBox is the list of classification kinds.
                var combo = all(page.GetSettingsGrid()).OfType<Panel>().Single(p => p.Controls.OfType<Label>().Any(l => l.Text == "Klassifizierung")).Controls.OfType<ComboBox>().Single();
                // The entry is chosen by its ToString text; if it were missing, FindIndex gives
                // -1, which clears the selection and fails the check below.
                combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "Kontinuierlich");
                Pump();
                // Klassenlos is true once the continuous classification has been taken by the
                // analysis.
                Assert.True(analysis.Klassifizierung.Klassenlos);
                // History and modified flag are reset after the choice, so the checks below see
                // only what the repeated opening of the pages does.
                doc.UndoManager.Clear();
                doc.Modified = false;
                // Eigenschaften chosen again on it: no step, the document unmarked.
                DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
                Pump();
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.False(doc.Modified);
            });
        }

        [Fact]
        public void TheTableWindowsOpenedWhileTheAnalysisIsShownRecordNothing()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // Pump lets the pages settle, so their deferred work does not land after the
                // history is cleared.
                Pump();
                doc.UndoManager.Clear();
                doc.Modified = false;
                // Tabelle anzeigen on its table in Tabellen, and on the analysis in Inhalt (its result table): no step, the
                // document unmarked.
                ((BriveVik.Easymap.App.DataManager.EMDataSource)analysis.DataSource).Commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(c => c.Name == "cmdShowTableWindow").ExecuteAsync().AssertCompleted();
                // The result table of the analysis is opened through the analysis command built by
                // reflection with (document, analysis).
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowResultTable"), doc, analysis);
                command.ExecuteAsync().AssertCompleted();
                Pump();
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.False(doc.Modified);
            });
        }

        [Fact]
        public void AClassCountRedoneKeepsTheColumnsOfTheOpenResultTable()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // Inhalt > Ergebnistabelle anzeigen: Umsatz | Farbe | Schlüssel | Gebietsname.
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowResultTable"), doc, analysis);
                command.ExecuteAsync().AssertCompleted();
                Pump();
                // The result window's grid is the Grid of the single GridControl the document
                // holds.
                var grid = doc.FindTypedObject(typeof(BriveVik.Easymap.Controls.GridControl.GridControl), false).Cast<BriveVik.Easymap.Controls.GridControl.GridControl>().Single().Grid;
                // Lists the captions of the visible columns with a caption, joined by " | "; it
                // reads the grid each time it is called, so later calls show the current columns.
                Func<string> columns = () => string.Join(" | ", grid.Cols.Cast<C1.Win.C1FlexGrid.Column>().Where(c => c.Visible && c.Caption != "").Select(c => c.Caption));
                Assert.Equal("Umsatz | Farbe | Schlüssel | Gebietsname", columns());
                // Klassen 3 -> 4, Rückgängig, Wiederholen: the window shows the same columns, nothing traced.
                Find<EditCtrl>(view).SetAnzahlKlassen(4);
                Pump();
                doc.UndoManager.Undo();
                Pump();
                // Counts TracingError events during the redo only; each raised event adds one, and
                // the test wants none.
                int traced = 0;
                EventHandler count = (s, e) => traced++;
                BriveVik.Common.Logging.TraceHelper.TracingError += count;
                doc.UndoManager.Redo();
                Pump();
                // The handler is removed before the assertions, so a later test's traces are not
                // counted here.
                BriveVik.Common.Logging.TraceHelper.TracingError -= count;
                Assert.Equal(4, analysis.Klassifizierung.Count);
                Assert.Equal("Umsatz | Farbe | Schlüssel | Gebietsname", columns());
                Assert.Equal(0, traced);
            });
        }

        // Inhalt > Ergebnistabelle anzeigen on the analysis; the columns its window shows.
        static Func<string> ShowResultTable(EMDocument doc, BriveVik.Maps.Analysis.Analysis analysis)
        {
            var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowResultTable"), doc, analysis);
            command.ExecuteAsync().AssertCompleted();
            Pump();
            var grid = doc.FindTypedObject(typeof(BriveVik.Easymap.Controls.GridControl.GridControl), false).Cast<BriveVik.Easymap.Controls.GridControl.GridControl>().Single().Grid;
            return () => string.Join(" | ", grid.Cols.Cast<C1.Win.C1FlexGrid.Column>().Where(c => c.Visible && c.Caption != "").Select(c => c.Caption));
        }

        // Rückgängig and Wiederholen of the last step: the open result table keeps its columns (or shows those of the
        // step undone), nothing traced.
        static void UndoAndRedoKeepTheColumns(EMDocument doc, Func<string> columns, string undone = null)
        {
            // The columns before the undo are the expected state after the redo.
            string shown = columns();
            int traced = 0;
            EventHandler count = (s, e) => traced++;
            BriveVik.Common.Logging.TraceHelper.TracingError += count;
            try
            {
                doc.UndoManager.Undo();
                Pump();
                // With undone null the undo must leave the columns as they were; with a text, the
                // undo must show exactly that text. For example, the coupling test passes
                // "Schlüssel | Gebietsname | Farbe | Größe | Benutzerdefiniert".
                Assert.Equal(undone ?? shown, columns());
                doc.UndoManager.Redo();
                Pump();
                Assert.Equal(shown, columns());
                // No TracingError may have been raised during the undo or the redo.
                Assert.Equal(0, traced);
            }
            finally
            {
                // Removed in finally, so a failed assertion does not leave a handler on the static
                // event for other tests.
                BriveVik.Common.Logging.TraceHelper.TracingError -= count;
            }
        }

        [Fact]
        public void ADataBasisChangeUndoneAndRedoneKeepsTheColumnsOfTheOpenResultTable()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out _);
                var columns = ShowResultTable(doc, analysis);
                Assert.Equal("Umsatz | Farbe | Schlüssel | Gebietsname", columns());
                // The Tabelle row's editor (Datengrundlage): the data-basis wizard finished on the same table.
                var timer = new Timer { Interval = 300 };
                // Clicks the Finish button of the last visible modal form only if it is a
                // WizardDialog; other modal forms are passed over and the timer tries again.
                timer.Tick += (s, e) => (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog)?.FinishButton.PerformClick();
                timer.Start();
                // The Datengrundlage command of the analysis is built by reflection and shows the
                // data-basis wizard, which the timer finishes on the same table.
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowDatengrundlage"), doc, analysis);
                command.ExecuteAsync().AssertCompleted();
                timer.Dispose();
                Pump();
                // The history is not cleared in this test, so the check is on the first container
                // in UndoContainers' order rather than on a single entry.
                Assert.Equal("Flächenfärbung: Datengrundlage", doc.UndoManager.UndoContainers.First().Name);
                UndoAndRedoKeepTheColumns(doc, columns);
            });
        }

        // The analysis's command Gestaltungsmerkmale koppeln (CommandUnivariatSetzen), its dialog accepted.
        static void Koppeln(EMDocument doc, Symbolanalyse analysis)
        {
            // Each tick accepts the last visible modal form through its AcceptButton; ticks before
            // the dialog opens do nothing.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible)?.AcceptButton as Button)?.PerformClick();
            timer.Start();
            // CommandUnivariatSetzen is built by reflection with (document, analysis) and opens
            // its dialog modally inside ExecuteAsync.
            var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandUnivariatSetzen"), doc, analysis);
            command.ExecuteAsync().AssertCompleted();
            timer.Dispose();
            // Lets the result window and the deferred work catch up with the coupling before the
            // caller reads the columns.
            Pump();
        }

        [Fact]
        public void ACouplingUndoneAndRedoneShowsTheColumnsOfEachStateInTheOpenResultTable()
        {
            OnTheUiThread(doc =>
            {
                SymbolAnalysisPages(doc, out var analysis);
                var columns = ShowResultTable(doc, analysis);
                // The result window is opened before the coupling, so the test checks how an open
                // window follows the change.
                Koppeln(doc, analysis);
                Assert.Equal("Symbole: Gestaltungsmerkmale koppeln", doc.UndoManager.UndoContainers.First().Name);
                // After the coupling the window shows the key columns and one Kombiniert column
                // instead of the separate characteristics.
                Assert.Equal("Schlüssel | Gebietsname | Kombiniert", columns());
                UndoAndRedoKeepTheColumns(doc, columns, "Schlüssel | Gebietsname | Farbe | Größe | Benutzerdefiniert");
            });
        }

        [Fact]
        public void ACouplingFillsTheOpenResultTableWithTheCoupledClasses()
        {
            OnTheUiThread(doc =>
            {
                // Farbe, Größe and Benutzerdefiniert on Umsatz, the result table open.
                var tabs = SymbolAnalysisPages(doc, out var analysis);
                // Copied to an array first; each tab is selected before its page is found, so Find
                // searches that tab's subtree.
                foreach (TabPage tab in tabs.TabPages.Cast<TabPage>().Where(t => t.Text == "Farbe" || t.Text == "Größe" || t.Text == "Benutzerdefiniert").ToArray())
                {
                    tabs.SelectedTab = tab;
                    // Each of the three characteristics gets Umsatz as its column on its own tab.
                    Find<PageKlassifizierung>(tab).DataColumnName = "Umsatz";
                    Pump();
                }
                var columns = ShowResultTable(doc, analysis);
                var grid = doc.FindTypedObject(typeof(BriveVik.Easymap.Controls.GridControl.GridControl), false).Cast<BriveVik.Easymap.Controls.GridControl.GridControl>().Single().Grid;
                // Counts empty cells in the data rows, from Rows.Fixed up to the last row, and in
                // the visible columns with a caption. With one fixed row and four rows in all,
                // rows 1 to 3 are checked; a result of 0 means every such cell shows a value.
                Func<int> blanks = () => Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed)
                    .Sum(r => Enumerable.Range(0, grid.Cols.Count).Count(c => grid.Cols[c].Visible && grid.Cols[c].Caption != "" && grid.GetDataDisplay(r, c) == ""));
                // Umsatz appears once per characteristic, each before its class column, then the
                // key columns.
                Assert.Equal("Umsatz | Farbe | Umsatz | Größe | Umsatz | Benutzerdefiniert | Schlüssel | Gebietsname", columns());
                // Gestaltungsmerkmale koppeln: Umsatz and its coupled class in every row; Rückgängig: Farbe, Größe and
                // Benutzerdefiniert again, filled; Wiederholen: the coupled classes again.
                Koppeln(doc, analysis);
                // Coupling leaves one Umsatz and the coupled class column, with every cell filled
                // as the next check requires.
                Assert.Equal("Schlüssel | Gebietsname | Umsatz | Kombiniert", columns());
                Assert.Equal(0, blanks());
                doc.UndoManager.Undo();
                Pump();
                // After the undo the characteristic columns return, now after the key columns, and
                // again with no empty cell.
                Assert.Equal("Schlüssel | Gebietsname | Umsatz | Farbe | Umsatz | Größe | Umsatz | Benutzerdefiniert", columns());
                Assert.Equal(0, blanks());
                doc.UndoManager.Redo();
                Pump();
                Assert.Equal("Schlüssel | Gebietsname | Umsatz | Kombiniert", columns());
                Assert.Equal(0, blanks());
            });
        }

        [Fact]
        public void PrimaerschluesselFestlegenOnTheTableOfAnAnalysisSetsTheKey()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                // The colouring's data source is cast to EMDataSource, the type the primary-key
                // helper takes.
                var table = (BriveVik.Easymap.App.DataManager.EMDataSource)AreaColouring(doc, out _).DataSource;
                // Tabellen: Primärschlüssel festlegen... on Daten, Gebiet checked, OK.
                var timer = new Timer { Interval = 300 };
                // Looks for a visible modal form holding a CheckedListBox; until one is open the
                // tick returns and the timer tries again 300 ms later.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    var list = dialog == null ? null : Find<CheckedListBox>(dialog);
                    if (list == null)
                        return;
                    // Checks Gebiet by its index in the list and accepts the dialog with its
                    // AcceptButton.
                    list.SetItemChecked(list.Items.IndexOf("Gebiet"), true);
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                // Runs the Primärschlüssel festlegen dialog modally with the document window as
                // owner; it returns once the timer has accepted it.
                DocumentHelper.EMDataSourceSetPrimaryKey((IWin32Window)doc.Form, doc, table);
                timer.Dispose();
                // The key is read from the DataTable behind the table: exactly one key column,
                // Gebiet.
                Assert.Equal("Gebiet", ((System.Data.DataTable)table.InnerDataSource).PrimaryKey.Single().ColumnName);
            });
        }

        [Fact]
        public void APrimaerschluesselSetOnATableIsKeptAfterSpeichernAndOpeningAgain()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                // Only the squares and their table are built here; no analysis takes part.
                KopplungTests.SquaresAndTable(doc, Folder, out var table);
                // Tabellen: Primärschlüssel festlegen... on Gebiete, Gebiet checked, OK; then Speichern, closed and opened again.
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    var list = dialog == null ? null : Find<CheckedListBox>(dialog);
                    if (list == null)
                        return;
                    list.SetItemChecked(list.Items.IndexOf("Gebiet"), true);
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                DocumentHelper.EMDataSourceSetPrimaryKey((IWin32Window)doc.Form, doc, table);
                timer.Dispose();
                // doc is passed by ref so SaveAndReload can change the test's document variable;
                // it saves to Schluessel.empx in Folder and returns the document opened again.
                var loaded = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(Folder, "Schluessel.empx"));
                try
                {
                    // The table is found again in the reloaded document by its caption Gebiete.
                    var gebiete = loaded.DataManager.DataSources.OfType<BriveVik.Easymap.App.DataManager.EMDataSource>().Single(t => t.Caption == "Gebiete");
                    // The key survives saving and opening as the single column name Gebiet.
                    Assert.Equal(new[] { "Gebiet" }, gebiete.PrimaryKey);
                }
                finally
                {
                    // The reloaded document is closed here, since OnTheUiThread closes only the
                    // document it created.
                    EMApplication.Current.CloseDocument(loaded, false);
                }
            });
        }

        [Fact]
        public void AClassCountUndoneOnTheAnalysisPagesTracesNothing()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                Pump();
                // Klassen 3 -> 4, Rückgängig: three classes again, nothing traced.
                var traced = new System.Collections.Generic.List<object>();
                EventHandler count = (s, e) => traced.Add(s);
                BriveVik.Common.Logging.TraceHelper.TracingError += count;
                // try/finally removes the handler even if the class change or the undo throws.
                try
                {
                    Find<EditCtrl>(view).SetAnzahlKlassen(4);
                    Pump();
                    doc.UndoManager.Undo();
                    Pump();
                }
                finally
                {
                    BriveVik.Common.Logging.TraceHelper.TracingError -= count;
                }
                // Undo restores the three classes the factory inserted.
                Assert.Equal(3, analysis.Klassifizierung.Count);
                Assert.Empty(traced);
            });
        }

        [Fact]
        public void AnOpenResultTableSavedAndOpenedAgainShowsItsValues()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out _);
                // Inhalt > Ergebnistabelle anzeigen, then Speichern, closed and opened again: the window shows the same cells, nothing traced.
                var command = (BriveVik.Common.CommandSupport.Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandShowResultTable"), doc, analysis);
                command.ExecuteAsync().AssertCompleted();
                Pump();
                // Returns one string per grid row, starting at row 0 so any fixed rows are
                // included, with the display texts of the visible captioned columns joined by " |
                // ".
                Func<EMDocument, string[]> cells = d =>
                {
                    var grid = d.FindTypedObject(typeof(BriveVik.Easymap.Controls.GridControl.GridControl), false).Cast<BriveVik.Easymap.Controls.GridControl.GridControl>().Single().Grid;
                    var cols = Enumerable.Range(0, grid.Cols.Count).Where(c => grid.Cols[c].Visible && grid.Cols[c].Caption != "");
                    return Enumerable.Range(0, grid.Rows.Count).Select(r => string.Join(" | ", cols.Select(c => grid.GetDataDisplay(r, c)))).ToArray();
                };
                string[] before = cells(doc);
                // Row index 1 is the second grid row; its first cell must not be empty, so the
                // comparison after the reload is not between empty grids.
                Assert.NotEqual("", before[1].Split('|')[0].Trim());
                int traced = 0;
                EventHandler count = (s, e) => traced++;
                BriveVik.Common.Logging.TraceHelper.TracingError += count;
                EMDocument loaded = null;
                try
                {
                    // Saves to Ergebnis.empx in Folder and opens it again; the open result window
                    // is part of what is restored.
                    loaded = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(Folder, "Ergebnis.empx"));
                    Pump();
                    // Assert.Equal compares the arrays element by element, so every row of the
                    // reloaded window must match its earlier text.
                    Assert.Equal(before, cells(loaded));
                    Assert.Equal(0, traced);
                }
                finally
                {
                    BriveVik.Common.Logging.TraceHelper.TracingError -= count;
                    EMApplication.Current.CloseDocument(loaded, false);
                }
            });
        }

        [Fact]
        public void ALegendsTitelUndoneIsShownUndoneInEigenschaften()
        {
            OnTheUiThread(doc =>
            {
                // The colouring with a legend is built by the legend tests' helper in the same
                // Folder.
                var legend = Easymap.Tests.Components.LegendUndoTests.AreaColouringWithLegend(doc, Folder);
                // The legend's Titel before the change, expected back after Rückgängig.
                string header = legend.Header;
                DocumentHelper.DoEditPropertiesAsync(doc, legend).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                // Finds the Header row anew on each call, so after the undo it reads the row as
                // the pane shows it then and not an earlier item.
                Func<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem> titel = () => Find<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>(view).GridItems
                    .OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.Name == "Header");
                // "Umsatz aller Gebiete" typed into its Titel row (Überschrift "Inhalt"), then Rückgängig: the row shows the Titel before.
                titel().SetFormattedValue("Umsatz aller Gebiete");
                Pump();
                Assert.Equal("Umsatz aller Gebiete", legend.Header);
                doc.UndoManager.Undo();
                Pump();
                Assert.Equal(header, legend.Header);
                // The row in the pane, not only the legend, must show the Titel from before.
                Assert.Equal(header, titel().GetFormattedValue());
            });
        }

        // A symbol analysis of the squares by their table as its wizard inserts it, its pages shown in Eigenschaften (their tabs).
        static TabControl SymbolAnalysisPages(EMDocument doc, out Symbolanalyse analysis)
        {
            ((Form)doc.Form).Show();
            // The squares and their table are built in Folder; the symbol analysis is inserted on
            // them as its wizard would.
            var layer = KopplungTests.SquaresAndTable(doc, Folder, out var table);
            analysis = Easymap.Tests.Maps.AnalysisTests.InsertAnalysis<Symbolanalyse>(doc, layer, table);
            DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
            // The first TabControl in the PropertyView holds the pages of the symbol
            // characteristics (Farbe, Größe, Symboltext and the others).
            return Find<TabControl>(doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single());
        }

        [Fact]
        public void ASymbolAnalysisGroesseTabShownRecordsNothing()
        {
            OnTheUiThread(doc =>
            {
                // The analysis itself is not needed; the tabs are what is clicked.
                var tabs = SymbolAnalysisPages(doc, out _);
                Pump();
                doc.UndoManager.Clear();
                doc.Modified = false;
                // The Größe tab clicked: no step, the document unmarked.
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Größe");
                Pump();
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.False(doc.Modified);
                // A size typed into its list is one step.
                var grid = Find<DataGridView>(tabs.SelectedTab);
                grid.EditingControl.Text = "0.5 cm";
                // EndEdit commits the typed size, which must become exactly one step named Symbole
                // bearbeiten.
                grid.EndEdit();
                Pump();
                Assert.Equal(new[] { "Symbole bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
            });
        }

        [Fact]
        public void ASizeTypedOnTheGroesseTabStaysWithItsClassWhenTheListIsSorted()
        {
            OnTheUiThread(doc =>
            {
                var tabs = SymbolAnalysisPages(doc, out var analysis);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Größe");
                // Giving Größe a column creates its classes, whose rows the edits below use.
                Find<PageKlassifizierung>(tabs.SelectedTab).DataColumnName = "Umsatz";
                Pump();
                // A bound typed (the classes become user-defined and the list sortable), then the last class's size.
                var grid = Find<DataGridView>(Find<EditCtrl>(tabs.SelectedTab));
                // Each tuple is row, column name, text: Bis 40 in row 1, then size 0.6 cm in row
                // 3.
                foreach (var (row, column, text) in new[] { (1, "ColumnBis", "40"), (3, "ColumnSize", "0.6 cm") })
                {
                    // Makes the cell current, starts editing without selecting its text, replaces
                    // the text and commits with EndEdit, as typing and leaving the cell would.
                    grid.CurrentCell = grid[column, row];
                    grid.BeginEdit(false);
                    grid.EditingControl.Text = text;
                    grid.EndEdit();
                    Pump();
                }
                // Von clicked, and clicked again: the classes take the list's order, each with its size; the rest class stays apart.
                Func<double[]> sizes = () => analysis.SymbolanalyseImplementation.KlassifizierungGroesse.Klassen.Select(k => Math.Round(k.Symbolsize, 2)).ToArray();
                // Sorting by Von ascending gives 0.1, 0.3, 0.6; descending reverses the classes'
                // order to 0.6, 0.3, 0.1, so each size moved with its class.
                grid.Sort(grid.Columns["ColumnVon"], System.ComponentModel.ListSortDirection.Ascending);
                Pump();
                Assert.Equal(new[] { 0.1, 0.3, 0.6 }, sizes());
                grid.Sort(grid.Columns["ColumnVon"], System.ComponentModel.ListSortDirection.Descending);
                Pump();
                Assert.Equal(new[] { 0.6, 0.3, 0.1 }, sizes());
            });
        }

        [Fact]
        public void ABoundTypedOnTheGroesseTabIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                var tabs = SymbolAnalysisPages(doc, out var analysis);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Größe");
                Find<PageKlassifizierung>(tabs.SelectedTab).DataColumnName = "Umsatz";
                Pump();
                doc.UndoManager.Clear();
                // Lists each class as von-bis, separated by spaces, to compare all bounds at once
                // before and after the undo.
                Func<string> bounds = () => string.Join(" ", analysis.SymbolanalyseImplementation.KlassifizierungGroesse.Klassen.Select(k => k.von + "-" + k.bis));
                string before = bounds();
                // Bis 40 typed into the first class: one step "Symbole bearbeiten", which one Rückgängig takes back.
                var grid = Find<DataGridView>(Find<EditCtrl>(tabs.SelectedTab));
                // Row 1 is the class whose upper bound is typed; the edit runs the same begin,
                // type, commit sequence as a user edit.
                grid.CurrentCell = grid["ColumnBis", 1];
                grid.BeginEdit(false);
                grid.EditingControl.Text = "40";
                grid.EndEdit();
                Pump();
                Assert.Equal(new[] { "Symbole bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Pump();
                // One undo restores all bounds as they were, including any that the typed bound
                // shifted.
                Assert.Equal(before, bounds());
            });
        }

        [Fact]
        public void TheSymboltextTabsAusrichtungAndVorgabenDerEbeneShowTheProgramsTextsAndAChoiceTakes()
        {
            OnTheUiThread(doc =>
            {
                var tabs = SymbolAnalysisPages(doc, out var analysis);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Symboltext");
                Pump();
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // Finds the ComboBox in the Panel whose Label has the given text; Single fails on
                // a missing or repeated row.
                Func<string, ComboBox> row = name => all(tabs.SelectedTab).OfType<Panel>().Single(p => p.Controls.OfType<Label>().Any(l => l.Text == name)).Controls.OfType<ComboBox>().Single();
                // GetItemText gives the text each entry shows in the list, not its ToString.
                Func<ComboBox, string[]> items = combo => combo.Items.Cast<object>().Select(combo.GetItemText).ToArray();
                // Ausrichtung and Vorgaben der Ebene verwenden show the program's texts; a text chosen in each list takes.
                Assert.Equal("Die Linie ist zentriert", row("Ausrichtung").Text);
                Assert.Contains("Die Linie liegt rechts vom Objekt", items(row("Ausrichtung")));
                Assert.Equal(new[] { "Ja", "Nein" }, items(row("Vorgaben der Ebene verwenden")));
                // The entry is chosen by the index of its shown text, as a click in the list
                // would.
                row("Ausrichtung").SelectedIndex = Array.IndexOf(items(row("Ausrichtung")), "Die Linie liegt rechts vom Objekt");
                // Index 1 is Nein, per the item list checked above, so the layer's defaults are
                // turned off.
                row("Vorgaben der Ebene verwenden").SelectedIndex = 1;
                Pump();
                // The chosen texts have reached the analysis as AnchorStyles.Right and
                // UseLayerLabelDefaults false.
                Assert.Equal(BriveVik.Drawing.AnchorStyles.Right, analysis.LabellingAnchor);
                Assert.False(analysis.UseLayerLabelDefaults);
            });
        }

        [Fact]
        public void TheAggregationListOffersEachAggregationOnce()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                AreaColouring(doc, out var view);
                Pump();
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                var combo = all(Find<PageKlassifizierung>(view).GetSettingsGrid()).OfType<Panel>().Single(p => p.Controls.OfType<Label>().Any(l => l.Text == "Aggregation")).Controls.OfType<ComboBox>().Single();
                // The Aggregation row's list dropped down: Summe first, each aggregation once.
                combo.DroppedDown = true;
                Pump();
                var items = combo.Items.Cast<object>().Select(combo.GetItemText).ToArray();
                combo.DroppedDown = false;
                Assert.Equal("Summe", items.First());
                // Distinct keeps the first of each repeated entry in order, so it equals the list
                // only when no entry repeats; items a, b, a would give a, b and fail.
                Assert.Equal(items.Distinct(), items);
            });
        }

        [Fact]
        public void AFillColourChangedOnALayersStylePageIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                // A plain layer without an analysis; its own style page is edited.
                var layer = KopplungTests.SquaresAndTable(doc, Folder, out _);
                DocumentHelper.DoEditPropertiesAsync(doc, layer).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                Pump();
                doc.UndoManager.Clear();
                // Finds the Füllfarbe row of the style editor's SettingsGrid by display name,
                // afresh on each call, so after undo and redo the row is read as rebuilt.
                Func<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem> fill = () => Find<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>(Find<BriveVik.Maps.Layout.Styles.UI.StylesEditor>(view)).GridItems
                    .OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.DisplayName == "Füllfarbe");
                string before = fill().GetFormattedValue();
                // Füllfarbe red on the Flächen layer's style page: one step, which Rückgängig takes back and Wiederholen brings again.
                fill().SetFormattedValue("#FF0000");
                Pump();
                // Exactly one container, with this name.
                Assert.Equal(new[] { "Quadrate - Flächen bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Pump();
                Assert.Equal(before, fill().GetFormattedValue());
                doc.UndoManager.Redo();
                Pump();
                Assert.Equal("#FF0000", fill().GetFormattedValue());
            });
        }

        [Fact]
        public void AFillColourChangedOnTheStylePageOfAnAreaColouringsBaseLayerIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // The analysis's base layer is opened in the same PropertyView, replacing the
                // analysis's pages with the layer's style page.
                DocumentHelper.DoEditPropertiesAsync(doc, analysis.Layer).AssertCompleted();
                Pump();
                doc.UndoManager.Clear();
                // The row is found once here; only the history is checked after the undo, not the
                // row.
                var fill = Find<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>(Find<BriveVik.Maps.Layout.Styles.UI.StylesEditor>(view)).GridItems
                    .OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.DisplayName == "Füllfarbe");
                // Füllfarbe red on the Flächen layer's style page: the colouring built anew from its layer is no step of its own,
                // neither then nor after Rückgängig, which leaves the step to Wiederholen.
                fill.SetFormattedValue("#FF0000");
                Pump();
                Assert.Equal(new[] { "Quadrate - Flächen bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Pump();
                // Rückgängig empties the history and CanRedo holds: the rebuild of the colouring
                // after the undo added no step of its own that would block Wiederholen.
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.True(doc.UndoManager.CanRedo);
            });
        }

        // Lets the shown window draw and the deferred actions run.
        static void Pump()
        {
            for (int i = 0; i < 50; i++)
            {
                Application.DoEvents();
                Deferrer.RunPendingActions();
                System.Threading.Thread.Sleep(20);
            }
        }

        // A new document; the test's thread plays the program's UI thread, on which the deferred actions run.
        static void OnTheUiThread(Action<EMDocument> test)
        {
            // The new document is built before the thread field is changed.
            var doc = HierarchyTests.NewDocument();
            // Deferrer's private static nThreadID is reached by reflection; if it is renamed,
            // GetField returns null and the next line throws.
            var uiThread = typeof(Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            // Saved so the finally block can put back the value it held before the test.
            object formerUiThread = uiThread.GetValue(null);
            // With the field set to this thread's managed id, Deferrer takes the test thread as
            // the thread its deferred actions belong to.
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                test(doc);
            }
            finally
            {
                // The field is restored first, then the document closed and Folder deleted; if
                // closing throws, the folder is left in place.
                uiThread.SetValue(null, formerUiThread);
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void TheSpalteRowsButtonDropsDownTheColumnsAndTheChosenOneColoursByIt()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // The panel's step is an idle action, which a pass of the deferred actions longer than 200 ms leaves to the next.
                Pump();
                // Cleared after Pump so the panel's idle action, once run, is not counted among
                // the steps below.
                doc.UndoManager.Clear();
                // The Spalte row's button drops down the table's columns and no column; no column chosen there leaves the analysis
                // without one, one undo step; Gebiet chosen then becomes its column, one more.
                string shown = null, choice = "(keine Datenspalte)";
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    // Searches every open form for a TypeDescriptionTreeView; until the drop-down
                    // shows one, the tick returns and the timer tries again.
                    var tree = Application.OpenForms.Cast<Form>().Select(Find<BriveVik.Common.Controls.UIElements.TypeDescriptionTreeView>).FirstOrDefault(t => t != null);
                    if (tree == null)
                        return;
                    // Stopped at once so one drop-down gets one choice.
                    timer.Stop();
                    var items = ((System.Collections.IEnumerable)tree.DataSource).Cast<object>().ToArray();
                    // Records the captions of all entries in list order, the text checked after
                    // the click.
                    shown = string.Join(", ", items.Select(i => tree.Descriptor.GetTypeDescription(i).Caption));
                    // Selecting the item is the choice; it must happen while PerformClick is still
                    // running the drop-down, since shown is read right after the click returns.
                    tree.SelectedItem = items.Single(i => tree.Descriptor.GetTypeDescription(i).Caption == choice);
                };
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // The button is the one in the Panel labelled Spalte, searched for in the whole
                // view.
                var button = all(view).OfType<Panel>().Single(p => p.Controls.OfType<Label>().Any(l => l.Text == "Spalte")).Controls.OfType<Button>().Single();
                timer.Start();
                button.PerformClick();
                timer.Stop();
                Pump();
                Assert.Equal("Gebiet, Umsatz, (keine Datenspalte)", shown);
                // Choosing (keine Datenspalte) leaves the analysis's column null.
                Assert.Null(analysis.DataColumnNames[0]);
                Assert.Single(doc.UndoManager.UndoContainers);
                choice = "Gebiet";
                timer.Start();
                button.PerformClick();
                timer.Stop();
                Pump();
                Assert.Equal("Gebiet", analysis.DataColumnNames[0]);
                // The second choice adds one more container, two in all.
                Assert.Equal(2, doc.UndoManager.UndoContainers.Count());
            });
        }

        [Fact]
        public void SeiteEinrichtenWhileASymbolAnalysisIsShownIsOneUndoStep()
        {
            OnTheUiThread(doc =>
            {
                SymbolAnalysisPages(doc, out _);
                Pump();
                doc.UndoManager.Clear();
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                // The sheet's outer width before the page setup, checked against after the change
                // and after the undo.
                float width = sheet.LogicalPageSettings.OuterBounds.Width;
                // Seite einrichten..., Querformat, OK (Elemente anpassen ticked): one step, whose Rückgängig gives the page back.
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    // Waits for a visible DlgPageSetup; the timer is stopped once it is found, so
                    // the dialog is set only once.
                    var dlg = Application.OpenForms.OfType<BriveVik.Easymap.Controls.Dialogs.PageSetup.DlgPageSetup>().FirstOrDefault(f => f.Visible);
                    if (dlg == null)
                        return;
                    timer.Stop();
                    Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                    // The landscape option is the RadioButton named rbQuerformat, found anywhere
                    // inside the dialog.
                    all(dlg).OfType<RadioButton>().Single(r => r.Name == "rbQuerformat").Checked = true;
                    dlg.FinishButton.PerformClick();
                };
                timer.Start();
                // Opens the page setup for the MapView whose container holds this sheet; ?. passes
                // over views without a container.
                DocumentHelper.ShowPageSettingsDialog(doc, doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>().Single(v => v.MapContainer?.Zeichenflaeche == sheet));
                timer.Dispose();
                // The mouse moved over the map: its hit test lays the sheet out, and the analysis's sizes follow the new sheet.
                var host = doc.ActivePage.MapContainer;
                // A synthetic mouse move at the centre of the map host, via the protected
                // OnMouseMove, triggers the hit test that lays the sheet out.
                typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { new MouseEventArgs(MouseButtons.None, 0, host.Width / 2, host.Height / 2, 0) });
                Pump();
                // The width has changed, so landscape was taken; a single container named Seite
                // einrichten was recorded.
                Assert.NotEqual(width, sheet.LogicalPageSettings.OuterBounds.Width);
                Assert.Equal(new[] { "Seite einrichten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Pump();
                // Rückgängig restores the width from before.
                Assert.Equal(width, sheet.LogicalPageSettings.OuterBounds.Width);
            });
        }

        [Fact]
        public void AfterAZoomTheGroesseTabShowsTheSizesTheMapDrawsAndItsNextEditStartsFromThem()
        {
            OnTheUiThread(doc =>
            {
                var tabs = SymbolAnalysisPages(doc, out var analysis);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Größe");
                Find<PageKlassifizierung>(tabs.SelectedTab).DataColumnName = "Umsatz";
                Pump();
                // Reads the Größe classes' sizes from the analysis, rounded to three places.
                Func<double[]> sizes = () => analysis.SymbolanalyseImplementation.KlassifizierungGroesse.Klassen.Select(k => Math.Round(k.Symbolsize, 3)).ToArray();
                double[] before = sizes();
                // Ansicht > Wegzoomen: the map fits the sizes to the new scale when it is laid out (here by a mouse move), no step.
                var host = doc.ActivePage.MapContainer;
                var view = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>().Single(v => v.MapContainer == host);
                // The zoom command is run to completion synchronously, then a mouse move lays the
                // map out and Pump lets the sizes follow.
                Action zoomOut = () =>
                {
                    view.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomOut>().Single().ExecuteAsync().GetAwaiter().GetResult();
                    typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { new MouseEventArgs(MouseButtons.None, 0, host.Width / 2, host.Height / 2, 0) });
                    Pump();
                };
                zoomOut();
                double[] zoomed = sizes();
                // The last class's size is smaller after zooming out.
                Assert.True(zoomed.Last() < before.Last());
                doc.UndoManager.Clear();
                // Anzahl Klassen 4 on the tab: the classes span the sizes the map draws, and Rückgängig gives them back.
                Find<EditCtrl>(tabs.SelectedTab).SetAnzahlKlassen(4);
                Pump();
                // The four new classes keep the first and last size the map draws after the zoom.
                Assert.Equal(new[] { zoomed.First(), zoomed.Last() }, new[] { sizes().First(), sizes().Last() });
                doc.UndoManager.Undo();
                Pump();
                // Rückgängig restores the exact zoomed sizes of the earlier classes.
                Assert.Equal(zoomed, sizes());
                // A size being typed into the list when the map zooms again keeps its text.
                var grid = Find<DataGridView>(Find<EditCtrl>(tabs.SelectedTab));
                // An edit is left open with 0.7 cm, and no EndEdit, while the map zooms again.
                grid.CurrentCell = grid["ColumnSize", 1];
                grid.BeginEdit(false);
                grid.EditingControl.Text = "0.7 cm";
                zoomOut();
                Assert.True(sizes().Last() < zoomed.Last());
                // Same checks that the page kept its list control, so the open edit was not lost
                // by building a new grid.
                Assert.Same(grid, Find<DataGridView>(Find<EditCtrl>(tabs.SelectedTab)));
                Assert.Equal("0.7 cm", grid.EditingControl.Text);
            });
        }

        [Fact]
        public void AClassCountTheMerkmalDistributionDoesNotTakeRecordsNothing()
        {
            OnTheUiThread(doc =>
            {
                ((Form)doc.Form).Show();
                var analysis = AreaColouring(doc, out var view);
                // Verteilung Merkmal (one class per value), then Anzahl Klassen 4: the row stays 3, and no step is recorded.
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // Verteilung is a row of the classification editor; its ComboBox is found by the
                // row's label.
                var combo = all(Find<EditCtrl>(view)).OfType<Panel>().Single(p => p.Controls.OfType<Label>().Any(l => l.Text == "Verteilung")).Controls.OfType<ComboBox>().Single();
                // Merkmal is chosen by the entry's shown text.
                combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => combo.GetItemText(o) == "Merkmal");
                Pump();
                doc.UndoManager.Clear();
                Find<EditCtrl>(view).SetAnzahlKlassen(4);
                Pump();
                // Under Merkmal the class count follows the values, so the requested 4 is not
                // taken; the row stays 3 and no step is recorded.
                Assert.Equal(3, analysis.Klassifizierung.Count);
                Assert.Empty(doc.UndoManager.UndoContainers);
            });
        }

        [Fact]
        public void ASegmentColourChosenAfterTheChartsPagesAreShownAgainIsOneStepAndMarksTheDocument()
        {
            OnTheUiThread(doc =>
            {
                // A chart analysis is inserted by the location analysis tests' helper in Folder.
                var analysis = LocationAnalysisTests.Insert(doc, Folder, "Diagrammanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Diagrammanalyse));
                ((Form)doc.Form).Show();
                // The pages shown, and shown again (Inhalt's double click on the analysis's row, twice): the first chart editor is let go.
                for (int i = 0; i < 2; i++)
                    DocumentHelper.DoEditPropertiesAsync(doc, analysis.AnalyseLayer).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                var grid = Find<DataGridView>(Find<BriveVik.Charts.BaseOneDimChartEditor>(view));
                // The modified flag and the current count of steps form the baseline for the
                // colour change.
                doc.Modified = false;
                int steps = doc.UndoManager.UndoContainers.Count;

                // A segment colour chosen in the list: the analysis takes it as one step, and the document is marked.
                grid.Rows[0].Cells["ColFarbe"].Value = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.FromArgb(0, 0, 255));
                Deferrer.RunPendingActions();
                Deferrer.RunPendingActions();
                // Exactly one more container, and the document is modified.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.True(doc.Modified);
            });
        }

        [Fact]
        public void AZoomBesideAShownDiagrammeIsTheZoomsStepAloneAndShowsThePagesAnew()
        {
            OnTheUiThread(doc =>
            {
                var analysis = LocationAnalysisTests.Insert(doc, Folder, "Diagrammanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Diagrammanalyse));
                ((Form)doc.Form).Show();
                DocumentHelper.DoEditPropertiesAsync(doc, analysis.AnalyseLayer).AssertCompleted();
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                // The chart editor shown before the zoom, kept to check that the pages are built
                // anew afterwards.
                var editor = Find<BriveVik.Charts.BaseOneDimChartEditor>(view);
                Pump();
                doc.UndoManager.Clear();
                // Ansicht > Wegzoomen and the mouse over the map: the map fits the charts' sizes, the pages show them anew, and
                // Rückgängig takes back the zoom.
                var host = doc.ActivePage.MapContainer;
                var map = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>().Single(v => v.MapContainer == host);
                // Runs Wegzoomen on the MapView whose container is the active page's,
                // synchronously.
                map.Commands.OfType<BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomOut>().Single().ExecuteAsync().GetAwaiter().GetResult();
                typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, new object[] { new MouseEventArgs(MouseButtons.None, 0, host.Width / 2, host.Height / 2, 0) });
                Pump();
                // NotSame: the pane now holds a new chart editor.
                Assert.NotSame(editor, Find<BriveVik.Charts.BaseOneDimChartEditor>(view));
                // No container whose name ends in " bearbeiten", so the chart's size change
                // recorded no edit step beside the zoom's.
                Assert.DoesNotContain(doc.UndoManager.UndoContainers, c => c.Name.EndsWith(" bearbeiten"));
            });
        }

        [Fact]
        public void ASegmentColourOnASheetDiagrammsPagesIsOneStepThatMarksTheDocumentAndRueckgaengigGivesItBack()
        {
            OnTheUiThread(doc =>
            {
                // A Kreis diagram is dropped on the sheet from the table Werte; its pages open in
                // the view.
                var diagram = SheetKreis(doc, Werte(doc));
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                var grid = Find<DataGridView>(Find<BriveVik.Charts.BaseOneDimChartEditor>(view));
                doc.Modified = false;
                // The insert is already in the history, so the check counts relative to this
                // baseline.
                int steps = doc.UndoManager.UndoContainers.Count;

                // A segment colour chosen in the list: one step, the document marked; Rückgängig gives the colour back, Wiederholen the new one.
                Func<BriveVik.Drawing.Color> colour = () => ((BriveVik.Drawing.SolidBrush)((BriveVik.Charts.BaseOneDimChart)diagram.MultiChart).ChartParts[0].Brush).Color;
                var before = colour();
                var blue = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.FromArgb(0, 0, 255));
                grid.Rows[0].Cells["ColFarbe"].Value = blue;
                Pump();
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.True(doc.Modified);
                Assert.Equal(blue.Color, colour());
                doc.UndoManager.Undo();
                Pump();
                Assert.Equal(before, colour());
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
                // After the undo, Wiederholen is available and restores the blue.
                Assert.True(doc.UndoManager.CanRedo);
                doc.UndoManager.Redo();
                Pump();
                Assert.Equal(blue.Color, colour());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
            });
        }

        [Fact]
        public void AlleHinzufuegenOnASheetDiagrammUndoneGivesBackItsColumnsAndChart()
        {
            OnTheUiThread(doc =>
            {
                var diagram = SheetKreis(doc, Werte(doc));
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                int steps = doc.UndoManager.UndoContainers.Count;
                Func<int> parts = () => ((BriveVik.Charts.BaseOneDimChart)diagram.MultiChart).ChartParts.Count;
                // SheetKreis passes only Kosten to the factory, so the diagram starts with one
                // column and one part.
                Assert.Equal(new[] { "Kosten" }, diagram.DataColumnNames);
                Assert.Equal(1, parts());

                // "Alle hinzufügen": one step; Rückgängig gives back the one column and its one part, Wiederholen all of them.
                ((Button)Find<BriveVik.Charts.BaseOneDimChartEditor>(view).Controls.Find("btnAddAll", true).Single()).PerformClick();
                Pump();
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                var columns = diagram.DataColumnNames.ToArray();
                Assert.True(columns.Length > 1);
                // One part per column after Alle hinzufügen.
                Assert.Equal(columns.Length, parts());
                doc.UndoManager.Undo();
                Pump();
                Assert.Equal(new[] { "Kosten" }, diagram.DataColumnNames);
                Assert.Equal(1, parts());
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
                doc.UndoManager.Redo();
                Pump();
                Assert.Equal(columns, diagram.DataColumnNames);
                Assert.Equal(columns.Length, parts());
            });
        }

        [Fact]
        public void AnotherSheetDiagrammShownRecordsNothingAndEachKeepsItsOwnChart()
        {
            OnTheUiThread(doc =>
            {
                var table = Werte(doc);
                var first = SheetKreis(doc, table);
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                // Serialises the diagram's MultiChart to XML, so two charts are compared by their
                // content.
                Func<BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.DataSourceBoundDiagramComponent, string> chart = d => BriveVik.Common.Xml.ObjectToStringConverter.ToXmlString(d.MultiChart, null);
                int steps = doc.UndoManager.UndoContainers.Count;

                // The Diagramm just dropped shown again after the sheet has drawn it: no step.
                view.SelectectedObjects = new object[] { first };
                Pump();
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
                string firstChart = chart(first);

                // A second Diagramm dropped while the first is shown: its insert alone; a colour on its pages is one step of its own.
                var second = SheetKreis(doc, table);
                // The view now shows the second diagram alone.
                Assert.Equal(new[] { second }, view.SelectectedObjects);
                // Only its insert is added while the first was shown, so showing the first
                // contributed nothing.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Find<DataGridView>(Find<BriveVik.Charts.BaseOneDimChartEditor>(view)).Rows[0].Cells["ColFarbe"].Value = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.FromArgb(255, 0, 0));
                Pump();
                Assert.Equal(steps + 2, doc.UndoManager.UndoContainers.Count);
                string secondChart = chart(second);
                // The red colour makes the second chart differ from the first.
                Assert.NotEqual(firstChart, secondChart);

                // The first shown again: no step, each keeps its own chart.
                view.SelectectedObjects = new object[] { first };
                Pump();
                Assert.Equal(steps + 2, doc.UndoManager.UndoContainers.Count);
                // Switching back leaves both charts as they were.
                Assert.Equal(firstChart, chart(first));
                Assert.Equal(secondChart, chart(second));
            });
        }

        [Fact]
        public void ASheetDiagrammsAggregationRowOffersTheAggregationsAndAChoiceIsOneStepTheChartTakes()
        {
            OnTheUiThread(doc =>
            {
                var diagram = SheetKreis(doc, Werte(doc));
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().Single();
                var tabs = Find<TabControl>(view);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Darstellung");
                Pump();
                // The row Aggregation as the page's list shows it (Mono's grid row: its list and its choice by caption).
                var row = Find<PropertyGrid>(tabs.SelectedTab).SelectedGridItem;
                Assert.Equal("Aggregation", row.Label);
                // ValueText and AcceptedValues are read by reflection because they belong to the
                // row's concrete type, not to GridItem.
                Assert.Equal("Summe", row.GetType().GetProperty("ValueText").GetValue(row));
                Assert.Equal(new[] { "Summe", "Anzahl Datensätze", "Minimum", "Maximum" }, ((System.Collections.IEnumerable)row.GetType().GetProperty("AcceptedValues").GetValue(row)).Cast<object>().Select(Convert.ToString));
                // Reads the value in row 0 of each column of the diagram's dummy data source, the
                // values the chart draws.
                Func<object[]> values = () => diagram.GetDataSourceDummy().Columns.Cast<BriveVik.Data.Common.Column>().Select(c => c[0]).ToArray();
                var sums = values();
                int steps = doc.UndoManager.UndoContainers.Count;

                // Anzahl Datensätze chosen: one step, the chart's values are the counts; Rückgängig gives the sums back.
                row.GetType().GetMethod("SetValue").Invoke(row, new object[] { "Anzahl Datensätze", null });
                Pump();
                Assert.Equal(BriveVik.Data.Aggregation.AggregationMode.Count, diagram.AggregationMode);
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                // Werte has four rows, A to D, so counting records gives 4.0 for each column; the
                // Kosten values 10, 55, 90 and 30 count as one record each.
                Assert.All(values(), v => Assert.Equal(4.0, v));
                doc.UndoManager.Undo();
                Pump();
                // Rückgängig restores the values read before the change.
                Assert.Equal(sums, values());
            });
        }

        [Fact]
        public void AMapGivenToTheMapAndTablePageBeforeItsListsIsStillChosenAfterThem()
        {
            // Two map areas that belong to no document, enough for the page's map list.
            var nord = new BriveVik.WindowlessComponents.Special.Predefined.GeographicArea { Caption = "Nord" };
            var sued = new BriveVik.WindowlessComponents.Special.Predefined.GeographicArea { Caption = "Süd" };
            // The page is built without a document and disposed by the using block.
            using (var page = new PageMapRbTableMatching())
            {
                // The analysis's map first, then the lists of the document's maps and tables.
                page.Map = sued;
                // The controller's GetMaps gives nord and sued; the page fills its lists after its
                // map was set.
                page.AnalysisEditingController = new Listed { Maps = new[] { nord, sued } };
                // Same: the map set before the lists is still the page's map.
                Assert.Same(sued, page.Map);
            }
        }

        [Fact]
        public void ALayerGivenToTheLayerAndTablePageBeforeItsListsIsStillChosenAfterThem()
        {
            // MakeMap returns the map used in the data source part of the factory's connection
            // string.
            string map = Easymap.Tests.Controls.MapViewTests.MakeMap("layer-page");
            // A paper container with its own Paper, outside any document.
            using (var host = new BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl())
            {
                host.Zeichenflaeche = new BriveVik.WindowlessComponents.Special.Predefined.Paper();
                // The map inserted twice: two area layers.
                for (int i = 0; i < 2; i++)
                    Assert.True(new BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory("Provider=MELRANIA;DSN=" + map).CreateAndInsert(host.Zeichenflaeche));
                // Only layers whose LogicalLayer is an area layer are kept; two inserts give two.
                var layers = host.Zeichenflaeche.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(true).Where(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer).ToArray();
                Assert.Equal(2, layers.Length);
                using (var page = new PageMapTableMatching())
                {
                    // The second layer is given first, then the controller listing both, so the
                    // page must keep its choice and not fall back to the first.
                    page.MapLayer = layers[1];
                    page.AnalysisEditingController = new Listed { Layers = layers };
                    Assert.Same(layers[1], page.MapLayer);
                }
            }
        }

        [Fact]
        public void AnotherTableChosenOnTheLayerAndTablePageShowsItsOwnMatches()
        {
            OnTheUiThread(doc =>
            {
                // The squares A/B/C with their table Gebiete (all three rows match), and a table Orte whose key
                // column has the same name but only one of its four rows on the map.
                var layer = KopplungTests.SquaresAndTable(doc, Folder, out var gebiete);
                // Orte has four rows, A, X, Y and Z; only A is also a square on the map.
                File.WriteAllText(Path.Combine(Folder, "Orte.csv"), "Gebiet;Umsatz\nA;1\nX;2\nY;3\nZ;4\n");
                // Semicolon-separated, read with the invariant culture, first line as headers,
                // types detected.
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(Folder, "Orte.csv") };
                var orte = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Orte" };
                orte.AutoGenerateColumns();
                // Registered in the document like a table the user adds.
                DocumentHelper.CreateNewDataSource(doc, orte);
                using (var page = new PageMapTableMatching())
                {
                    // The controller lists the one layer and both tables, Gebiete first.
                    page.AnalysisEditingController = new Listed { Layers = new[] { layer }, Tables = new object[] { gebiete, orte } };
                    var statistics = Find<BriveVik.Data.Matching.MatchStatistik>(page);
                    // With Gebiete all three squares A, B and C match.
                    Assert.Equal(3, statistics.MatchedRecords);

                    // Orte chosen in the table list: the key stays Gebiet, and the numbers are Orte's.
                    page.DataSource = orte;
                    Assert.Equal("Gebiet", page.KeyColumnName);
                    // One match, A, and three unmatched records, X, Y and Z.
                    Assert.Equal(1, statistics.MatchedRecords);
                    Assert.Equal(3, statistics.UnmatchedRecords);
                }
            });
        }

        // A document's maps, layers and tables as an editing controller lists them (no tables unless given).
        sealed class Listed : IAnalysisEditingController
        {
            /// <summary>
            /// Empty arrays by default, so each list the page requests is empty rather than null
            /// unless a test fills it.
            /// </summary>
            public BriveVik.WindowlessComponents.Special.Predefined.GeographicArea[] Maps = new BriveVik.WindowlessComponents.Special.Predefined.GeographicArea[0];
            public BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer[] Layers = new BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer[0];
            public object[] Tables = new object[0];
            public System.Collections.Generic.IEnumerable<object> GetTables() => Tables;
            public System.Collections.Generic.IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer> GetLayers() => Layers;
            public System.Collections.Generic.IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea> GetMaps() => Maps;
            /// <summary>
            /// Returns no columns for any table and usage.
            /// </summary>
            public System.Collections.Generic.IEnumerable<BriveVik.Data.Common.Column> GetColumns(BriveVik.Data.Common.IDataSource table, ColumnUsages columnUsage) => new BriveVik.Data.Common.Column[0];
        }

        // A table Werte with the columns Kosten and Umsatz.
        static BriveVik.Easymap.App.DataManager.EMDataSource Werte(EMDocument doc)
        {
            // Creates Folder if it does not exist yet; an existing folder is left as it is.
            Directory.CreateDirectory(Folder);
            string csv = Path.Combine(Folder, "Werte.csv");
            // Four rows with Kosten and Umsatz, whose values the diagram tests sum and count.
            File.WriteAllText(csv, "Name;Kosten;Umsatz\nA;10;40\nB;55;20\nC;90;70\nD;30;50\n");
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Werte" };
            // The table's columns are generated from the file's header and detected types.
            table.AutoGenerateColumns();
            // Added to the document, then the document window is shown for the sheet that follows.
            DocumentHelper.CreateNewDataSource(doc, table);
            ((Form)doc.Form).Show();
            return table;
        }

        // The table dropped on the sheet, "Einfügen als:" Kreis, Fertig stellen: the new Diagramm's pages are shown.
        static BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.DataSourceBoundDiagramComponent SheetKreis(EMDocument doc, BriveVik.Easymap.App.DataManager.EMDataSource table)
        {
            // The diagrams already present, so the new one can be told apart afterwards.
            var old = doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.DataSourceBoundDiagramComponent>(false).ToArray();
            // Calls the static CreateAvailableFactories by reflection with the table and the
            // columns to draw, here only Kosten.
            var factories = typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Factories.WindowlessComponents.PreselectedDiagramComponentFactory").GetMethod("CreateAvailableFactories").Invoke(null, new object[] { table, new[] { "Kosten" } });
            // The factory whose ToString is Kreis is the entry chosen under Einfügen als.
            var kreis = ((System.Collections.Generic.IEnumerable<BriveVik.WindowlessComponents.Special.Special.ElementFactory>)factories).Single(f => f.ToString() == "Kreis");
            ((BriveVik.Easymap.App.Factories.IEMDocumentProperty)kreis).Document = doc;
            // ShowPropertyWindow set to true makes the insert open the new diagram's pages in the
            // PropertyView.
            kreis.GetType().GetProperty("ShowPropertyWindow").SetValue(kreis, true);
            Assert.True(kreis.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
            Pump();
            // Except removes the diagrams present before; Single requires that exactly one was
            // added.
            return doc.NodeManager.FindByType<BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.DataSourceBoundDiagramComponent>(false).Except(old).Single();
        }
    }
}
