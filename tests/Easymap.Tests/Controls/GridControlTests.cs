/*
 * Exercises a GridControl placed in a shown Form and bound to a small DataTable through a
 * DataSource, or, in the last test, a table window that a document creates. The tests cover
 * showing, sorting, cell editing, header drawing, filtering, the column settings dialog, repaint
 * settling, the layout's XML round trip, the navigator and undo. Toolbar commands that open modal
 * dialogs are driven by a WinForms Timer whose ticks find the dialog in Application.OpenForms,
 * fill it in and close it. EditFilter also temporarily makes the test thread act as the program's
 * UI thread, so the filter command's deferred and awaited work runs here.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using Xunit;

namespace Easymap.Tests.Controls
{
    /// <summary>
    /// Most tests build their own table, form and grid inside using blocks, so each grid and window
    /// is disposed when its test ends.
    /// </summary>
    public class GridControlTests
    {
        [Fact]
        public void GridShowsADataSourceSortsItAndWritesAnEditBack()
        {
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            table.Rows.Add("Aachen", 250);
            table.Rows.Add("Koeln", 1000);
            var source = new DataSource(table, true) { Name = "Orte" };
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                // Showing the form creates the window handles of the form and the grid before
                // anything is painted or edited.
                form.Show();
                grid.DataSource = source;
                var flex = grid.Grid;
                int name = grid.GetColumnIndex("Name"), einwohner = grid.GetColumnIndex("Einwohner");
                // Rows.Fixed counts the header rows, so data rows start at this index.
                int first = flex.Rows.Fixed;
                // Reads the display values of one grid column over all data rows; "" + value turns
                // an int into "300" and a null into "". With one fixed row and four rows in all,
                // Range(1, 3) visits rows 1 to 3.
                System.Func<int, string[]> column = c => Enumerable.Range(first, flex.Rows.Count - first).Select(r => "" + flex.GetData(r, c)).ToArray();

                // Shown in the table's order.
                Assert.Equal(new[] { "Bonn", "Aachen", "Koeln" }, column(name));
                // The integers come back as their plain text, in the table's row order.
                Assert.Equal(new[] { "300", "250", "1000" }, column(einwohner));

                // "Sort ascending" on the name column; the numbers move with their rows.
                grid.SortColumnAsc(name);
                // Ordinal string order puts Aachen before Bonn before Koeln.
                Assert.Equal(new[] { "Aachen", "Bonn", "Koeln" }, column(name));
                // The Einwohner values follow their rows: 250 belongs to Aachen, so it moves to
                // the top with it.
                Assert.Equal(new[] { "250", "300", "1000" }, column(einwohner));

                // The user selects the first row and types a new number into its cell.
                grid.SelectRows(new[] { first }, true);
                // After the sort, the first data row shows Aachen; StartEditing returns true when
                // an editor opened on that cell.
                Assert.True(flex.StartEditing(first, einwohner));
                // Setting the editor's text stands in for typing into the cell.
                flex.Editor.Text = "330";
                // FinishEditing commits the editor text; true means the commit was accepted.
                Assert.True(flex.FinishEditing());

                // The edit reaches the data source (the table behind it) and the grid shows it.
                Assert.Equal(330, table.Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "Aachen")["Einwohner"]);
                // The grid shows the committed value at the same row and column where it was
                // typed.
                Assert.Equal("330", "" + flex.GetData(first, einwohner));
                // The edit leaves the sorted order of the rows as it was.
                Assert.Equal(new[] { "Aachen", "Bonn", "Koeln" }, column(name));
            }
        }

        /// <summary>
        /// Checks that the header cell of a primary-key column is painted by its handler, which
        /// marks the draw event as handled.
        /// </summary>
        [Fact]
        public void AKeyColumnsHeaderIsDrawnOnceByItsHandler()
        {
            var table = new DataTable("Orte");
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("Name", typeof(string));
            // Making ID the table's primary key is what turns it into a key column for the grid.
            table.PrimaryKey = new[] { table.Columns["ID"] };
            table.Rows.Add(1, "Bonn");
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                // The table window's font, which gives the header row its height.
                grid.GridFont = form.Font;
                // The font is set before binding, so the header row gets its height from it when
                // the columns are built.
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };
                var flex = grid.Grid;
                int id = grid.GetColumnIndex("ID");
                // The header's handler draws background, border, key icon and the caption beside it; the grid draws no caption again.
                bool? handled = null;
                // Delegates run in the order they were added, so this one sees Handled as the
                // grid's own handlers left it; handled stays null if the header cell is never
                // drawn, and Assert.True fails both then and when it was not handled.
                flex.OwnerDrawCell += (s, e) => { if (e.Row == 0 && e.Col == id) handled = e.Handled; };
                // Refresh repaints the grid at once, and DoEvents pumps any paint messages still
                // queued.
                flex.Refresh();
                Application.DoEvents();
                Assert.True(handled);
            }
        }

        /// <summary>
        /// Drives the toolbar's filter command through its dialog and checks both the stored
        /// expression and the rows left in view.
        /// </summary>
        [Fact]
        public void FilterBearbeitenOpensTheFilterEditorAndFiltersTheRows()
        {
            // The application instance is created before the grid in each test that opens a dialog
            // or applies a column filter.
            BriveVik.Easymap.App.EMApplication.Create();
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            table.Rows.Add("Aachen", 250);
            table.Rows.Add("Koeln", 1000);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };

                // "Filter bearbeiten" on the toolbar: the expression typed into the editor, then OK.
                EditFilter(grid, (dialog, page) =>
                {
                    // Only Bonn (300) and Koeln (1000) are above 280; Aachen (250) is dropped.
                    page.Expression = "[Einwohner] > 280";
                    ((Button)dialog.Controls.Find("btnFinish", true)[0]).PerformClick();
                });

                // The grid keeps the expression exactly as it was typed.
                Assert.Equal("[Einwohner] > 280", grid.FilterExpression);
                var flex = grid.Grid;
                int name = grid.GetColumnIndex("Name");
                // The remaining rows keep the table's order.
                Assert.Equal(new[] { "Bonn", "Koeln" }, Enumerable.Range(flex.Rows.Fixed, flex.Rows.Count - flex.Rows.Fixed).Select(r => "" + flex.GetData(r, name)).ToArray());
            }
        }

        /// <summary>
        /// Checks that a value containing braces is matched literally by an include list.
        /// </summary>
        [Fact]
        public void AValueListFilterOnANameWithBracesKeepsJustThatRow()
        {
            BriveVik.Easymap.App.EMApplication.Create();
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("Bonn");
            // The braces are part of the value and must be matched as plain text.
            table.Rows.Add("Haus {Nord}");
            table.Rows.Add("Koeln");
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };

                // The column's value list with only "Haus {Nord}" ticked, then OK: the filter goes to the column and is applied.
                grid.GridColumns["Name"].Filter = new BriveVik.Easymap.Controls.GridControl.Filter.ColumnFilterList { FilterListMode = BriveVik.Easymap.Controls.GridControl.Filter.FilterListMode.Include, StringValues = { "Haus {Nord}" } };
                // The filter assigned to the column takes effect through this call.
                grid.ApplyColumnFilter();

                var flex = grid.Grid;
                int name = grid.GetColumnIndex("Name");
                // Exactly one data row is left, the one that holds the braced value.
                Assert.Equal(new[] { "Haus {Nord}" }, Enumerable.Range(flex.Rows.Fixed, flex.Rows.Count - flex.Rows.Fixed).Select(r => "" + flex.GetData(r, name)).ToArray());
            }
        }

        /// <summary>
        /// "Filter bearbeiten" on the grid's toolbar; onPage gets the dialog and its Formel page (DlgEditExpressionColumn) once
        /// it is shown, and closes it.
        /// </summary>
        private static void EditFilter(GridControl grid, System.Action<Form, BriveVik.Data.Common.UI.DlgEditExpressionColumn> onPage)
        {
            // A WinForms Timer raises Tick on this thread whenever messages are pumped, whether by
            // the dialog's modal loop or by the wait loop below; every 500 ms it looks for the
            // dialog.
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                // The last modal form in OpenForms is taken as the dialog just opened; it is null
                // until one exists.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                System.Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                // `all` is declared as null first so the lambda can call itself; it yields a
                // control followed by all its descendants, depth first.
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                var page = dialog == null ? null : all(dialog).OfType<BriveVik.Data.Common.UI.DlgEditExpressionColumn>().FirstOrDefault();
                // When the dialog or its page is not there yet, the tick returns and tries again
                // on the next interval.
                if (page == null)
                    return;
                // Stopping first keeps a later tick from calling onPage again while it runs, and
                // it also ends the wait loop, which checks timer.Enabled.
                timer.Stop();
                // onPage is expected to close the dialog, by clicking a button or by setting
                // DialogResult.
                onPage(dialog, page);
            };
            // The command goes on after an await and through the Deferrer on the program's UI thread, played by the test's.
            var formerContext = System.Threading.SynchronizationContext.Current;
            // Callbacks posted to this context are run on the test thread by RunPending in the
            // loop below.
            var uiContext = new TestThreadContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
            // Deferrer's static nThreadID is set by reflection to the test thread's id, so
            // Deferrer treats this thread as the UI thread.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The previous id is saved so the finally block can put it back.
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                timer.Start();
                // The click starts the command; what it continues after an await comes back
                // through the installed context and the Deferrer, which the loop below runs.
                grid.ToolStrip.Items["btnEditFilter"].PerformClick();
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // The loop waits up to 20 s for the callback; each pass runs posted continuations,
                // deferred actions and window messages, so the dialog can open and the timer can
                // tick.
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                {
                    uiContext.RunPending();
                    BriveVik.Common.Deferrer.RunPendingActions();
                    Application.DoEvents();
                }
                // This stops the timer when the 20 s ran out without the page being found; the
                // test's assertions then report the failure.
                timer.Stop();
            }
            finally
            {
                // The previous context and UI thread id are restored even if the command throws,
                // so later tests are not affected.
                System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                uiThread.SetValue(null, formerUiThread);
            }
        }

        [Fact]
        public void TheFormelDialogsFunctionMenusAndOperatorButtonsReadTheirTexts()
        {
            BriveVik.Easymap.App.EMApplication.Create();
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };

                // "Filter bearbeiten" opens the Formel page; its operator buttons and function menus read, then Abbrechen.
                string[] operators = null;
                string[][] menus = null;
                EditFilter(grid, (dialog, page) =>
                {
                    // The Formel page's toolStrip2 holds the operator buttons and the function
                    // drop-downs.
                    var strip = (ToolStrip)page.Controls.Find("toolStrip2", true)[0];
                    // The operator texts are read in the order of the strip's items.
                    operators = strip.Items.OfType<ToolStripButton>().Select(b => b.Text).ToArray();
                    // Drop-downs that are not Available are skipped; each remaining one gives the
                    // texts of its menu items.
                    menus = strip.Items.OfType<ToolStripDropDownButton>().Where(b => b.Available)
                        .Select(b => b.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray()).ToArray();
                    // Setting DialogResult on a modal form closes it, so the filter is left
                    // unchanged.
                    dialog.DialogResult = DialogResult.Cancel;
                });

                Assert.Equal(new[] { "+", "-", "*", "/", "(", ")" }, operators);
                // The first item of each visible drop-down, in order, which also fixes the number
                // of drop-downs at four.
                Assert.Equal(new[] { "Min (kleinerer von zwei Werten)", "Sum (Summe)", "= (gleich)", "Left (Zeichen vom Anfang)" }, menus.Select(m => m[0]));
                Assert.Contains("Abs (Betrag)", menus[0]);
                Assert.Contains("Avg (Durchschnitt)", menus[1]);
                Assert.Contains("IIF (wenn, dann, sonst)", menus[2]);
                Assert.Contains("Format (Wert formatieren)", menus[3]);
                // No menu item may have an empty caption.
                Assert.DoesNotContain("", menus.SelectMany(m => m));
            }
        }

        [Fact]
        public void FormatButtonOfTheColumnSettingsOpensTheNumberPageAndTheGridShowsTheChosenDecimals()
        {
            BriveVik.Easymap.App.EMApplication.Create();
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Umsatz", typeof(double));
            table.Rows.Add("Bonn", 1234.5);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };

                // "Spalten..." on the toolbar: the column "Umsatz" chosen, "Format...", 3 decimal places, OK, OK.
                bool formatEnabled = false, formatted = false;
                System.Drawing.Point[] statistics = null;
                // A 300 ms timer walks through two nested modal dialogs, the column settings and
                // then the number format. formatEnabled and formatted record how far it got, so
                // each tick knows which step is next.
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    // Visible is also required, so a dialog that is already hidden while it closes
                    // is not picked up.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    System.Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                    if (dialog == null)
                        return;
                    var numberPage = all(dialog).OfType<BriveVik.Data.FormatSettings.FliesskommazahlFormatSettingControl>().FirstOrDefault();
                    var columnsPage = all(dialog).OfType<PageSpaltenSettings>().FirstOrDefault();
                    // Both dialogs have a btnFinish; this is the OK button of whichever dialog is
                    // on top.
                    var finish = (Button)dialog.Controls.Find("btnFinish", true)[0];
                    // The number format page is open: 3 decimal places are set, and OK returns to
                    // the column settings.
                    if (numberPage != null)
                    {
                        ((NumericUpDown)numberPage.Controls.Find("numDezimalstellen", true)[0]).Value = 3;
                        formatted = true;
                        finish.PerformClick();
                    }
                    else if (columnsPage != null && !formatted && !formatEnabled)
                    {
                        // The Statistik box lists its values one a row, beside their names.
                        statistics = new[] { "lblAnzahlDatenwerte", "lblSumme", "lblMaximum" }.Select(n => columnsPage.Controls.Find(n, true)[0].Location).ToArray();
                        // The list's items carry their GridColumn in Tag; only the Umsatz item is
                        // left selected.
                        var list = (ListView)columnsPage.Controls.Find("lstSpalten", true)[0];
                        list.SelectedItems.Clear();
                        list.Items.Cast<ListViewItem>().Single(i => ((GridColumn)i.Tag).Name == "Umsatz").Selected = true;
                        var format = (Button)columnsPage.Controls.Find("btnFormat", true)[0];
                        // The Format button's state is read after Umsatz is selected.
                        formatEnabled = format.Enabled;
                        // BeginInvoke posts the click so it runs after this tick has returned and
                        // opens the format dialog from the message loop.
                        if (formatEnabled)
                            dialog.BeginInvoke((System.Action)format.PerformClick);
                        else
                        {
                            // If Format is disabled, the column settings are closed, and
                            // Assert.True(formatEnabled) then fails.
                            timer.Stop();
                            finish.PerformClick();
                        }
                    }
                    else if (columnsPage != null && formatted)
                    {
                        // Back on the column settings after the format was set, OK closes them and
                        // the settings are applied.
                        timer.Stop();
                        finish.PerformClick();
                    }
                };
                timer.Start();
                // The ticks above run within this call while the dialog's modal loop is active, so
                // the results are there when it returns.
                grid.ToolStrip.Items["toolSpalten"].PerformClick();
                // This stops the timer in case the dialogs closed before it stopped itself.
                timer.Stop();

                Assert.True(formatEnabled);
                Assert.True(formatted);
                var flex = grid.Grid;
                // "#,##0.000" gives three decimals with grouping in the current culture, for
                // example "1,234.500" in en-US; building the expected text with the same format
                // keeps the test independent of the culture.
                Assert.Equal(1234.5.ToString("#,##0.000"), grid.GridColumns["Umsatz"].ColumnHandler.GetDisplayText(grid.GetColumnIndex("Umsatz"), flex.Rows.Fixed));
                // The count, sum and maximum labels share one left edge: each X minus the first X
                // is 0.
                Assert.Equal(new[] { 0, 0 }, statistics.Skip(1).Select(p => p.X - statistics[0].X));
                // Their Y values rise strictly, so the labels are stacked in this order, one row
                // each.
                Assert.True(statistics[0].Y < statistics[1].Y && statistics[1].Y < statistics[2].Y);

                // The grid draws the cell through the column's handler, and once drawn it is not repainted again and again.
                string drawn = null;
                int paints = 0;
                // This records the text that the draw event carries for the Umsatz cell of the
                // first data row.
                flex.OwnerDrawCell += (s, e) => { if (e.Row == flex.Rows.Fixed && e.Col == grid.GetColumnIndex("Umsatz")) drawn = e.Text; };
                flex.Refresh();
                // The first 20 passes of 20 ms let painting settle; the counter is attached only
                // at pass 20, so any Paint in the last 400 ms means the grid keeps repainting
                // itself.
                for (int i = 0; i < 40; i++)
                {
                    if (i == 20)
                        flex.Paint += (s, e) => paints++;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal(1234.5.ToString("#,##0.000"), drawn);
                // Zero paints in the second half means the grid has settled.
                Assert.Equal(0, paints);
            }
        }

        /// <summary>
        /// Checks that a grid with its sum row shown stops repainting once drawn.
        /// </summary>
        [Fact]
        public void ATableWindowShowingItsSumRowSettlesAndIsNotRepaintedAgainAndAgain()
        {
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };
                // "Summenzeile" on the toolbar: each header paint sets the sum row's alignment again.
                grid.ToolStrip.Items["toolShowSum"].PerformClick();
                // Same settle-then-count scheme: 20 passes to settle, then 20 more that must raise
                // no Paint.
                int paints = 0;
                for (int i = 0; i < 40; i++)
                {
                    if (i == 20)
                        grid.Grid.Paint += (s, e) => paints++;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal(0, paints);
            }
        }

        [Fact]
        public void ATableLayoutSavedWithItsAverageRowShowsTheAverageRowWhenReadAgain()
        {
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            table.Rows.Add("Koeln", 1000);
            // Holds the layout XML written by the first grid and read by the second.
            var text = new System.Text.StringBuilder();
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };
                // "Mittelwertzeile" on the toolbar, then the table's layout written as the document writes it.
                grid.ToolStrip.Items["toolShowAverage"].PerformClick();
                Assert.True(grid.ShowAverage);
                using (var writer = System.Xml.XmlWriter.Create(text))
                {
                    // The grid's XML is wrapped in a GridControl element, as the document writes
                    // it.
                    writer.WriteStartElement("GridControl");
                    grid.WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
            // A fresh grid bound to the same table is given the saved layout.
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new DataSource(table, true) { Name = "Orte" };
                using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(text.ToString())))
                {
                    // MoveToContent places the reader on the GridControl element before ReadXml.
                    reader.MoveToContent();
                    grid.ReadXml(reader);
                }
                // ShowAverage comes back true from the XML alone, since this grid was never
                // switched to show it.
                Assert.True(grid.ShowAverage);
            }
        }

        [Fact]
        public void TheNavigatorsLastButtonShowsTheLastRecord()
        {
            var table = new DataTable("Zeilen");
            table.Columns.Add("Nr", typeof(int));
            // 200 rows are more than a 400 px high form can show, so reaching the last one needs
            // scrolling.
            for (int i = 1; i <= 200; i++)
                table.Rows.Add(i);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                // The table window's font, which gives the rows their height.
                grid.GridFont = form.Font;
                grid.DataSource = new DataSource(table, true) { Name = "Zeilen" };
                // Pumps messages so the grid is laid out before the navigator moves.
                Application.DoEvents();
                // ">|" of the table's navigator: record 200 is current and in view.
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorMoveLastItem"].PerformClick();
                var flex = grid.Grid;
                // The last data row has index Count - 1, since the fixed rows come before it.
                Assert.Equal(flex.Rows.Count - 1, flex.Row);
                // TopRow to BottomRow is the range of rows in view; the current row has to be
                // within it.
                Assert.InRange(flex.Row, flex.TopRow, flex.BottomRow);
            }
        }

        [Fact]
        public void AfterANewRowIsCancelledWithEscapeEachCellEditOfTheTableWindowIsOneStep()
        {
            // A GUID in the name keeps the temp file apart from any other run's.
            string csv = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "filialen" + System.Guid.NewGuid().ToString("N") + ".csv");
            // Semicolon-separated with a header line: two columns and two rows.
            System.IO.File.WriteAllText(csv, "Name;Umsatz\nNord;150\nSued;80\n");
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                ((Form)doc.Form).Show();
                // The text provider reads the CSV with ';' and the invariant culture, detecting
                // headers and data types.
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, new BriveVik.Data.Providers.TextDataProvider.TextDataProvider
                    { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv }) { PersistData = true, Caption = "Filialen" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table, true);
                // Single requires exactly one bound GridControl to exist after
                // CreateNewDataSource.
                var grid = doc.FindBoundComponents(table, null, typeof(GridControl)).OfType<GridControl>().Single();
                var flex = grid.Grid;
                int first = flex.Rows.Fixed, name = grid.GetColumnIndex("Name"), umsatz = grid.GetColumnIndex("Umsatz");
                // The protected OnKeyDown is called by reflection, so a key press reaches a
                // control without needing focus.
                var key = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Each row's Name and Umsatz are joined into one string, such as "Nord150", so all
                // the data is compared at once.
                System.Func<object[]> values = () => Enumerable.Range(0, table.Count).Select(i => "" + table[table.Columns["Name"], i] + table[table.Columns["Umsatz"], i]).ToArray();

                // Neuer Datensatz, Neu typed, Escape, Escape: the row goes, and no step.
                int steps = doc.UndoManager.UndoContainers.Count;
                // The new row is appended after the two existing rows, at grid row first + 2.
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorAddNewItem"].PerformClick();
                Assert.True(flex.StartEditing(first + 2, name));
                flex.Editor.Text = "Neu";
                // The first Escape goes to the editor and the second to the grid, taking back the
                // typed text and then the new row.
                key.Invoke(flex.Editor, new object[] { new KeyEventArgs(Keys.Escape) });
                key.Invoke(flex, new object[] { new KeyEventArgs(Keys.Escape) });
                Assert.Equal(new object[] { "Nord150", "Sued80" }, values());
                // Cancelling the new row leaves the undo history unchanged.
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);

                // Nord's Umsatz 150 -> 151, Enter: one step, which Rückgängig takes back.
                Assert.True(flex.StartEditing(first, umsatz));
                flex.Editor.Text = "151";
                Assert.True(flex.FinishEditing());
                Assert.Equal(new object[] { "Nord151", "Sued80" }, values());
                // A committed cell edit adds exactly one undo step.
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                // Undoing that step brings back Nord's 150.
                doc.UndoManager.Undo();
                Assert.Equal(new object[] { "Nord150", "Sued80" }, values());
            }
            finally
            {
                // The document is closed and the temp file deleted even when an assertion fails.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.File.Delete(csv);
            }
        }
    }
}
