/*
 * Tests the map analyses a document builds from a table: line colouring, Datengebirge, symbol
 * analysis and Graphanalyse. Each is built the way its wizard builds it: an AnalyseFactory
 * creates, initializes and inserts the analysis from edit settings that either bind a table column
 * to the layer's keys or geocode rows by coordinates. Most tests then drive the property pages or
 * the map by hand. They find controls by walking the control tree, set settings-grid rows through
 * their formatted values, invoke protected mouse and key handlers through reflection, and answer
 * modal dialogs from a WinForms timer. Tests that depend on deferred UI work point the Deferrer's
 * private UI-thread id at the test thread and restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class LineAndSymbolAnalysisTests
    {
        /// <summary>
        /// Follows the line colouring all the way to pixels. The lines A, B and C carry the values
        /// 9, 55 and 100, one in each of three size classes, so the exported PNG must show their
        /// colours in strictly growing stroke widths.
        /// </summary>
        [Fact]
        public void LineColouringPaintsEachLineInTheColourAndWidthOfItsClass()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-line-colouring");
            // The test's thread plays the program's UI thread, on which the pages queue their deferred updates.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The old value is saved so that finally can put it back; otherwise later tests in the
            // same process would still see this thread as the UI thread.
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                // A map of three lines A/B/C (each with an upright piece in the middle third the demo version draws) and a table of values.
                Directory.CreateDirectory(folder);
                string json = Path.Combine(folder, "Linien.geojson");
                string feature = "{{\"type\":\"Feature\",\"properties\":{{\"KEY\":\"{0}\"}},\"geometry\":{{\"type\":\"LineString\",\"coordinates\":{1}}}}}";
                // Each line ends in a vertical piece from latitude 48.2 to 48.8, at longitude 9.2,
                // 9.5 or 9.8. Because these pieces are upright, the pixels of one colour in an
                // image row measure that line's stroke width.
                var lines = new[] { "[[8,47],[9.2,48.2],[9.2,48.8]]", "[[9.5,48.2],[9.5,48.8]]", "[[11,50],[9.8,48.8],[9.8,48.2]]" };
                // "ABC"[i] gives the char key A, B or C, which string.Format writes into the KEY
                // property.
                File.WriteAllText(json, "{\"type\":\"FeatureCollection\",\"features\":[" + string.Join(",", lines.Select((line, i) => string.Format(feature, "ABC"[i], line))) + "]}");
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory { ConnectionString = "Provider=GEOJSON;DSN=" + json, Document = doc }.CreateAndInsert(doc.ActivePage.MapContainer.Zeichenflaeche));
                // The line features form a border layer, not an area layer; Single asserts that
                // there is exactly one.
                var layer = doc.NodeManager.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalBorderLayer);
                string csv = Path.Combine(folder, "Strecken.csv");
                File.WriteAllText(csv, "Strecke;Umsatz\nA;9\nB;55\nC;100\n");
                // The invariant culture and type detection let "9", "55" and "100" be read as
                // numbers in the same way on every machine.
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Strecken" };
                table.AutoGenerateColumns();
                // Registers the table with the document, so the analysis and its pages can use it.
                DocumentHelper.CreateNewDataSource(doc, table);

                // Analysen > Linienfärbung: the wizard's data page, then created, initialized and inserted; the value column is taken on its classes pages.
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                // Binds rows to lines by matching the Strecke column against the lines' KEY
                // values.
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Strecke"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(EinfacheLinienfaerbung) };
                var analysis = (EinfacheLinienfaerbung)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                // Creates the analysis's property page controls. They must be handed back through
                // ReleasePropertyPages once the test is done with them.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                // The lambda is declared as null first so that it can call itself. It yields a
                // control followed by all of its descendants, depth first.
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Sets the value column on every classification page found, both the colour page
                // and the size page.
                foreach (var page in pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>())
                    page.DataColumnName = "Umsatz";
                // Runs now the updates the pages deferred to the UI thread, which is this thread
                // because of the override above.
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);

                // Three width classes, as the Größe page's Klassifiziert tab gives them: 0.1, 0.25 and 0.4 cm.
                var sizes = analysis.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Größe);
                // Removes the classes the page computed, so only the three classes below remain.
                sizes.Clear();
                // Set to double before the classes are added, to match their numeric bounds.
                sizes.DataType = typeof(double);
                for (int i = 0; i < 3; i++)
                    sizes.InsertKlasse(i, new BriveVik.Classify.Werteklasse(sizes) { von = new[] { 0.0, 50.0, 90.0 }[i], bis = new[] { 50.0, 90.0, 1000.0 }[i], Symbolsize = new[] { 0.1, 0.25, 0.4 }[i] });

                // The page exported as PNG: each line's upright piece in its colour class's colour, as wide as its size class.
                string png = Path.Combine(folder, "lines.png");
                doc.Export(png, doc.ActivePage.MapContainer.Zeichenflaeche, 800, 96);
                // The colour classes decide which colour each value's line is drawn in, and the
                // pixels are searched for that colour below.
                var colours = analysis.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // For each value, the pixels of its class colour are counted in every image
                    // row. Rows without any are dropped, and the most frequent count is taken as
                    // the width. For example, if 200 rows show 3 pixels and 30 rows show 5, the
                    // width is 3. If no row shows the colour, FirstOrDefault gives 0.
                    var widths = new[] { 9.0, 55.0, 100.0 }.Select(value =>
                    {
                        // Colours.Analyse picks the class for the value. Its brush is reduced to
                        // one representative colour and compared with the pixels as an exact ARGB
                        // int.
                        int colour = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(colours.Analyse(value).farbe).ToArgb();
                        // The width most rows show (the slanting pieces of A and C are wider across).
                        return Enumerable.Range(0, image.Height).Select(y => Enumerable.Range(0, image.Width).Count(x => image.GetPixel(x, y).ToArgb() == colour)).Where(n => n > 0).GroupBy(n => n).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
                    }).ToArray();
                    // Besides the order, this also rejects a width of 0, that is, a colour never
                    // found in the image.
                    Assert.True(widths[0] > 0 && widths[0] < widths[1] && widths[1] < widths[2]);
                }
            }
            finally
            {
                // Restored before the document closes, whether or not the assertions passed.
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Checks the Modus row on the Datengebirge's classes page: it is a drop-down of the three
        /// weighting modes, and a choice in it is written straight into the analysis.
        /// </summary>
        [Fact]
        public void DatengebirgesModusRowOffersTheThreeWeightingModesAsADropDownAndAChoiceSetsIt()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-datengebirge-modus");
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Datengebirge) };
                var analysis = (Datengebirge)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The classes page's row Modus (Berechnung): a drop-down of the three modes at the analysis's mode; the third chosen is its mode.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Walks each classification page's settings grid and takes the Panel that holds a
                // Label reading "Modus". Single asserts that there is exactly one such row.
                var row = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().SelectMany(p => all(p.GetSettingsGrid())).OfType<System.Windows.Forms.Panel>().Single(p => p.Controls.OfType<System.Windows.Forms.Label>().Any(l => l.Text == "Modus"));
                var combo = row.Controls.OfType<System.Windows.Forms.ComboBox>().Single();
                Assert.Equal(new[] { "Konstant", "Linear abnehmend", "Quadratisch abnehmend" }, combo.Items.Cast<object>().Select(o => o.ToString()));
                // Index 1, "Linear abnehmend", is the mode the freshly inserted analysis starts
                // with.
                Assert.Equal(1, combo.SelectedIndex);
                // No deferred actions run between this and the next assertion, so the choice
                // reaches WeightingMode directly from the combo's change.
                combo.SelectedIndex = 2;
                Assert.Equal(BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl.WeightingMode.WeightQuadraticDegressive, analysis.WeightingMode);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Checks two things on the symbol analysis's Größe page. With a value column it offers the
        /// kinds "Klassifiziert" and "Proportional". Without a column it switches to "Einheitlich",
        /// and every symbol then draws at the same positive width.
        /// </summary>
        [Fact]
        public void SymbolAnalysisSizePageOffersUniformAndProportionalSizesAndNoColumnGivesOneVisibleSize()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-symbol-sizes");
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Symbolanalyse) };
                var analysis = (Symbolanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The Größe page, as the Farbe page, has the kinds of classification: with a column proportional sizes, without one a uniform size.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(analysis, null, null).ToArray();
                System.Func<System.Windows.Forms.Control, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k)));
                // Of the classification pages, takes the one whose editor edits the size feature;
                // Single asserts there is exactly one.
                var page = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == BriveVik.Classify.EditedFeature.Size);
                page.DataColumnName = "Umsatz";
                // The settings grid is refreshed by deferred actions, so they must run before its
                // rows are read.
                BriveVik.Common.Deferrer.RunPendingActions();
                // The row is found by PropertyName; the same row object is read again after the
                // column is removed.
                var kind = page.GetSettingsGrid().GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>().Single(i => i.PropertyName == "Klassifizierung");
                Assert.Equal(new[] { "Klassifiziert", "Proportional" }, kind.GetStandardValues().Select(o => o.ToString()));

                // Spalte "(keine)": every area's symbol gets the one uniform size.
                page.DataColumnName = null;
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal("Einheitlich", kind.PropertyValue);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);
                // Draws each area's symbol at the origin with an identity matrix and keeps the
                // Width of the result. ObjectIndex maps an area key to the analysis's object
                // index.
                var widths = new[] { "A", "B", "C" }.Select(key => analysis.DrawObject(new BriveVik.Maps.Analysis.Layers.PointAnalysisPaintArgs(analysis.ObjectIndex(key), new BriveVik.Drawing.PointF(0, 0), BriveVik.Maps.Analysis.Layers.DrawObjectAspects.DrawObject, new BriveVik.Drawing.Drawing2D.Matrix())).Width).ToArray();
                Assert.True(widths[0] > 0);
                // All widths must equal the first one, which was already checked to be positive.
                Assert.All(widths, w => Assert.Equal(widths[0], w));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // A Symbole analysis (gebietsbezogen) on the squares A-C and their table, as its wizard inserts it, with its
        // property panel open in the shown main window.
        private static Symbolanalyse SymbolanalyseWithItsPanel(EMDocument doc, string folder, out System.Windows.Forms.Control view)
        {
            // Builds the symbol analysis in the wizard's order: table binding first, then Create,
            // InitializeAnalysis and Insert.
            var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
            var settings = new MapBasedAnalysisEditSettings { DataSource = table };
            settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
            var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Symbolanalyse) };
            var analysis = (Symbolanalyse)factory.Create();
            factory.InitializeAnalysis(analysis, settings);
            factory.Insert(analysis);
            // The main form is shown before the properties are edited, so the property panel is
            // created inside a visible window that the tests below click in.
            doc.Form.Show();
            DocumentHelper.DoEditPropertiesAsync(doc, analysis).AssertCompleted();
            // The panel is found among the document's local node items; Single asserts that there
            // is exactly one.
            view = doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Cast<System.Windows.Forms.Control>().Single();
            return analysis;
        }

        /// <summary>
        /// The static twin of the recursive lambdas above: a control, then all of its descendants,
        /// depth first. Being a method, it can also be passed as a method group, as in
        /// SelectMany(All).
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control c)
        {
            return new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(All));
        }

        /// <summary>
        /// Checks that the Symboltext tab's insert button writes a field for the chosen column and
        /// aggregate at the caret of the label text box.
        /// </summary>
        [Fact]
        public void TheSymboltextPagesEinfuegenInsertsTheNumberColumnWithSumme()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labelling-einfuegen-" + Guid.NewGuid().ToString("N"));
            try
            {
                SymbolanalyseWithItsPanel(doc, folder, out var view);
                var page = All(view).OfType<BriveVik.Maps.Analysis.PropertyPages.PageLabelling>().Single();
                var tabs = All(view).OfType<System.Windows.Forms.TabControl>().First();
                // Selects the Symboltext tab before its controls are used.
                tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == "Symboltext");
                // Finds one control by Name anywhere under the labelling page; Single throws if
                // there is none or more than one.
                System.Func<string, System.Windows.Forms.Control> named = name => All(page).Single(c => c.Name == name);

                // Spalte Umsatz: its Aggregat list offers Summe and Durchschnitt; with the cursor after "U ", Einfügen.
                var spalte = (System.Windows.Forms.ComboBox)named("cbSpalte");
                // Chooses the item by its displayed text. If "Umsatz" were missing, IndexOf would
                // give -1, which leaves the combo with no selection.
                spalte.SelectedIndex = spalte.Items.Cast<object>().Select(spalte.GetItemText).ToList().IndexOf("Umsatz");
                var aggregat = (System.Windows.Forms.ComboBox)named("cbAggregat");
                var modes = aggregat.Items.Cast<object>().Select(aggregat.GetItemText).ToList();
                Assert.Contains("Summe", modes);
                Assert.Contains("Durchschnitt", modes);
                var text = (System.Windows.Forms.TextBox)named("textBox1");
                text.Text = "U ";
                // Puts the caret after "U ", where the field is inserted.
                text.SelectionStart = 2;
                ((System.Windows.Forms.Button)named("button1")).PerformClick();
                // The aggregate list was not changed, so the inserted field carries Summe, written
                // as [column;aggregate].
                Assert.Equal("U [Umsatz;Summe]", text.Text);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Schrift on the Symboltext tab: the labelling style's rows as on a text layer's style page; a size set in Schriftart is
        // the labels' font size, one step Rückgängig takes back (the row read '' and set nothing).
        [Fact]
        public void TheSymboltextTabsSchriftartRowSetsTheLabelsFontSize()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labelling-font-" + Guid.NewGuid().ToString("N"));
            // The panel records its step with the deferred actions of the UI thread, this test's thread.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);
                var page = All(view).OfType<BriveVik.Maps.Analysis.PropertyPages.PageLabelling>().Single();
                var row = All(page).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Schriftart");
                // Kept so the Undo at the end can be checked against the size before the edit.
                float size = analysis.LabellingStyle.Font.Size;
                // Cleared so that the undo step count below covers only this edit.
                doc.UndoManager.Clear();
                // Replaces only the size's text in the row's formatted value by "16", keeping the
                // rest of the font description, and asserts that the row accepted it.
                Assert.True(row.SetFormattedValue(row.GetFormattedValue().Replace(size.ToString(), "16")));
                // The size is applied at once; only the recording of the undo step waits for the
                // deferred actions.
                Assert.Equal(16f, analysis.LabellingStyle.Font.Size);
                BriveVik.Common.Deferrer.RunPendingActions();
                // A second round runs actions that were queued while the first round ran, so the
                // step is recorded before it is counted.
                BriveVik.Common.Deferrer.RunPendingActions();
                // Exactly one step, which is what makes a single Undo enough to restore the size.
                Assert.Single(doc.UndoManager.UndoContainers);
                doc.UndoManager.Undo();
                Assert.Equal(size, analysis.LabellingStyle.Font.Size);
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Schriftart's "..." under Mono: the font dialog opens on the labels' size 20 and a size of 24 chosen in it is the
        // labels' size, in the font's own unit (it opened on 6 and OK kept 20).
        [Fact]
        public void TheSchriftartRowsFontDialogShowsTheSizeAndTakesTheChosenOne()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labelling-font-dialog-" + Guid.NewGuid().ToString("N"));
            // Written by the timer handler while the dialog is open and read after the button's
            // click returns.
            string shown = null;
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);
                var row = All(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Schriftart");
                // Sets the size to 20 through the row first, so the test can check which size the
                // dialog opens on.
                Assert.True(row.SetFormattedValue(row.GetFormattedValue().Replace(analysis.LabellingStyle.Font.Size.ToString(), "20")));
                // Choosing a size in the dialog must leave the font's unit as it is; this is what
                // the last assertion compares against.
                var unit = analysis.LabellingStyle.Font.Unit;
                var tabs = All(view).OfType<System.Windows.Forms.TabControl>().First();
                tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == "Symboltext");
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Takes the last modal, visible form; before the dialog appears this is
                        // null and the tick does nothing.
                        var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible);
                        // The dialog's size list is recognised as the ListBox that contains "24".
                        var sizes = dialog == null ? null : All(dialog).OfType<System.Windows.Forms.ListBox>().FirstOrDefault(l => l.Items.Contains("24"));
                        if (sizes == null)
                            return;
                        // Stopped before the dialog is touched, so no further tick acts on it
                        // while it closes.
                        timer.Stop();
                        // The text box aligned with the size list, at the same Left, shows the
                        // size the dialog opened with.
                        shown = All(dialog).OfType<System.Windows.Forms.TextBox>().Single(t => t.Left == sizes.Left).Text;
                        // Chooses 24 in the list; the dialog's AcceptButton then confirms it.
                        sizes.SelectedItem = "24";
                        ((System.Windows.Forms.Button)dialog.AcceptButton).PerformClick();
                    };
                    timer.Start();
                    // The panel row is found by its control type's name and its first label.
                    // Clicking its single button opens the modal dialog, and the click returns
                    // only after the timer has closed it.
                    All(view).Where(c => c.GetType().Name == "Row").Single(r => r.Controls.OfType<System.Windows.Forms.Label>().First().Text == "Schriftart")
                        .Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                }
                Assert.Equal("20", shown);
                Assert.Equal(24f, analysis.LabellingStyle.Font.Size);
                // Compares the unit saved before the dialog with the unit after it.
                Assert.Equal(unit, analysis.LabellingStyle.Font.Unit);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Linienbreite under Originalpositionsanzeige: its "..." drops the list of widths down (which themed itself through
        // uxtheme.dll, missing here, and threw), and the width picked in it is the arrows' width.
        [Fact]
        public void TheArrowsLinienbreiteIsPickedFromItsDropDownList()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-arrow-width-" + Guid.NewGuid().ToString("N"));
            // Set from the timer handler to the width chosen in the list.
            object picked = null;
            // Errors in a window's message handling reach Application.ThreadException, not the caller.
            var errors = new System.Collections.Generic.List<Exception>();
            System.Threading.ThreadExceptionEventHandler caught = (s, e) => errors.Add(e.Exception);
            // Subscribed before the panel is built and removed in finally, so errors from any step
            // of this test are collected.
            System.Windows.Forms.Application.ThreadException += caught;
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);
                var tabs = All(view).OfType<System.Windows.Forms.TabControl>().First();
                // Linienbreite under Originalpositionsanzeige sits on the Symbole tab.
                tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(t => t.Text == "Symbole");
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    timer.Tick += (s, e) =>
                    {
                        // Searches the controls of every open form for the drop-down's
                        // LineWidthList, because the list does not live in the panel.
                        var list = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(All).OfType<BriveVik.Common.Controls.TypeEditors.Controls.LineWidthList>().FirstOrDefault();
                        if (list == null)
                            return;
                        timer.Stop();
                        // Picks the last width in the list, then reads it back as the expected
                        // value.
                        list.SelectedIndex = list.Items.Count - 1;
                        picked = list.SelectedItem;
                    };
                    timer.Start();
                    var row = All(view).Where(c => c.GetType().Name == "Row").Single(r => r.Controls.OfType<System.Windows.Forms.Label>().First().Text == "Linienbreite");
                    // Clicking the row's single button drops the list down; the timer picks from
                    // it while the click runs.
                    row.Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                }
                // Checks first that no exception reached Application.ThreadException, then that a
                // width was picked and applied.
                Assert.Empty(errors);
                Assert.NotNull(picked);
                // The picked item is unboxed as a float and compared with the arrow style's Width.
                Assert.Equal((float)picked, ((BriveVik.Maps.Layout.Styles.BasicLinearStyle)analysis.StylePosArrows).Width);
            }
            finally
            {
                System.Windows.Forms.Application.ThreadException -= caught;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Linienbreite under Originalpositionsanzeige typed in: the row's converter reads the arrows' style (its unit) to
        // take "2" (it threw without it and the width stayed).
        [Fact]
        public void AWidthTypedIntoTheArrowsLinienbreiteRowIsTheArrowsWidth()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-arrow-width-typed-" + Guid.NewGuid().ToString("N"));
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);
                // "2" typed into the row's box and Enter, as a user types it.
                var row = All(view).Where(c => c.GetType().Name == "Row").Single(r => r.Controls.OfType<System.Windows.Forms.Label>().First().Text == "Linienbreite");
                var box = row.Controls.OfType<System.Windows.Forms.TextBox>().Single();
                box.Text = "2";
                // Control.OnKeyDown is protected, so Enter is delivered through reflection, which
                // commits the typed text as a real key press would.
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Enter) });
                Assert.Equal(2f, ((BriveVik.Maps.Layout.Styles.BasicLinearStyle)analysis.StylePosArrows).Width);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Schattenfarbe on the Symbole tab shows and takes colours as the other colour rows ("#…"), not "Color [A=128, …]".
        [Fact]
        public void TheSymboleTabsSchattenfarbeRowShowsAndTakesColoursAsHtml()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-shadow-colour-" + Guid.NewGuid().ToString("N"));
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);
                var row = All(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).Single(i => i.PropertyName == "Schattenfarbe");
                // The formatted value is the colour's "#" text, in the same form the other colour
                // rows show.
                Assert.Equal("#80808080", row.GetFormattedValue());
                // The six-digit form has no alpha part.
                Assert.True(row.SetFormattedValue("#FF0000"));
                // Color.Red is fully opaque, so this also checks that a colour given without alpha
                // is read as opaque.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), analysis.SymbolanalyseImplementation.ShadowColor.ToArgb());
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheSymboleTabsOriginalpositionsanzeigeRowsSetTheArrowStyleWhichTheSavedDocumentKeeps()
        {
            var doc = HierarchyTests.NewDocument();
            // Declared before the try so that finally can close the reopened document as well.
            EMDocument back = null;
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-originalposition-" + Guid.NewGuid().ToString("N"));
            try
            {
                var analysis = SymbolanalyseWithItsPanel(doc, folder, out var view);

                // Symbole: Linienfarbe Red under Originalpositionsanzeige; the arrows the symbol layer draws take it.
                var rows = All(view).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().SelectMany(g => g.GridItems.Cast<BriveVik.Common.Controls.PropertyEditors.SettingsGridItem>()).ToList();
                // The row takes a colour name as its formatted value.
                Assert.True(rows.Single(i => i.PropertyName == "Linienfarbe").SetFormattedValue("Red"));
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), analysis.StylePosArrows.Pen.Color.ToArgb());

                // Saved and opened again: the analysis keeps its arrows' style.
                string file = Path.Combine(folder, "Pfeile.empxs");
                doc.Filename = file;
                // Save(false) must succeed before the file can be opened again.
                Assert.True(doc.Save(false));
                var open = typeof(BriveVik.Easymap.App.EMApplication).GetMethod("CreateInNewForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // CreateInNewForm is not public and is called through reflection. It opens the
                // saved file as a second document, separate from the one still open.
                back = (EMDocument)open.Invoke(BriveVik.Easymap.App.EMApplication.Current, new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.Create("Pfeile", file), false), false, false });
                // The reopened document must hold exactly one Symbolanalyse, and its arrow pen
                // must still be red.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), back.AnalysisManager.Items.OfType<Symbolanalyse>().Single().StylePosArrows.Pen.Color.ToArgb());
            }
            finally
            {
                // Only set if reopening got that far; it is closed before the first document.
                if (back != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(back, false);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The symbols' layer as the held Markierungsebene, a right click on area B's symbol: its menu offers no Löschen, as
        // Bearbeiten > Löschen is greyed for it (it offered Löschen, and the deletion it ran recorded a step and deleted nothing).
        [Fact]
        public void ARightClickOnASymbolOffersNoLoeschenAndItsDeletionRecordsNoStep()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-symbol-delete-" + Guid.NewGuid().ToString("N"));
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                var factory = new AnalyseFactory(doc) { AnalysisType = typeof(Symbolanalyse) };
                var analysis = (Symbolanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                var map = doc.ActivePage.MapContainer;
                var symbols = (BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer)analysis.AnalyseLayer;
                // Locked as the selection target, the symbol layer is where clicks pick objects,
                // not the areas beneath the symbols.
                map.SelectionTarget = symbols;
                map.LockSelectionTarget = true;
                // Symbol B's bounds are used directly as mouse coordinates; the click goes to
                // their centre.
                var at = ((BriveVik.WindowlessComponents.WindowlessComponent)symbols.GetVChild("B")).RootLocation.Bounds;
                var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, (int)(at.X + at.Width / 2), (int)(at.Y + at.Height / 2), 0);
                foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(System.Windows.Forms.Control).GetMethod(on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(map, new object[] { click });
                // Finds the control UI that belongs to this map; it keeps track of the context
                // menu the click opened.
                var ui = doc.ControlUIManager.ControlUIs.Cast<object>().Single(u => u is BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI && ((BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI)u).Control == map);
                object lifetime = ui.GetType().GetField("_MapViewContextMenuLifetimeMgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
                // The last menu is held through a WeakReference, so TryGetTarget succeeding shows
                // that the menu is still alive.
                var last = (WeakReference<IDisposable>)lifetime.GetType().GetField("_LastCtxMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lifetime);
                Assert.True(last.TryGetTarget(out IDisposable shown));
                var menu = ((BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu)shown).ContextMenu;
                // Closed before the assertions, so it does not stay open after the test.
                menu.Close();
                var symbol = Assert.Single(map.SelectedObjects.Cast<BriveVik.Common.ComponentModel.ILTComponent>());
                // The right click also selected exactly one object: symbol B, identified by its
                // key.
                Assert.Equal("B", Assert.IsAssignableFrom<IVirtualChild>(symbol).Key);
                Assert.DoesNotContain(menu.Items.Cast<System.Windows.Forms.ToolStripItem>(), i => i.Text == "Löschen");

                // Deleting it anyway (as the menu did) records no step and leaves the document unchanged.
                doc.UndoManager.Clear();
                // Resets the undo history and the Modified flag, so the deletion below is measured
                // from a clean state.
                doc.Modified = false;
                DocumentHelper.DeleteComponents(doc, new[] { symbol });
                Assert.Empty(doc.UndoManager.UndoContainers);
                // Neither an undo step nor a change mark may result from the deletion.
                Assert.False(doc.Modified);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Graphanalyse (standortbezogen) of one slanting line, its layer as the held Markierungsebene: a click on the line
        // selects it, and a drag of 40 px moves nothing and records no step (it moved the selection frame and recorded
        // "Verschieben/Größenänderung bei Speiche (Datensatz 0)", the line staying).
        [Fact]
        public void AGraphanalysesLineSelectedOnTheMapIsNotDraggedAndRecordsNoStep()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-spoke-drag-" + Guid.NewGuid().ToString("N"));
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = Path.Combine(folder, "Beziehungen.csv");
                // One row: a line from (9.1, 48.2) to (9.9, 48.8), both ends inside square B,
                // rising to the right.
                File.WriteAllText(csv, "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;9.1;48.2;9.9;48.8;10\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                // A record-based analysis places its rows by geocoding on the given map, not by
                // matching a key column.
                var settings = new RecordBasedAnalysisEditSettings { DataSource = table, Map = layer.GeographicArea };
                settings.GeocoderSettings.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" }, table, layer.GeographicArea, null);
                // The second geocoder reads Lat2/Lon2 and gives each line its end point.
                settings.GeocoderSettings2.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat2", m_FieldLon = "Lon2" }, table, layer.GeographicArea, null);
                // Graphanalyse has several derivatives; the standortbezogen one draws lines
                // between geocoded points.
                var derivat = Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "standortbezogen");
                var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                var map = doc.ActivePage.MapContainer;
                var lines = (BriveVik.Maps.Analysis.Layers.GraphAnalysisLayer)analysis.AnalyseLayer;
                map.SelectionTarget = lines;
                map.LockSelectionTarget = true;
                // A point of the line a fifth of the way from its lower left end.
                var at = ((BriveVik.WindowlessComponents.WindowlessComponent)lines.GetVChild(0)).RootLocation.Bounds;
                // The line runs from the lower left to the upper right corner of its frame, so x
                // at a fifth of the width and y a fifth of the height up from the bottom lies on
                // the line.
                int x = (int)(at.X + at.Width / 5), y = (int)(at.Bottom - at.Height / 5);
                // Sends a left-button event to a protected handler at (x + dx, y), so a drag is a
                // series of calls with a growing dx.
                System.Action<string, int> mouse = (name, dx) => typeof(System.Windows.Forms.Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(map, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x + dx, y, 0) });
                mouse("OnMouseDown", 0);
                mouse("OnMouseUp", 0);
                // The click must select exactly one object, the line's VirtualSpoke.
                var spoke = Assert.IsAssignableFrom<BriveVik.Maps.Analysis.Layers.Elements.VirtualSpoke>(Assert.Single(map.SelectedObjects.Cast<object>()));
                // A pause after the click, as a user makes it: the map handles a single click once the double-click time is over.
                var pause = System.Diagnostics.Stopwatch.StartNew();
                // Pumps messages for the double-click time plus 200 ms, so the map has handled the
                // click as a single one before the drag starts.
                while (pause.ElapsedMilliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime + 200)
                    System.Windows.Forms.Application.DoEvents();

                // Where the line's selection frame lies from area B.
                System.Func<float> fromB = () => spoke.RootLocation.Bounds.X - ((BriveVik.WindowlessComponents.WindowlessComponent)layer.GetVChild("B")).RootLocation.Bounds.X;
                float before = fromB();
                doc.UndoManager.Clear();
                // Press, move 20 px and then 40 px to the right, and release at 40 px: a plain
                // drag.
                foreach (var (name, dx) in new[] { ("OnMouseDown", 0), ("OnMouseMove", 20), ("OnMouseMove", 40), ("OnMouseUp", 40) })
                    mouse(name, dx);
                Assert.Empty(doc.UndoManager.UndoContainers);
                // The frame may differ from before by no more than rounding to one decimal place.
                Assert.Equal(before, fromB(), 1);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Graphanalyse (standortbezogen) of one horizontal line, its layer as the held Markierungsebene: a click on the line
        // selects it (the line's frame has no height, and the click selected nothing).
        [Fact]
        public void AClickOnAHorizontalGraphanalyseLineSelectsIt()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-spoke-horizontal-" + Guid.NewGuid().ToString("N"));
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = Path.Combine(folder, "Beziehungen.csv");
                // Both ends are at latitude 48.5, so the line is horizontal and its frame has no
                // height.
                File.WriteAllText(csv, "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;9.1;48.5;9.9;48.5;10\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                var settings = new RecordBasedAnalysisEditSettings { DataSource = table, Map = layer.GeographicArea };
                settings.GeocoderSettings.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" }, table, layer.GeographicArea, null);
                settings.GeocoderSettings2.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat2", m_FieldLon = "Lon2" }, table, layer.GeographicArea, null);
                var derivat = Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "standortbezogen");
                var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                var map = doc.ActivePage.MapContainer;
                var lines = (BriveVik.Maps.Analysis.Layers.GraphAnalysisLayer)analysis.AnalyseLayer;
                map.SelectionTarget = lines;
                map.LockSelectionTarget = true;
                // The middle of the line.
                var at = ((BriveVik.WindowlessComponents.WindowlessComponent)lines.GetVChild(0)).RootLocation.Bounds;
                // The middle of the frame: x at half its width, y at its only row, rounded to
                // whole pixels.
                var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)(at.X + at.Width / 2), (int)Math.Round(at.Y), 0);
                foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(System.Windows.Forms.Control).GetMethod(on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(map, new object[] { click });
                // The one selected object must be the very line element the layer holds.
                Assert.Same(lines.GetVChild(0), Assert.Single(map.SelectedObjects.Cast<object>()));
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Graphanalyse (standortbezogen) of one horizontal line, its lines chosen within a polygon (as Markieren > Mit Polygon
        // does): a polygon over the drawn line's edge takes it, one three half widths beside it takes nothing (the line's
        // band was its width in map units, unscaled).
        [Fact]
        public void APolygonOverAGraphanalyseLinesEdgeTakesItAndOneBesideItDoesNot()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-spoke-polygon-" + Guid.NewGuid().ToString("N"));
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = Path.Combine(folder, "Beziehungen.csv");
                File.WriteAllText(csv, "Nr;Lon;Lat;Lon2;Lat2;Menge\n1;9.1;48.5;9.9;48.5;10\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                var settings = new RecordBasedAnalysisEditSettings { DataSource = table, Map = layer.GeographicArea };
                settings.GeocoderSettings.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" }, table, layer.GeographicArea, null);
                settings.GeocoderSettings2.AnalyseGeocoderDefinition = BriveVik.Easymap.App.Kopplung.KopplungHelper.FromGeocoder(new BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder { m_FieldLat = "Lat2", m_FieldLon = "Lon2" }, table, layer.GeographicArea, null);
                var derivat = Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "standortbezogen");
                var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = (BriveVik.Maps.Analysis.Recordbased.Graphanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                // The line's half width in the map's units, as it is drawn (its width in cm over the layer's cm per unit).
                var lines = (BriveVik.Maps.Analysis.Layers.GraphAnalysisLayer)analysis.AnalyseLayer;
                // Gets row 0's size value, from which the drawn width is computed.
                Assert.True(analysis.GetData(0, out _, out object size, out _));
                // The width is halved, turned from centimetres into map units through
                // MeasurementScale, and adjusted by the layer's signature scale, giving the band
                // on each side of the line's centre.
                float half = analysis.GraphanalyseImplementation.GetObjectWidth(size) / 2 / lines.MeasurementScale * BriveVik.WindowlessComponents.WindowlessComponentHelper.GetSignatureScaleAdaption(lines);
                Assert.True(analysis.GetLine(0, out var from, out var to));
                var start = from.ToPoint(lines.ProjectionSettings);
                // Both ends are projected with the layer's projection settings, into the same
                // units as the half width.
                var end = to.ToPoint(lines.ProjectionSettings);
                System.Func<float, BriveVik.Geometry.PolyPolygonF> beside = off => new BriveVik.Geometry.PolyPolygonF(
                    new BriveVik.Drawing.RectangleF((start.X + end.X) / 2 - half, start.Y + off * half, 2 * half, half / 4));
                // At selection accuracy, the polygon over the edge must catch exactly one child,
                // the line.
                Assert.Same(lines.GetVChild(0), Assert.Single(BriveVik.WindowlessComponents.WindowlessContainerExtensionMethods.GetChildsIn(lines, beside(0.5f), BriveVik.WindowlessComponents.HitTestAccuracy.Selection)));
                Assert.Empty(BriveVik.WindowlessComponents.WindowlessContainerExtensionMethods.GetChildsIn(lines, beside(3f), BriveVik.WindowlessComponents.HitTestAccuracy.Selection));
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Graphanalyse (gebietsbezogen) of one line from area A to area B, its layer as the held Markierungsebene: a click
        // on the line selects it (the line's key was looked up among the areas' keys, so no line element was made).
        [Fact]
        public void AClickOnAGebietsbezogenGraphanalyseLineSelectsIt()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-spoke-gebiete-" + Guid.NewGuid().ToString("N"));
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var _);
                string csv = Path.Combine(folder, "Beziehungen.csv");
                // One relation, from area A to area B.
                File.WriteAllText(csv, "Von;Nach;Menge\nA;B;10\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Beziehungen" };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                var settings = new MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Von"] };
                // The second binding places the line's other end, with keys read from the Nach
                // column.
                settings.AnalyseGeocoderDefinition2 = new MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Nach"] };
                var derivat = Analyseninformation.Default["Graphanalyse"].Derivate.Single(d => d.Dimension.Name == "gebietsbezogen");
                var factory = new AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                var analysis = (Graphanalyse)factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);

                var map = doc.ActivePage.MapContainer;
                var lines = (BriveVik.Maps.Analysis.Layers.GraphAnalysisLayer)analysis.AnalyseLayer;
                map.SelectionTarget = lines;
                map.LockSelectionTarget = true;
                // The middle of the line, where areas A and B meet.
                var a = ((BriveVik.WindowlessComponents.WindowlessComponent)layer.GetVChild("A")).RootLocation.Bounds;
                var b = ((BriveVik.WindowlessComponents.WindowlessComponent)layer.GetVChild("B")).RootLocation.Bounds;
                // The x halfway between A's left edge and B's right edge is where the two equally
                // wide, adjacent squares meet; y is the middle of A's height.
                var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)((a.X + b.Right) / 2), (int)(a.Y + a.Height / 2), 0);
                foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(System.Windows.Forms.Control).GetMethod(on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(map, new object[] { click });
                var spoke = Assert.IsAssignableFrom<IVirtualChild>(Assert.Single(map.SelectedObjects.Cast<object>()));
                // The selected element's key must be the analysis's object ID for row 0.
                Assert.Equal(analysis.ObjectID(0), spoke.Key);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Works on an analysis that belongs to no document: only the Changed event is watched.
        /// </summary>
        [Fact]
        public void ALineColouringCoupledAndUncoupledAgainStillRedrawsWhenItsColoursChange()
        {
            // Gestaltungsmerkmale koppeln, then uncoupled again; then a colour gradient red to blue on the Farbe page.
            var analysis = new EinfacheLinienfaerbung();
            // Reaches the univariate switch through the analysis's implementation.
            var univariat = (BriveVik.Maps.Analysis.Common.IUnivariatProperty)((BriveVik.Maps.Analysis.IKlassifizierteAnalyseImplementationProvider)analysis).AnalysisImplementation;
            univariat.Univariat = true;
            // Switching Univariat on and off again is the coupling followed by the uncoupling.
            univariat.Univariat = false;
            int changes = 0;
            analysis.Changed += (s, e) => changes++;
            // Applies a red-to-blue gradient to the colour classification, as the Farbe page does.
            analysis.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe).ApplyColors(BriveVik.Drawing.Color.Red, BriveVik.Drawing.Color.Blue);
            // Any Changed event is enough to show that the colour change still reaches the
            // analysis.
            Assert.True(changes > 0);
        }
    }
}
