/*
 * Checks the settings wizard, the property panel of a map's label layer, the main window's menus,
 * the add-in dialog and a few analysis texts through the running application's shared state. Every
 * test that needs a document makes one and closes it in a finally block, and every test that
 * writes files deletes its temporary folder there too. Three helpers are shared: Properties
 * flattens a property grid into its rows, LabelLayer inserts a one-square GeoJSON map, and
 * MenuItem reads a private menu field of the main window. The last test checks the sources
 * themselves, comparing each string.Format call on a resource text with that text's placeholders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap;
using BriveVik.Easymap.App.Dialogs.AppInfo;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class SettingsAndTextsTests
    {
        /// <summary>
        /// Walks the grid depth-first and yields only items of type Property; categories and other
        /// items are descended into but not yielded. A yielded property's own sub-rows are not
        /// visited, so expanded sub-properties never appear in the result.
        /// </summary>
        static IEnumerable<GridItem> Properties(GridItem item)
        {
            foreach (GridItem child in item.GridItems)
            {
                if (child.GridItemType == GridItemType.Property)
                    yield return child;
                else
                    foreach (GridItem p in Properties(child))
                        yield return p;
            }
        }

        [Fact]
        public void EachSettingsTabListsOnlyItsOwnSettingsUnderTheirNames()
        {
            // The wizard is bound to the process-wide GlobalSettings.Current, so its rows reflect
            // whatever earlier code has loaded; the using block disposes it even when an assertion
            // fails.
            using (var dialog = new AppSettingsWizard { GlobalSettings = GlobalSettings.Current })
            {
                // Showing the dialog and pumping messages once lets each page build its grid
                // before the grids are read.
                dialog.Show();
                Application.DoEvents();
                var shown = new List<string>();
                foreach (WizardPage page in dialog.Pages)
                {
                    // Each page must hold exactly one PropertyGrid, or Single throws. With no
                    // selected item the root stays null and the page adds no rows.
                    GridItem root = page.Controls.OfType<PropertyGrid>().Single().SelectedGridItem;
                    while (root?.Parent != null)
                        root = root.Parent;
                    // The page's index is cast to GlobalSettingsTabs, so the enum's values must
                    // follow the page order: the page at index 0 must belong to the tab whose
                    // value is 0.
                    int tab = dialog.Pages.IndexOf(page);
                    foreach (GridItem item in root == null ? Enumerable.Empty<GridItem>() : Properties(root))
                    {
                        // Each row's descriptor must carry exactly one GlobalSettingsTabAttribute,
                        // and its tab must be the one showing the row.
                        Assert.Equal((GlobalSettingsTabs)tab, item.PropertyDescriptor.Attributes.OfType<GlobalSettingsTabAttribute>().Single().Tab);
                        Assert.DoesNotContain("****", item.Label);
                        shown.Add(item.Label);
                    }
                }
                // Checked across all pages together, so the row may sit on any tab.
                Assert.Contains("Farbschema", shown);
                dialog.Close();
            }
        }

        [Fact]
        public void TheSettingsDialogKeepsItsTitleOnEveryTab()
        {
            using (var dialog = new AppSettingsWizard { GlobalSettings = GlobalSettings.Current })
            {
                dialog.Show();
                foreach (WizardPage page in dialog.Pages)
                {
                    // ActivePage is switched and messages are pumped for each page, so any title
                    // change made on a page switch has run before Text is read.
                    dialog.ActivePage = page;
                    Application.DoEvents();
                    Assert.Equal("Einstellungen", dialog.Text);
                }
                dialog.Close();
            }
        }

        [Fact]
        public void TheElementDefaultsShowAndEditAsPenAndBrushRows()
        {
            using (var dialog = new AppSettingsWizard { GlobalSettings = GlobalSettings.Current })
            {
                dialog.Show();
                Application.DoEvents();
                // The page is found by casting the enum value to an index, which relies on the
                // same page order. Unlike the loops elsewhere, root is not null-checked here, so
                // the grid must have a selected item.
                GridItem root = dialog.Pages[(int)GlobalSettingsTabs.TabKartenobjekte].Controls.OfType<PropertyGrid>().Single().SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                // Linie, Schatten, Pfeil and Füllung read as colours and take a typed one, as an element's Rand and Füllung do.
                var rows = Properties(root).Where(i => i.Parent.Label.Trim() == "Elementvorgaben" && (i.Value is BriveVik.Drawing.Pen || i.Value is BriveVik.Drawing.Brush)).ToList();
                // Four rows are expected, one each for the four kinds named in the comment above.
                Assert.Equal(4, rows.Count);
                foreach (GridItem row in rows)
                {
                    // The converter writes a colour text starting with "#", and it must also read
                    // one from a string, so a typed value can be set.
                    Assert.StartsWith("#", row.PropertyDescriptor.Converter.ConvertToString(row.Value));
                    Assert.True(row.PropertyDescriptor.Converter.CanConvertFrom(typeof(string)));
                }
                // Exactly one of the four rows holds a Brush, or Single throws, and that row must
                // supply a UITypeEditor.
                Assert.NotNull(rows.Single(r => r.Value is BriveVik.Drawing.Brush).PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
                dialog.Close();
            }
        }

        // Schriftart (Elementvorgaben), the legend fonts and Analysen > Beschriftung's font: each row opens the program's font dialog.
        [Fact]
        public void TheDefaultFontRowsOpenTheFontDialog()
        {
            using (var dialog = new AppSettingsWizard { GlobalSettings = GlobalSettings.Current })
            {
                dialog.Show();
                Application.DoEvents();
                var rows = new List<GridItem>();
                foreach (WizardPage page in dialog.Pages)
                {
                    GridItem root = page.Controls.OfType<PropertyGrid>().Single().SelectedGridItem;
                    while (root?.Parent != null)
                        root = root.Parent;
                    // Font rows from every page are gathered, except the one named TableFont.
                    rows.AddRange(root == null ? Enumerable.Empty<GridItem>() : Properties(root).Where(i => i.Value is BriveVik.Drawing.Font && i.PropertyDescriptor.Name != "TableFont"));
                }
                // A territory add-in loaded before adds its own font rows, which have the editor from the first.
                Assert.Superset(new HashSet<string> { "DefaultAnalysisLabellingFont", "DefaultFont", "DefaultLegendFont", "DefaultLegendHeaderFont" }, new HashSet<string>(rows.Select(r => r.PropertyDescriptor.Name)));
                foreach (GridItem row in rows)
                {
                    var editor = (System.Drawing.Design.UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                    // editor?.GetEditStyle() gives null when no editor is registered, and null
                    // fails the comparison with Modal.
                    Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor?.GetEditStyle());
                }
                dialog.Close();
            }
        }

        // The label layer of a map of one square (KEY A) from a GeoJSON file in folder, as Einfügen > Karte inserts it.
        static BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer LabelLayer(BriveVik.Easymap.App.Doc.EMDocument doc, string folder)
        {
            // The folder is created here, so the caller only has to delete it afterwards.
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "square.geojson");
            // One feature with KEY "A", a closed five-point ring from (8,48) to (9,49), so the map
            // has exactly one area to label.
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
            // The map is inserted on the drawing sheet of the document's active page.
            var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            // The factory opens the file through a connection string of the form
            // "Provider=GEOJSON;DSN=" plus the file path, and CreateAndInsert must report success.
            Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(sheet));
            // FindByType with false, then Single: the inserted map must have produced exactly one
            // area-text layer on the sheet.
            return sheet.FindByType<BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer>(false).Single();
        }

        // A map's label layer, Beschriftung tab: the labelling rows (Schrift, Ausrichtung, Vorgaben der Ebene) are hidden, as the
        // layer draws its labels with its Textdarstellung style and the label analysis gives only their text.
        [Fact]
        public void TheLabelLayersBeschriftungTabShowsNoLabellingRows()
        {
            // The GUID in "N" format (32 hex digits, no dashes) gives each run its own folder, so
            // parallel or leftover runs do not collide.
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labelrows-" + Guid.NewGuid().ToString("N"));
            try
            {
                var labels = LabelLayer(doc, folder);
                // A shown 400 by 700 form hosts the panel, because Visible reports true only for
                // controls whose form is on screen.
                using (var form = new Form { Width = 400, Height = 700 })
                using (var view = new BriveVik.Easymap.Controls.PropertyView.PropertyView { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(view);
                    form.Show();
                    view.SelectectedObjects = new object[] { labels };
                    var tabs = view.Controls.OfType<TabControl>().Single();
                    // The tab chosen is the one containing a control named pageLabelling at any
                    // depth.
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Controls.Find("pageLabelling", true).Any());
                    Application.DoEvents();
                    // The text box for the label text stays visible while the property grid with
                    // the labelling rows is hidden.
                    Assert.True(tabs.SelectedTab.Controls.Find("textBox1", true).Single().Visible);
                    Assert.False(tabs.SelectedTab.Controls.Find("propertyGrid1", true).Single().Visible);
                    // Tabelle, Spalte and Aggregat act on nothing, as the label analysis has no table.
                    Assert.DoesNotContain(new[] { "textBoxTabelle", "cbSpalte", "cbAggregat", "button1" }, n => tabs.SelectedTab.Controls.Find(n, true).Single().Visible);
                }
            }
            finally
            {
                // The finally block closes the document through the application and deletes the
                // folder with its GeoJSON file, whether or not the asserts passed.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The label layer's Beschriftung tab in the main window's Eigenschaften: "Nr " typed before the text is one step named as the
        // layer's other changes, and Rückgängig takes the labels back (before, no step was recorded, and Rückgängig took back the map).
        [Fact]
        public void TextTypedOnTheLabelLayersBeschriftungTabIsOneUndoStep()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labeltext-" + Guid.NewGuid().ToString("N"));
            // The Deferrer's private static nThreadID is set to the test thread's managed id for
            // the length of the test. The former value is restored in finally, so later tests see
            // it unchanged.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((Form)doc.Form).Show();
                var labels = LabelLayer(doc, folder);
                // Wait blocks until the properties are open, after which the document holds
                // exactly one PropertyView.
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, labels).Wait();
                var view = (Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                Application.DoEvents();
                // Two passes of the pending actions, so work a first pass leaves behind has also
                // run before the history is cleared.
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                // The history is cleared so only the steps made by the typing are counted.
                doc.UndoManager.Clear();
                string before = labels.AreatextAnalysis.TextFormat;
                var text = (TextBox)view.Controls.Find("textBox1", true).Single();
                text.SelectionStart = 0;
                // Setting SelectedText with the caret at 0 inserts "Nr " at the start, as typing
                // would.
                text.SelectedText = "Nr ";
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                // Object 0 is the only feature, the square with KEY "A".
                Assert.StartsWith("Nr ", labels.AreatextAnalysis.GetObjectLabel(0));
                // Exactly one undo step, named after the layer's caption plus " bearbeiten".
                Assert.Equal(new[] { labels.Caption + " bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                // After Undo and one pass, the text format is the one saved before typing, and the
                // label no longer holds the inserted text.
                Assert.Equal(before, labels.AreatextAnalysis.TextFormat);
                Assert.DoesNotContain("Nr ", labels.AreatextAnalysis.GetObjectLabel(0));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The label layer's Schriftfarbe changed on its style tab, then "Nr " typed on its Beschriftung tab: a step each, and Rückgängig
        // takes the text back (before, the text recorded nothing after the style's step, and Rückgängig took back the Schriftfarbe).
        [Fact]
        public void TextTypedOnTheBeschriftungTabAfterAStyleChangeIsAStepOfItsOwn()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-labelstyle-" + Guid.NewGuid().ToString("N"));
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                ((Form)doc.Form).Show();
                // The panel's steps are idle actions, which a pass of the deferred actions longer than 200 ms leaves to the next.
                Action settle = () => { for (int i = 0; i < 10; i++) { Application.DoEvents(); BriveVik.Common.Deferrer.RunPendingActions(); } };
                var labels = LabelLayer(doc, folder);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, labels).Wait();
                var view = (Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                settle();
                doc.UndoManager.Clear();
                Func<Control, IEnumerable<Control>> all = null;
                // all is declared as null first so the lambda can call itself; it yields the
                // control and then all its descendants, depth-first.
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // The single StylesEditor anywhere in the panel, and the single SettingsGrid
                // inside it.
                var grid = all(all(view).OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>().Single()).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().Single();
                // Sets the row shown as Schriftfarbe from a colour text, as if it had been typed
                // into the grid.
                grid.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.DisplayName == "Schriftfarbe").SetFormattedValue("#FF0000");
                settle();
                var text = (TextBox)view.Controls.Find("textBox1", true).Single();
                text.SelectionStart = 0;
                text.SelectedText = "Nr ";
                settle();
                // Two steps: one for the style change and one for the text.
                Assert.Equal(2, doc.UndoManager.UndoContainers.Count());
                // Undo takes back only the latest step, so the text goes while the colour change
                // stays recorded.
                doc.UndoManager.Undo();
                settle();
                Assert.DoesNotContain("Nr ", labels.AreatextAnalysis.GetObjectLabel(0));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // A menu item of a new document's main window (the program's window after its licence check), its menu opened and closed.
        static ToolStripItem MenuItem(BriveVik.Easymap.App.Doc.EMDocument doc, string name)
        {
            // The field is read by name from the main form's runtime type; its owner item must be
            // a ToolStripMenuItem. Its menu is opened and closed before the item is returned, so
            // Enabled is read afterwards.
            var item = (ToolStripItem)doc.MainForm.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doc.MainForm);
            ((ToolStripMenuItem)item.OwnerItem).ShowDropDown();
            ((ToolStripMenuItem)item.OwnerItem).HideDropDown();
            return item;
        }

        // Hilfe > Schulungen and easymap im Internet, Extras > easymap Versionen...: each link is enabled and its click hands an
        // address on to be opened (Mono here opens none and traces why; an empty address was traced as no file name given).
        [Fact]
        public void TheWebLinksOfTheMenusAreEnabledAndHandTheirAddressesOn()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            var errors = new List<string>();
            // The trace event's sender is taken as the message string. The handler is removed in
            // finally so later tests do not add to this list.
            EventHandler traced = (s, e) => errors.Add((string)s);
            BriveVik.Common.Logging.TraceHelper.TracingError += traced;
            try
            {
                // The names are private fields of the main form, looked up through MenuItem.
                foreach (string name in new[] { "mnuHelpSchulungen", "mnuHelpLink2", "mnuProProductInfo" })
                {
                    ToolStripItem item = MenuItem(doc, name);
                    // The name is passed as the message, so a failure shows which link was
                    // disabled.
                    Assert.True(item.Enabled, name);
                    item.PerformClick();
                }
                // Only the empty-address trace fails the test; other traced errors are allowed.
                Assert.DoesNotContain(errors, e => e.Contains("file name has not been provided"));
            }
            finally
            {
                BriveVik.Common.Logging.TraceHelper.TracingError -= traced;
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // Extras > Einstellungen der AddIn-Dialoge löschen: the dialog shows its caption, its tab's text and its list's column header.
        [Fact]
        public void TheAddInDialogShowsItsCaptionTabAndColumnHeader()
        {
            // The add-ins loaded as the program's start loads them.
            typeof(Easymap.AppLoader.AppLoader).GetMethod("InitializeAddIns", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Easymap.AppLoader.AppLoader.Current, null);
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            var texts = new List<string>();
            // A WinForms timer ticks on the UI thread's message loop, so it keeps ticking while
            // the modal dialog opened by the click below runs its own loop.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Each tick looks for the last open modal form whose type is named AddInDialog;
                // until one exists it simply returns.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.GetType().Name == "AddInDialog");
                if (dialog == null)
                    return;
                // Stopping at once means the texts are read only once.
                timer.Stop();
                Func<Control, IEnumerable<Control>> all = null;
                // Unlike the helper in the other tests, this one yields the descendants without
                // the dialog itself.
                all = c => c.Controls.Cast<Control>().SelectMany(ch => new[] { ch }.Concat(all(ch)));
                texts.Add(dialog.Text);
                // Only visible labels with text are read.
                texts.AddRange(all(dialog).OfType<Label>().Where(l => l.Visible && l.Text != "").Select(l => l.Text));
                texts.AddRange(all(dialog).OfType<TabControl>().SelectMany(t => t.TabPages.Cast<TabPage>()).Select(t => t.Text));
                texts.Add(all(dialog).OfType<ListView>().Single().Columns[0].Text);
                // Closing the dialog ends its modal loop, so PerformClick below returns and the
                // assert runs.
                dialog.Close();
            };
            try
            {
                timer.Start();
                MenuItem(doc, "mnuExtrasAddIns").PerformClick();
                // The order is caption, the visible label, the tab's text and the column header,
                // so the dialog must show exactly one such label and one tab.
                Assert.Equal(new[] { "AddIns verwalten", "AddIns verwalten", "AddIns", "AddIn" }, texts);
            }
            finally
            {
                // The timer is disposed even if the dialog never appeared.
                timer.Dispose();
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // The Isolinien analysis's Reichweite tab: its class list's column Von reads "Von" (it read "ColumnVon"); a Mehrfache
        // Flächenfärbung inserted: its layer and its step read the kind's name (they read "[UseResourcesKey=…]").
        [Fact]
        public void TheIsolinesClassListAndAMehrfacheFlaechenfaerbungReadTheirTexts()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-texts-" + Guid.NewGuid().ToString("N"));
            try
            {
                var isolines = Easymap.Tests.Maps.LocationAnalysisTests.Insert(doc, folder, "Isolinienanalyse", null, "Umsatz");
                // The property pages are built for the single analysis layer and, once read,
                // handed back through ReleasePropertyPages.
                var pages = BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.GetPropertyPagesForSingle(isolines, null, null).ToArray();
                Func<Control, IEnumerable<Control>> all = null;
                all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                // Of all the classification pages, exactly one may edit the Reichweite feature.
                var range = pages.SelectMany(all).OfType<BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung>().Single(p => p.EditCtrl.EditedFeature == BriveVik.Classify.EditedFeature.Reichweite);
                // The column is found by its Name, "ColumnVon", and its header text must read
                // "Von".
                Assert.Equal("Von", all(range).OfType<DataGridView>().Single().Columns["ColumnVon"].HeaderText);
                BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog.PropertyDialog.ReleasePropertyPages(pages);

                // The Gebiete table is joined to the first map layer whose logical layer holds
                // areas, through its Gebiet column.
                var table = doc.DataManager.DataSources.Cast<BriveVik.Easymap.App.DataManager.EMDataSource>().Single(t => t.Caption == "Gebiete");
                var layer = doc.NodeManager.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false).First(l => l.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer);
                var settings = new BriveVik.Easymap.App.Analysen.MapBasedAnalysisEditSettings { DataSource = table };
                settings.AnalyseGeocoderDefinition = new BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition { DataSource = table, Layer = layer, BoundColumn = table.Columns["Gebiet"] };
                // The MultiFlaechenfaerbung entry must have exactly one derivative, which gives
                // both the type to build and its init flag.
                var derivat = BriveVik.Easymap.App.Analysen.Analyseninformation.Default["MultiFlaechenfaerbung"].Derivate.Single();
                var factory = new BriveVik.Easymap.App.Analysen.Factory.AnalyseFactory(doc) { AnalysisType = derivat.ImplementingType, ImmediateAnalysisInitialize = derivat.InitAnalysis };
                doc.UndoManager.Clear();
                // The factory creates the analysis, applies the edit settings to it, then inserts
                // it into the document.
                var analysis = factory.Create();
                factory.InitializeAnalysis(analysis, settings);
                factory.Insert(analysis);
                Assert.Equal("Mehrfache Flächenfärbung", analysis.AnalyseLayer.Caption);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// string.Format(Class.Key, arguments) in the program's sources, one call per line: the text of
        /// Key in the .resx the build embeds for Class (Resources.props) names each argument once.
        /// </summary>
        [Fact]
        public void ResourceTextsGivenToStringFormatHaveAPlaceholderPerArgument()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test's base directory until a folder holding
            // 037_Easymap/Resources.props is found.
            while (!File.Exists(Path.Combine(root, "037_Easymap", "Resources.props")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            // Maps a class name to each resx declared for it: the three-character prefix of its
            // part folder and its key-to-text table.
            var texts = new Dictionary<string, List<(string Part, Dictionary<string, string> Texts)>>();
            foreach (XElement e in XDocument.Load(Path.Combine(root, "037_Easymap", "Resources.props")).Descendants("EmbeddedResource"))
            {
                // The Include path, with its first three characters dropped, is read relative to
                // root, and its first three characters then name the part.
                string file = e.Attribute("Include").Value.Substring(3);
                // Only plain string entries are kept, those with neither type nor mimetype; a
                // missing value becomes "", and a duplicate name makes ToDictionary throw.
                var resx = XDocument.Load(Path.Combine(root, file)).Root.Elements("data")
                    .Where(d => d.Attribute("type") == null && d.Attribute("mimetype") == null)
                    .ToDictionary(d => d.Attribute("name").Value, d => (string)d.Element("value") ?? "");
                // The class is the last dot-separated segment of the manifest name, so
                // "A.B.Strings" gives "Strings".
                string cls = e.Attribute("ManifestResourceName").Value.Split('.').Last();
                if (!texts.ContainsKey(cls))
                    texts[cls] = new List<(string, Dictionary<string, string>)>();
                texts[cls].Add((file.Substring(0, 3), resx));
            }
            // Matches string.Format or String.Format with Class.Key first and ");" after the
            // arguments; group 3 holds every argument with its leading comma. Inner calls are
            // allowed one level deep, so "string.Format(R.Msg, n, F(x));" gives R, Msg and ", n,
            // F(x)".
            var call = new Regex(@"[Ss]tring\.Format\(\s*(?:[\w.]+\.)?(\w+)\.(\w+)\s*((?:,(?:[^,()]|\([^()]*\))*)*)\);");
            var wrong = new List<string>();
            // Scans every .cs file under each part folder named like "012_X", skipping anything
            // under an obj folder.
            foreach (string part in Directory.GetDirectories(root, "0??_*"))
                foreach (string source in Directory.GetFiles(part, "*.cs", SearchOption.AllDirectories).Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)))
                    foreach (Match m in call.Matches(File.ReadAllText(source)))
                    {
                        if (!texts.TryGetValue(m.Groups[1].Value, out var candidates))
                            continue;
                        // A resx from the source file's own part comes first, else any part that
                        // has the key. With no candidate, FirstOrDefault returns a default tuple
                        // whose Texts is null, and the call is skipped.
                        var hit = candidates.Where(c => c.Texts.ContainsKey(m.Groups[2].Value)).OrderBy(c => c.Part == Path.GetFileName(part).Substring(0, 3) ? 0 : 1).FirstOrDefault();
                        if (hit.Texts == null)
                            continue;
                        string text = hit.Texts[m.Groups[2].Value];
                        // Parenthesised groups are removed before commas are counted: ", n, F(a,
                        // b)" becomes ", n, F", which gives 2 arguments.
                        int arguments = Regex.Replace(m.Groups[3].Value, @"\([^()]*\)", "").Count(c => c == ',');
                        // Escaped braces are removed first, then the distinct indices in {n},
                        // {n,...} and {n:...} are collected; "{0} von {1:N0}, {0}" gives 0 and 1.
                        var used = Regex.Matches(text.Replace("{{", "").Replace("}}", ""), @"\{(\d+)[,:}]").Cast<Match>().Select(p => int.Parse(p.Groups[1].Value)).Distinct().ToList();
                        // A text fails when its distinct index count differs from the argument
                        // count or an index is out of range; with 2 arguments, "{0} {2}" has two
                        // indices but 2 is not below 2.
                        if (used.Count != arguments || used.Any(i => i >= arguments))
                            wrong.Add(m.Groups[1].Value + "." + m.Groups[2].Value + " (" + arguments + "): " + text);
                    }
            // Each entry names Class.Key, the argument count and the text, so a failure lists
            // every mismatch at once.
            Assert.Empty(wrong);
        }
    }
}
