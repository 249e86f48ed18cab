/*
 * Exercises data views and their editors: an aggregated view that groups and sums and filters the
 * groups, replacing an aggregated source's inner table, a query built from a filter, a join in the
 * relation dialog's preset mode, the layout and texts of the relation, spatial relation and view
 * editor dialogs, column visibility in analysis tables, and the create-view command driven through
 * its dialogs by a timer. Views are built over in-memory DataTables wrapped in DataSource objects;
 * the editor host is created through its nonpublic constructor, and private methods and fields are
 * reached by reflection.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using Xunit;

namespace Easymap.Tests.Data
{
    public class ViewTests
    {
        [Fact]
        public void GroupedViewSumsEachRegionAndItsFilterKeepsTheLargeGroups()
        {
            var table = new DataTable("Umsatz");
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Betrag", typeof(double));
            // Expected sums per region: Nord 10 + 20 = 30, Sued 5 + 2 = 7, West 40.
            table.Rows.Add("Nord", 10.0);
            table.Rows.Add("Sued", 5.0);
            table.Rows.Add("Nord", 20.0);
            table.Rows.Add("West", 40.0);
            table.Rows.Add("Sued", 2.0);
            var source = new DataSource(table, true) { Name = "Umsatz" };

            // The query editor's way: a view in aggregate mode over one table, a grouping and a
            // summing column on the root's data source, the filter on the root item.
            var view = new DefaultView { ViewMode = ViewMode.Aggregate };
            view.DataSources = new ILTComponent[] { source };
            var item = new DataSourceViewItem(new SourceItem(source));
            view.ViewItem = item;
            // In aggregate mode the root item's data source is an AggregatedDataSource; the
            // columns added to it define the grouping and the sums.
            var rows = (AggregatedDataSource)item.GetIDataSource();
            foreach (var (name, mode) in new[] { ("Region", GroupByMode.Group), ("Betrag", GroupByMode.Sum) })
            {
                AggregatedColumn column = rows.CreateColumn(source.Columns[name], mode);
                // Each column is bound to the aggregated source before it is added to that
                // source's columns.
                column.SetDataSourceCore(rows);
                rows.Columns.Add(column);
            }

            var list = (DataSourceBase)view.GetList();
            // Three distinct regions give three rows.
            Assert.Equal(3, list.Count);
            var sums = Enumerable.Range(0, list.Count)
                .ToDictionary(i => (string)list["Region", i], i => Convert.ToDouble(list["Betrag", i]));
            Assert.Equal(30.0, sums["Nord"], 6);
            Assert.Equal(7.0, sums["Sued"], 6);
            Assert.Equal(40.0, sums["West"], 6);

            // The filter applies to the sums: Nord with 30 and West with 40 pass, Sued with 7 does
            // not. Applied to the single rows it would keep only West, since no single Nord row
            // exceeds 20.
            item.FilterExpression = "[Betrag] > 20";
            // Reset makes the view rebuild its list with the new filter before GetList is called
            // again.
            view.Reset();
            list = (DataSourceBase)view.GetList();
            Assert.Equal(new[] { "Nord", "West" },
                Enumerable.Range(0, list.Count).Select(i => (string)list["Region", i]).OrderBy(s => s).ToArray());
        }
    
        [Fact]
        public void AnAggregatedTablesInnerTableIsReplacedAndItsColumnsRemovedWhenAsked()
        {
            var first = new DataTable("Umsatz");
            first.Columns.Add("Region", typeof(string));
            var second = new DataTable("Kunden");
            second.Columns.Add("Ort", typeof(string));
            var rows = new EMAggregatedDataSource(new DataSource(first, true), true);
            // The aggregated source already has columns taken from its first inner table.
            Assert.NotEmpty(rows.Columns);

            // Passing true asks for the existing columns to be removed along with the old table,
            // so Columns ends up empty.
            rows.SetInnerDataSource(new DataSource(second, true), true);

            // The new DataSource wraps the second DataTable as its own inner data source.
            Assert.Same(second, ((DataSource)rows.InnerDataSource).InnerDataSource);
            Assert.Empty(rows.Columns);
        }

        [Fact]
        public void QueryFromFilterCopiesTheColumnsWithTheirTypesAndKeepsTheFilteredRows()
        {
            var table = new DataTable("Gebiete");
            table.Columns.Add("Gebiet", typeof(string));
            table.Columns.Add("Umsatz", typeof(int));
            table.Rows.Add("A", 150);
            table.Rows.Add("B", 50);
            var source = new DataSource(table, true) { Name = "Gebiete" };

            // CommandCreateQueryFromFilter's steps: the grid's columns copied onto a new view's
            // data source, then the grid's filter set on it.
            var view = new DefaultView();
            view.DataSources = new ILTComponent[] { source };
            var item = new DataSourceViewItem(new SourceItem(source));
            view.ViewItem = item;
            IDataSource rows = item.GetIDataSource();
            // CopyColumn is a private static method of the command, so it is invoked by reflection
            // with a null target.
            MethodInfo copy = typeof(BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands.CommandCreateQueryFromFilter)
                .GetMethod("CopyColumn", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (Column column in source.Columns)
                rows.Columns.Add((Column)copy.Invoke(null, new object[] { column }));
            rows.FilterExpression = "[Umsatz] > 100";
            // The same filter goes on the item's data source and on the item: 150 passes, 50 does
            // not, leaving only row A.
            item.FilterExpression = "[Umsatz] > 100";
            view.Reset();

            var list = (DataSourceBase)view.GetList();
            Assert.Equal(1, list.Count);
            Assert.Equal("A", list["Gebiet", 0]);
        }

        // A Filialen and a Regionen table, both added to a new view's editor as its page adds them.
        static DefaultViewEditorHost FilialenAndRegionenInTheViewEditor(out SourceItem left, out SourceItem right)
        {
            var filialen = new DataTable("Filialen");
            filialen.Columns.Add("Name", typeof(string));
            filialen.Columns.Add("Region", typeof(string));
            // Four branches over three regions, with A used twice, so a join on Region gives two
            // rows for A and one each for B and C.
            foreach (var (name, region) in new[] { ("Nord", "A"), ("West", "A"), ("Sued", "B"), ("Ost", "C") })
                filialen.Rows.Add(name, region);
            var regionen = new DataTable("Regionen");
            regionen.Columns.Add("Region", typeof(string));
            regionen.Columns.Add("Person", typeof(string));
            foreach (var (region, person) in new[] { ("A", "Anna"), ("B", "Bernd"), ("C", "Clara") })
                regionen.Rows.Add(region, person);
            var sources = new ILTComponent[] { new DataSource(filialen, true) { Name = "Filialen" }, new DataSource(regionen, true) { Name = "Regionen" } };
            var view = new DefaultView { DataSources = sources };
            left = new SourceItem(sources[0]) { View = view };
            right = new SourceItem(sources[1]) { View = view };
            // EMViewEditorHost has a nonpublic constructor taking the view, so it is created
            // through Activator and used as its base type.
            var host = (DefaultViewEditorHost)Activator.CreateInstance(typeof(EMViewEditorHost),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { view }, null);
            // Registering both items as selected is the step the add-table page takes, and the
            // relation editors offer tables from this list.
            host.SelectedSourceItems.AddRange(new[] { left, right });
            return host;
        }

        // The relation editor page in its dialog, for a new relation.
        static WizardDialog ShowForANewRelation(WizardPage page)
        {
            ((IRelationEditor)page).Relation = new Relation();
            ((IRelationEditor)page).New = true;
            var wizard = new WizardDialog { WizardMode = WizardModes.Tabbed, Title = page.Caption };
            wizard.Pages.Add(page);
            // Showing the wizard and pumping messages once lets the page lay out before callers
            // measure its controls.
            wizard.Show();
            Application.DoEvents();
            return wizard;
        }

        // Beziehung: the tables, the columns, the index type and the three modes stand one under the other, each with its text.
        [Fact]
        public void TheRelationDialogShowsItsRowsOneUnderTheOtherWithTheirTexts()
        {
            var host = FilialenAndRegionenInTheViewEditor(out _, out _);
            // JoinedTableControl.EditRelation's steps for a new relation.
            var page = (WizardPage)host.CreateRelationEditor();
            using (var wizard = ShowForANewRelation(page))
            {
                // Controls inside panels are flattened one level into the list, which is then
                // sorted top to bottom by position relative to the page.
                Control[] shown = page.Controls.Cast<Control>().SelectMany(c => c is Panel ? c.Controls.Cast<Control>() : new[] { c })
                    .OrderBy(c => page.PointToClient(c.PointToScreen(Point.Empty)).Y).ToArray();
                var bounds = shown.Select(c => new Rectangle(page.PointToClient(c.PointToScreen(Point.Empty)), c.Size)).ToArray();
                for (int i = 0; i < shown.Length; i++)
                {
                    // Every control must lie wholly inside the page's client area, and no two
                    // controls may overlap.
                    Assert.True(page.ClientRectangle.Contains(bounds[i]), shown[i].Name + " " + bounds[i] + " in " + page.ClientRectangle);
                    for (int k = i + 1; k < shown.Length; k++)
                        Assert.False(bounds[i].IntersectsWith(bounds[k]), shown[i].Name + " " + bounds[i] + " over " + shown[k].Name + " " + bounds[k]);
                }
                // The non-label controls must appear in exactly this top-to-bottom order.
                Assert.Equal(new[] { "cmbLeftTable", "cmbRightTable", "cmbLeftColumn", "cmbRightColumn", "cmbIndexType", "radioFull", "radioLeft", "radioRight" },
                    shown.Where(c => !(c is Label)).Select(c => c.Name).ToArray());
                Assert.All(shown.Where(c => c is Label || c is RadioButton), c => Assert.NotEqual("", c.Text));
                Assert.Equal("Beziehung", wizard.Title);
            }
        }

        // Datenansicht: each item of the editor's two toolbars and of its Spalten menu reads its text, and "Beziehung hinzufügen" stands on the toolbar.
        [Fact]
        public void TheViewEditorsToolbarItemsShowTheirTexts()
        {
            // EMView.EditAsync's steps: the editor dialog on the view's host, shown.
            using (var dialog = new ViewEditorDialog { Host = FilialenAndRegionenInTheViewEditor(out _, out _) })
            {
                dialog.Show();
                Application.DoEvents();
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                var items = all(dialog.Page).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                    .SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? d.DropDownItems.Cast<ToolStripItem>() : new ToolStripItem[0]))
                    .Where(i => !(i is ToolStripSeparator)).ToArray();
                // Sixteen items in all, counting each toolbar's items and the drop-down items of
                // drop-down buttons one level deep, without separators.
                Assert.Equal(16, items.Length);
                Assert.All(items, i => Assert.False(string.IsNullOrEmpty(i.Text), i.Name));
                // IsOnOverflow false means the button sits on the bar itself rather than behind
                // the overflow arrow.
                Assert.False(items.Single(i => i.Name == "toolAddRelation").IsOnOverflow);
                dialog.Host = null;
            }
        }

        [Fact]
        public void ARelationInTheRelationDialogsPresetModeJoinsEachMatchingPairOnce()
        {
            var host = FilialenAndRegionenInTheViewEditor(out var left, out var right);
            // The view editor's steps: a relation in the mode the relation dialog presets, a column of each table.
            host.Relations.Add(new Relation
            {
                Left = left, LeftKeyColumnName = "Region", Right = right, RightKeyColumnName = "Region",
                Type = new PageEditRelation().Mode
            });
            host.AddColumnDefinition(left, "Name");
            host.AddColumnDefinition(right, "Person");
            host.UpdateAll();

            var list = (DataSourceBase)host.View.GetList();
            // Each branch must appear exactly once with its region's person: Nord and West both in
            // A each get Anna. The pairs are sorted because the join's row order is not asserted.
            Assert.Equal(new[] { "Nord/Anna", "Ost/Clara", "Sued/Bernd", "West/Anna" },
                Enumerable.Range(0, list.Count).Select(i => list[0, i] + "/" + list[1, i]).OrderBy(s => s).ToArray());
        }

        // Räumliche Beziehung for a new relation: it opens on its preset (only rows with a partner), offers the join's
        // modes, one button each, and its lists show the tables with geometry (the areas of two layers) by name, the right
        // one on the other table; a plain table of the view, Gebiete (Name, Gebietsnummer), is not offered.
        [Fact]
        public void TheSpatialRelationDialogOpensOnItsPresetModeAndItsListsShowTheTablesWithGeometryByName()
        {
            var gebiete = new DataTable("Gebiete");
            gebiete.Columns.Add("Name", typeof(string));
            gebiete.Columns.Add("Gebietsnummer", typeof(int));
            // Only the two layer sources carry geometry; the plain Gebiete table has none and must
            // not be offered.
            var sources = new ILTComponent[] { new DataSource(gebiete, true) { Name = "Gebiete" },
                new BriveVik.Maps.Providers.Data.LogicalLayerDataSource(Maps.TerritoryTests.CreateSquares("Gebiete", 2, 1)),
                new BriveVik.Maps.Providers.Data.LogicalLayerDataSource(Maps.TerritoryTests.CreateSquares("Bezirke", 1, 1)) };
            var view = new DefaultView { DataSources = sources };
            var host = (DefaultViewEditorHost)Activator.CreateInstance(typeof(EMViewEditorHost),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { view }, null);
            // All three sources are selected, so the dialog's lists choose among them.
            host.SelectedSourceItems.AddRange(sources.Select(s => new SourceItem(s) { View = view }));
            // JoinedTableControl.EditSpatialRelation's steps for a new relation.
            var page = (WizardPage)host.CreateSpatialRelationEditor();
            using (var wizard = ShowForANewRelation(page))
            {
                Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                var radios = all(page).OfType<RadioButton>().ToArray();
                Assert.Equal(new[] { "Nur Zeilen mit räumlichem Partner", "Alle Zeilen der linken Tabelle", "Alle Zeilen der rechten Tabelle" }, radios.Select(r => r.Text));
                // The first button, rows with a spatial partner only, is checked when the dialog
                // opens.
                Assert.True(radios[0].Checked);
                var tables = all(page).OfType<ComboBox>().Take(2).ToArray();
                // The first two combo boxes are the left and right table lists; each offers the
                // two layer sources, captioned by name plus " - Flächen".
                Assert.All(tables, c => Assert.Equal(new[] { "Gebiete - Flächen", "Bezirke - Flächen" }, c.Items.Cast<object>().Select(c.GetItemText)));
                // The left list shows the first layer and the right one the other.
                Assert.Equal(new[] { "Gebiete - Flächen", "Bezirke - Flächen" }, tables.Select(c => c.Text));
            }
        }

        [Fact]
        public void RecordNumberColumnOfAnAnalysisTableIsShownWhileTheRowIndexStaysHidden()
        {
            // The record-based analysis adds this column to its result table as "Datensatz-Nummer".
            var number = (Column)Activator.CreateInstance(typeof(BriveVik.Easymap.App.EMApplication).Assembly
                .GetType("BriveVik.Maps.Analysis.Data.ResultTables.Columns.RecordNumberColumn"), true);
            Assert.False(number.Hidden);
            // A row index column from the data library is hidden, in contrast to the record number
            // column.
            Assert.True(new BriveVik.Data.Common.Columns.RowIndexColumn().Hidden);
        }

        [Fact]
        public void AllColumnsOfATableEnterTheNewViewWithTheirCaptions()
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            // CreateInNewForm is nonpublic; EMApplication.Create supplies an application when no
            // current one exists.
            var doc = (EMDocument)create.Invoke(EMApplication.Current ?? EMApplication.Create(), new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false), false, true });
            // The editor comes after an await and a deferred start, on the program's UI thread, played by the test's.
            var formerContext = System.Threading.SynchronizationContext.Current;
            var uiContext = new TestThreadContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var data = new DataTable("Gebiete");
                data.Columns.Add("Gebiet", typeof(string));
                data.Columns.Add("Umsatz", typeof(double));
                var table = new EMDataSource(doc.DataManager) { Caption = "Gebiete" };
                // The cast to object selects the overload of SetInnerDataSource that takes an
                // object.
                table.SetInnerDataSource((object)data);
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                // Daten > Datenansicht erstellen: the table added, then "Alle Spalten" double-clicked; the result columns read.
                string[] captions = null;
                var titles = new System.Collections.Generic.List<string>();
                var timer = new Timer { Interval = 300 };
                // Early ticks find the add-table wizard once its type tree has a data source,
                // select the table, click Finish then Abbrechen, and return with the timer still
                // running. A later tick finds the editor by its "all columns" item, stops the
                // timer, double-clicks that item, reads the result captions and closes the editor.
                timer.Tick += (s, e) =>
                {
                    // The last visible modal form in OpenForms is taken as the dialog in front.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                    var tree = dialog == null ? null : all(dialog).OfType<TypeDescriptionTreeView>().FirstOrDefault();
                    if (tree != null && tree.DataSource != null)
                    {
                        titles.Add(dialog.Text);
                        tree.SelectedItem = table;
                        ((WizardDialog)dialog).FinishButton.PerformClick();
                        ((WizardDialog)dialog).AbbrechenButton.PerformClick();
                        return;
                    }
                    var allColumns = dialog == null ? null : all(dialog).OfType<BriveVik.Data.Common.Views.Editors.TableColumnItem>().FirstOrDefault(i => i.AllColumns);
                    if (allColumns == null)
                        return;
                    timer.Stop();
                    titles.Add(dialog.Text);
                    // OnDoubleClick is protected on Control, so reflection raises the double click
                    // as the user would.
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(allColumns, new object[] { EventArgs.Empty });
                    // Each result column item holds a single TextBox with its caption.
                    captions = all(dialog).OfType<BriveVik.Data.Common.Views.Editors.AggregatedColumnItem>().Select(i => i.Controls.OfType<TextBox>().Single().Text).ToArray();
                    dialog.Close();
                };
                timer.Start();
                // The create-view command is a private field of the document's form.
                var command = (BriveVik.Common.CommandSupport.Command)doc.Form.GetType().GetField("cmdDataCreateView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                command.ExecuteAsync(doc.Form);
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // Pumps posted continuations, deferred actions and window messages until the timer
                // is stopped by the handler or 20 seconds pass.
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                {
                    uiContext.RunPending();
                    BriveVik.Common.Deferrer.RunPendingActions();
                    Application.DoEvents();
                }
                // The timer is stopped again in case the wait timed out, so it cannot fire during
                // later tests.
                timer.Stop();

                // Both table columns must enter the view with their captions and in their order.
                Assert.Equal(new[] { "Gebiet", "Umsatz" }, captions);
                // The add-table dialog is titled by its page, the editor by the new view's caption (EMView.EditAsync sets its text).
                Assert.Equal(new[] { "Tabelle hinzufügen", "Abfrage" }, titles);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                uiThread.SetValue(null, formerUiThread);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }
    }
}
