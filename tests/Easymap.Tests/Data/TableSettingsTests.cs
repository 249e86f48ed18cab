/*
 * Drives the document's manage-tables dialog, the tables panel and table data in-process: pasting
 * a copied table or view, deleting a table an analysis depends on, the dialog's title, tab texts
 * and toolbars, the panel's context menu on an empty clipboard, undo of a two-row delete, and a
 * row dictionary keyed by two columns. Most tests build a new document, reach private controls
 * through the Field helper, press them with PerformClick, and close the document without saving in
 * a finally block. The paste tests then undo, redo, save and reload the document to check that the
 * pasted item persists.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Easymap.Documents;
using Easymap.Tests.Maps;
using Easymap.Tests.Programs;
using Xunit;

namespace Easymap.Tests.Data
{
    public class TableSettingsTests
    {
        /// <summary>
        /// Sources flagged Deleted are filtered out, so counts and captions reflect only the tables
        /// the document still shows.
        /// </summary>
        static EMDataSource[] Tables(EMDocument doc)
        {
            return doc.DataManager.DataSources.OfType<EMDataSource>().Where(t => !t.Deleted).ToArray();
        }

        // Daten > Tabellen verwalten (with Strg and Umschalt): Umsatz selected on the Tabellen page, Kopieren, Einfügen.
        [Fact]
        public void ATablePastedInTheManageTablesDialogIsOneOfTheDocumentsTablesInOneUndoStepAndIsSaved()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-paste");
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "Umsatz.csv");
            // A header line and three data rows, so each table's Count is 3 and the expected
            // strings read "Umsatz 3".
            File.WriteAllText(csv, "Gebiet;Umsatz\nA;10\nB;90\nC;50\n");
            var doc = HierarchyTests.NewDocument();
            try
            {
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Umsatz", PersistData = true };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                // Clearing the undo history after the table is created leaves the paste as the
                // only undo container, which the Single assertion checks.
                doc.UndoManager.Clear();

                CopyAndPasteOnTheTablesPage(doc, table.Caption);

                // The pasted copy takes the caption with " (2)" appended and carries all three
                // rows of the original.
                Assert.Equal(new[] { "Umsatz 3", "Umsatz (2) 3" }, Tables(doc).Select(t => t.Caption + " " + t.Count));
                Assert.True(doc.Modified);
                // Copy and paste must form exactly one undo step: Undo removes the copy, leaving
                // one table, and Redo restores it before the document is saved.
                Assert.Single(doc.UndoManager.UndoContainers);
                doc.UndoManager.Undo();
                Assert.Single(Tables(doc));
                doc.UndoManager.Redo();

                // The reloaded document replaces doc, so the following assertion and the finally
                // block act on it; captions and row counts must survive the file round trip.
                doc = DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "Umsatz.empx"));
                Assert.Equal(new[] { "Umsatz 3", "Umsatz (2) 3" }, Tables(doc).Select(t => t.Caption + " " + t.Count));
            }
            finally
            {
                // doc was passed by ref and reassigned, so it is tested for null before being
                // closed.
                if (doc != null)
                    EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The same copy and paste of a table that a map's Flächenfärbung colours by: the analysis stays with its map.
        [Fact]
        public void ATablePastedInTheManageTablesDialogBringsNoCopyOfTheAnalysisOnIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-paste-analysis");
            Directory.CreateDirectory(folder);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
                // The analysis count taken after the colouring is inserted is the baseline:
                // pasting the table must raise the table count to two while leaving this count
                // unchanged.
                int analyses = doc.AnalysisManager.Items.Count;
                CopyAndPasteOnTheTablesPage(doc, table.Caption);
                Assert.Equal(2, Tables(doc).Length);
                Assert.Equal(analyses, doc.AnalysisManager.Items.Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The same dialog's Tabellen page: Löschen of the table the Flächenfärbung colours by, the question answered Nein.
        [Fact]
        public void DeletingATableInTheManageTablesDialogAsksNamingTheTableAndTheAnalysisOnIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-delete");
            Directory.CreateDirectory(folder);
            var doc = HierarchyTests.NewDocument();
            // A WinForms timer ticks on the UI thread even while the message box's modal loop
            // runs, so it can read and answer the question the delete button raises.
            var timer = new Timer { Interval = 200 };
            string question = null;
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var analysis = AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
                // Every tick looks for visible forms whose type name contains MessageBox, reads
                // the question from the private msgbox_text field, and sets DialogResult to No,
                // which ends the modal loop and returns No to the delete command.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name.Contains("MessageBox")).ToList().ForEach(f => { question = Field<string>(f, "msgbox_text"); f.DialogResult = DialogResult.No; });
                timer.Start();
                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    var page = dialog.Pages.OfType<ExterneDaten>().Single();
                    // The delete button acts on the list's selection, so the table's item is
                    // selected by its caption first.
                    Field<ListView>(page, "m_List").Items.Cast<ListViewItem>().Single(i => i.Text == table.Caption).Selected = true;
                    Field<ToolStripButton>(page, "m_ToolDelete").PerformClick();
                    dialog.Close();
                }
                // The question opens with the table's caption in quotes and names each analysis
                // that uses it after a dash.
                Assert.StartsWith("Beim Löschen von \"" + table.Caption + "\"", question);
                Assert.Contains("- " + analysis.Caption, question);
                // Because the answer was No, the table is still the document's only table.
                Assert.Single(Tables(doc));
            }
            finally
            {
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The same dialog: its window's title and the texts on its five tabs.
        [Fact]
        public void TheManageTablesDialogShowsItsTitleAndTheTextOfEveryTab()
        {
            var doc = HierarchyTests.NewDocument();
            try
            {
                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    Assert.Equal("Daten verwalten", dialog.Text);
                    var tabs = Descendants(dialog).OfType<TabControl>().Single();
                    // Tab texts are compared in the order of the TabPages collection.
                    Assert.Equal(new[] { "Tabellen", "Ansichten", "Strukturdaten", "Geografische Daten", "Analyseergebnisse" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
                    dialog.Close();
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // The same dialog, each of its tabs shown in turn: the buttons of its toolbar.
        [Fact]
        public void EveryTabOfTheManageTablesDialogShowsTheButtonsOfItsToolbarWithTheirTexts()
        {
            var doc = HierarchyTests.NewDocument();
            try
            {
                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    var tabs = Descendants(dialog).OfType<TabControl>().Single();
                    for (int i = 0; i < tabs.TabPages.Count; i++)
                    {
                        // Selecting the tab and pumping messages lets the page lay out its toolbar
                        // before it is measured and drawn.
                        tabs.SelectedIndex = i;
                        Application.DoEvents();
                        // The test relies on dialog.Pages having the same order as the tab pages,
                        // so index i names the page on tab i.
                        var strip = Descendants(dialog.Pages[i]).OfType<ToolStrip>().Single();
                        using (var bitmap = new System.Drawing.Bitmap(strip.Width, strip.Height))
                        {
                            strip.DrawToBitmap(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, strip.Size));
                            // Hidden items and separators are skipped; every other item must be
                            // visible in the bar, have text and be drawn.
                            foreach (var button in strip.Items.Cast<ToolStripItem>().Where(b => b.Available && !(b is ToolStripSeparator)))
                            {
                                // In the bar (not behind its overflow arrow), with its text, and drawn: text pixels (greyed when disabled) within its bounds.
                                Assert.Equal(tabs.TabPages[i].Text + " " + ToolStripItemPlacement.Main, tabs.TabPages[i].Text + " " + button.Placement);
                                Assert.True(button.Text.Length > 0, tabs.TabPages[i].Text + ": " + button.Name + " has no text");
                                var r = button.Bounds;
                                // Scans every pixel inside the button's bounds for one with
                                // brightness below 0.7; a white background has brightness 1.0, so
                                // a button with nothing drawn fails.
                                Assert.True(Enumerable.Range(r.Left, r.Width).Any(x => Enumerable.Range(r.Top, r.Height).Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.7f)), tabs.TabPages[i].Text + ": " + button.Text + " is not drawn");
                            }
                        }
                    }
                    dialog.Close();
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // The same dialog's Ansichten page: the query Abfrage selected, Kopieren and Einfügen of its Organisieren menu.
        [Fact]
        public void AViewPastedInTheManageTablesDialogIsOneOfTheDocumentsViewsInOneUndoStepAndIsSaved()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-view-paste");
            Directory.CreateDirectory(folder);
            var doc = HierarchyTests.NewDocument();
            try
            {
                // Waiting on the task makes creating the view synchronous; the undo history,
                // Modified flag and clipboard are then reset so that only the paste can change
                // them.
                DocumentHelper.CreateEMViewAsync(doc, new EMView(doc) { Caption = "Abfrage" }, false).Wait();
                doc.UndoManager.Clear();
                doc.Modified = false;
                Clipboard.Clear();

                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    var page = dialog.Pages.OfType<Views>().Single();
                    // The Ansichten tab is brought to the front by its page's index in Pages,
                    // which matches its index among the tabs.
                    Descendants(dialog).OfType<TabControl>().Single().SelectedIndex = dialog.Pages.IndexOf(page);
                    var list = Field<ListView>(page, "listView1");
                    list.Items[0].Selected = true;
                    Field<ToolStripItem>(page, "mnuCopy").PerformClick();
                    // Einfügen is offered once the selection changes again.
                    list.Items[0].Selected = false;
                    list.Items[0].Selected = true;
                    // The paste acts on the same selected view, so the copy is inserted under a
                    // new caption.
                    Field<ToolStripItem>(page, "mnuPaste").PerformClick();
                    dialog.Close();
                }

                // As with Tables, views flagged Deleted are skipped.
                System.Func<EMDocument, string[]> views = d => d.ViewManager.Views.Cast<EMView>().Where(v => !v.Deleted).Select(v => v.Caption).ToArray();
                // The pasted view takes the caption with " (2)" appended.
                Assert.Equal(new[] { "Abfrage", "Abfrage (2)" }, views(doc));
                Assert.True(doc.Modified);
                Assert.Single(doc.UndoManager.UndoContainers);
                doc.UndoManager.Undo();
                Assert.Equal(new[] { "Abfrage" }, views(doc));
                doc.UndoManager.Redo();

                // The saved and reloaded document must still hold both views.
                doc = DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "Abfrage.empx"));
                Assert.Equal(new[] { "Abfrage", "Abfrage (2)" }, views(doc));
            }
            finally
            {
                if (doc != null)
                    EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Fenster > Tabellen, a table right-clicked while the clipboard is empty: its menu opens, without Einfügen, and traces no error.
        [Fact]
        public void TheTablesPanelsContextMenuOpensOnAnEmptyClipboardWithoutAnError()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-tables-panel-menu");
            var doc = HierarchyTests.NewDocument();
            var errors = new System.Collections.Generic.List<object>();
            // The handler records the sender of every error traced while the menu is open; the
            // list must stay empty.
            System.EventHandler traced = (s, e) => errors.Add(s);
            try
            {
                KopplungTests.SquaresAndTable(doc, folder, out var table);
                Clipboard.Clear();
                DocumentHelper.ShowTabellenauswahl(doc, true);
                // The panel and its context menu are private fields of the document's single
                // tables-panel control UI, reached by reflection.
                var ui = doc.ControlUIManager.ControlUIs.Cast<object>().OfType<TabellenauswahlControlUI>().Single();
                var panel = Field<Tabellenauswahl>(ui, "m_Tabellenauswahl");
                // The menu is built for the selected node, so the table's node is selected before
                // it opens.
                panel.Tree.SelectedNode = panel.Tree.Nodes.Cast<Crownwood.DotNetMagic.Controls.Node>().Single(n => n.Text == table.Caption);
                var menu = Field<TabellenauswahlContextMenu>(ui, "m_ContextMenu");
                BriveVik.Common.Logging.TraceHelper.TracingError += traced;
                menu.Show(panel.Tree, System.Drawing.Point.Empty);
                Assert.True(menu.toolShowTableWindow.Available);
                // With the clipboard cleared, the paste entry is not available while the entry
                // that shows the table window is.
                Assert.False(menu.toolPaste.Available);
                // Escape closes it, as the user does (Close alone leaves Mono's keyboard capture on the menu, which closing the
                // document disposes: the next modal dialog's message loop then fails on it).
                typeof(ToolStripDropDown).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { Keys.Escape });
                Assert.Empty(errors);
            }
            finally
            {
                // TraceHelper.TracingError is a static event, so the handler is removed in finally
                // to keep it from collecting errors in later tests.
                BriveVik.Common.Logging.TraceHelper.TracingError -= traced;
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Zeilen löschen in the table window: two rows deleted in one step (highest first, as the grid does), then Rückgängig.
        [Fact]
        public void TwoRowsDeletedInOneStepComeBackWithTheirOwnValuesOnUndo()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-rows-delete-undo");
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "Filialen.csv");
            File.WriteAllText(csv, "Name;Umsatz\nNord;150\nSued;80\nWest;7\n");
            var doc = HierarchyTests.NewDocument();
            try
            {
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Filialen", PersistData = true };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                // Each row reads as its Name followed by its Umsatz, for example "Nord150", taken
                // by column and row index.
                System.Func<string[]> values = () => Enumerable.Range(0, table.Count).Select(i => "" + table[table.Columns["Name"], i] + table[table.Columns["Umsatz"], i]).ToArray();

                // The container gathers both removals into one undo step named like the grid's
                // command.
                doc.UndoManager.BeginContainer("Zeilen löschen", null);
                table.BeginDataBatchUpdate();
                // Index 1 goes before index 0 so the indices stay valid: from Nord, Sued, West,
                // RemoveAt(1) leaves Nord, West and RemoveAt(0) leaves West; removing index 0
                // first would make index 1 point at West.
                table.RemoveAt(1);
                table.RemoveAt(0);
                table.EndDataBatchUpdate();
                doc.UndoManager.EndContainer();
                Assert.Equal(new[] { "West7" }, values());

                doc.UndoManager.Undo();
                // Undo must restore each removed row with its own values and in its original
                // place.
                Assert.Equal(new[] { "Nord150", "Sued80", "West7" }, values());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // One value kept per row of a table keyed by two columns: the rows ("1", "23") and ("12", "3") keep their own values.
        [Fact]
        public void TwoRowsWhoseKeyValuesJoinToTheSameTextKeepTheirOwnValuesInARowDictionary()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("Land");
            table.Columns.Add("Nr");
            // Both rows' key values joined without a separator read "123", yet the dictionary must
            // return each row's own value.
            var first = table.Rows.Add("1", "23");
            var second = table.Rows.Add("12", "3");
            var keys = new[] { table.Columns["Land"], table.Columns["Nr"] };
            var values = new RowDictionary();
            values.AddValue(first, keys, "Nord");
            values.AddValue(second, keys, "Sued");
            Assert.Equal("Nord", values.GetValue(first, keys));
            Assert.Equal("Sued", values.GetValue(second, keys));
        }

        // The dialog's Tabellen page: the table selected in its list, Kopieren, Einfügen.
        internal static void CopyAndPasteOnTheTablesPage(EMDocument doc, string caption)
        {
            using (var dialog = new TableSettingsDialog { Document = doc })
            {
                dialog.Show();
                var page = dialog.Pages.OfType<ExterneDaten>().Single();
                Field<ListView>(page, "m_List").Items.Cast<ListViewItem>().Single(i => i.Text == caption).Selected = true;
                // The paste follows the copy with the same list selection; callers find the copy
                // among the document's tables once the dialog has closed.
                Field<ToolStripButton>(page, "m_ToolCopy").PerformClick();
                Field<ToolStripButton>(page, "m_ToolPaste").PerformClick();
                dialog.Close();
            }
        }

        /// <summary>
        /// Recursive and depth-first: each child is yielded before its own descendants, and the
        /// parent itself is not included.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// Reads a private instance field by name; if no such field exists, GetField returns null
        /// and the GetValue call throws a NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
