/*
 * These tests drive the application's exports end to end. Each one builds a document through the
 * main window's own creation step and adds a table or a map layer to it. It then starts an export
 * in one of three ways: a registered command-line handler, a wizard clicked through by a timer, or
 * a method reached by reflection. Finally it reads the written files back. Each test works in its
 * own uniquely named temporary folder, and in a finally block it uninitializes any plugin it
 * started, closes its document and deletes that folder. NewDocument runs before anything touches
 * EMApplication.Current, because it is the step that calls EMApplication.Create.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.HTMLExport;
using BriveVik.Easymap.HTMLExport.Designs.ClickMap;
using BriveVik.Easymap.MSOfficeInterop;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Programs
{
    /// <summary>
    /// The tests share the application reached through EMApplication.Current and a static template
    /// path. Each test therefore puts back what it changed before it ends.
    /// </summary>
    public class AddInExportTests
    {
        /// <summary>
        /// The licence check stays in force (EMApplication.CreateDoc throws without a licence under the
        /// test host); the document is made by the step the application runs once the check has
        /// passed: a new main window with a new document (EMApplication.CreateInNewForm).
        /// </summary>
        private static EMDocument NewDocument()
        {
            // The lookup covers non-public instance members only. If the method cannot be found,
            // create is null and the Invoke below throws a NullReferenceException.
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                // The invoked method must take exactly these three arguments, in this order: the
                // creation args and two booleans. Otherwise Invoke throws before any document
                // exists. The result is cast straight to EMDocument.
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                // Unwrapping hands the test the exception raised inside CreateInNewForm, not the
                // reflection wrapper around it.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Closes the document and its window, and lets the finalizers of what they held run now:
        /// left to the finalizer thread, they crash the test host (SIGSEGV in native code) while the
        /// next test builds its document.
        /// </summary>
        private static void Close(EMDocument doc)
        {
            EMApplication.Current.CloseDocument(doc, false);
            // WaitForPendingFinalizers only waits for objects that are already queued for
            // finalization. Collect must come first so that the document's discarded objects are
            // in that queue.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// The handler must already be registered under this name. That is why the tests initialize
        /// their export plugin before calling Run.
        /// </summary>
        private static void Run(string command, params string[] commandParams)
        {
            // The handler gets a null sender and args that repeat the command name. For example,
            // Run("exportdata", csv, "Filialen", doc.Title) passes three parameters: the file, the
            // table caption and the document title.
            EMApplication.Current.CommandLineHandlers[command].Invoke(null, new EMCommandLineHandlerArgs(command, commandParams));
        }

        [Fact]
        public void ExportDataWritesCsvAndXlsxOfADocumentTable()
        {
            // The "N" format gives the GUID's 32 hex digits without hyphens, so repeated or
            // parallel runs never share a folder.
            string folder = Path.Combine(Path.GetTempPath(), "exportdata" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "Filialen.csv");
            // The source uses ';' between fields and '.' for decimals. With the invariant culture
            // set below, it reads as a header line plus three rows: 1.5, 20.25 and 7.
            File.WriteAllText(source, "Name;Umsatz\nNord;1.5\nSued;20.25\nWest;7\n");
            EMDocument doc = NewDocument();
            var plugin = new DataExportPlugin();
            // Initializing the plugin registers its "exportdata" handler for Run. The finally
            // block undoes this.
            plugin.Initialize(EMApplication.Current.Plugins);
            try
            {
                // AutoDetectColumnHeaders takes the first line as column names, giving Name and
                // Umsatz. AutoDetectDataTypes lets Umsatz come back as numbers.
                var provider = new TextDataProvider
                {
                    SeperatorChar = ';',
                    CultureInfo = CultureInfo.InvariantCulture,
                    AutoDetectColumnHeaders = true,
                    AutoDetectDataTypes = true
                };
                provider.Filename = source;
                // The caption "Filialen" is how the export command picks this table; the Run calls
                // below pass the same string.
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Filialen" };
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                string csv = Path.Combine(folder, "out.csv");
                string xlsx = Path.Combine(folder, "out.xlsx");
                // The first call also passes the document title and the second leaves it out, so
                // both forms are exercised. Only the file extension tells the two targets apart.
                Run("exportdata", csv, "Filialen", doc.Title);
                Run("exportdata", xlsx, "Filialen");

                // A text export writes one file per table, named "<file> - <table>".
                var csvBack = new TextDataProvider { SeperatorChar = ',', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                // The file is read back with ',' even though the source used ';'. This checks that
                // the text export writes commas whatever delimiter the table was loaded with.
                csvBack.Filename = Path.Combine(folder, "out - Filialen.csv");
                DataTable csvTable = csvBack.Table;
                Assert.Equal(3, csvTable.Rows.Count);
                Assert.Equal("Sued", csvTable.Rows[1]["Name"]);
                // Row 1 is "Sued", the second data row. The value is compared to six decimal
                // places so that floating-point noise from the parse does not fail the test.
                Assert.Equal(20.25, Convert.ToDouble(csvTable.Rows[1]["Umsatz"], CultureInfo.InvariantCulture), 6);

                var xlsxBack = new ExcelDataProvider { UseHeaders = true };
                xlsxBack.Filename = xlsx;
                // TableNames[0] picks the workbook's first sheet. The table must be set before
                // Preview is read.
                xlsxBack.TableName = xlsxBack.TableNames[0];
                DataTable xlsxTable = xlsxBack.Preview;
                Assert.Equal(3, xlsxTable.Rows.Count);
                // Row 2 is "West", which checks that the xlsx keeps the source's row order.
                Assert.Equal("West", xlsxTable.Rows[2]["Name"]);
                Assert.Equal(20.25, Convert.ToDouble(xlsxTable.Rows[1]["Umsatz"], CultureInfo.InvariantCulture), 6);
            }
            finally
            {
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
                // The recursive delete also removes the exported files and the source CSV.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExportDataQuotesATextWithALoneCarriageReturn()
        {
            string folder = Path.Combine(Path.GetTempPath(), "exportdata" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The table is built in memory, so its string keeps the bare '\r' exactly as written,
            // with no file reader in between.
            var data = new DataTable("Filialen");
            data.Columns.Add("Name", typeof(string));
            data.Columns.Add("Ort", typeof(string));
            // "Nord\rHafen" holds a carriage return with no line feed after it. This is the case
            // under test.
            data.Rows.Add("Nord\rHafen", "Kiel");
            EMDocument doc = NewDocument();
            var plugin = new DataExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            try
            {
                var table = new EMDataSource(doc.DataManager) { Caption = "Filialen" };
                table.SetInnerDataSource((object)data);
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                Run("exportdata", Path.Combine(folder, "out.csv"), "Filialen");

                // The line break of the name stays inside its quotes, so the record keeps its two columns.
                string written = File.ReadAllText(Path.Combine(folder, "out - Filialen.csv"));
                // The raw '\r' must appear inside double quotes in the written text. A reader then
                // treats it as part of the field instead of as the end of the record.
                Assert.Contains("\"Nord\rHafen\"", written);
            }
            finally
            {
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheTextExportKeepsItsDelimiterWhenItsSettingsAreShownAgain()
        {
            // The text format's settings as the export wizard shows them, once the tab has been chosen.
            var export = new BriveVik.Easymap.MSOfficeInterop.DataExport.TextDataExport { Delimiter = '\t' };
            using (var form = new System.Windows.Forms.Form())
            {
                // Adding the control to a form and showing it creates its window handle and raises
                // its load handling.
                form.Controls.Add(export.SettingsControl);
                form.Show();
                // DoEvents processes the messages queued by Show, so the control's load code has
                // run before the form is disposed.
                System.Windows.Forms.Application.DoEvents();
            }
            Assert.Equal('\t', export.Delimiter);
        }

        [Fact]
        public void DataExportWizardStepsFromItsTablesToItsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "exportwizard" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var data = new DataTable("Filialen");
            data.Columns.Add("Name", typeof(string));
            data.Rows.Add("Nord");
            data.Rows.Add("Sued");
            EMDocument doc = NewDocument();
            try
            {
                var table = new EMDataSource(doc.DataManager) { Caption = "Filialen" };
                table.SetInnerDataSource((object)data);
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                // Datei > Exportieren > Daten: the first page (text format, the table ticked), "Weiter", the file page,
                // "Fertig stellen".
                string target = Path.Combine(folder, "Export.csv");
                // This stays false if the timer never finds the wizard. The assertion below then
                // fails instead of passing by default.
                bool pageByPage = false;
                // ExecuteAsync shows the wizard modally and blocks this thread. A Windows Forms
                // timer still ticks inside the modal message loop, so it can drive the dialog from
                // there every 500 ms.
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    // LastOrDefault picks the most recently opened modal form. The cast leaves
                    // dialog null if that form is not a WizardDialog.
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    var tree = dialog?.Controls.Find("tree", true).OfType<Crownwood.DotNetMagic.Controls.TreeControl>().FirstOrDefault();
                    // The tree may not exist yet on an early tick. Returning here lets a later
                    // tick try again.
                    if (tree == null)
                        return;
                    // The timer stops before any click, so a tick during the clicks below cannot
                    // drive the wizard a second time.
                    timer.Stop();
                    ((System.Windows.Forms.ComboBox)dialog.Controls.Find("cmbFormat", true)[0]).SelectedIndex = 1;
                    // Tables sit one level below the root nodes, and the node whose Tag is this
                    // exact EMDataSource is ticked. Single throws if there is no such node or more
                    // than one.
                    tree.Nodes.Cast<Crownwood.DotNetMagic.Controls.Node>().SelectMany(n => n.Nodes.Cast<Crownwood.DotNetMagic.Controls.Node>()).Single(n => n.Tag == table).Checked = true;
                    var file = dialog.Controls.Find("filecomboBox", true)[0];
                    // The flag is captured before Next is pressed. It records that the first page
                    // showed Next while the file box was hidden and Finish was disabled.
                    pageByPage = dialog.NextButton.Visible && !file.Visible && !dialog.FinishButton.Enabled;
                    dialog.NextButton.PerformClick();
                    // The file path is typed only after Next, once the file page is the one
                    // showing.
                    file.Text = target;
                    dialog.FinishButton.PerformClick();
                };
                timer.Start();
                new BriveVik.Easymap.MSOfficeInterop.DataExport.CommandExportData { Document = doc }
                    .ExecuteAsync(new BriveVik.Common.CommandSupport.WinformsExecutionContext((System.Windows.Forms.IWin32Window)doc.Form)).AssertCompleted();
                // This stops the timer in case the wizard closed before any tick found it.
                timer.Stop();

                Assert.True(pageByPage);
                // Exactly one file is written. Assert.Single fails on none or on several and
                // otherwise returns the file's path.
                string written = Assert.Single(Directory.GetFiles(folder));
                // Skip(1) drops the header line. Trimming the quotes makes the check hold whether
                // or not the values were quoted.
                Assert.Equal(new[] { "Nord", "Sued" }, File.ReadAllLines(written).Skip(1).Select(l => l.Trim('"')).ToArray());
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HtmlExportWritesThePageOfASavedDesign()
        {
            WithHtmlExport((doc, target) =>
            {
                MapView view = doc.ActivePage;
                // A GeoJSON map of two squares on the sheet, inserted as the map selection does; its key column is
                // the one the key-column dialog sets after the insertion.
                string json = Path.Combine(target, "squares.geojson");
                // The two squares are each one degree wide: A spans longitudes 8 to 9, B spans 9
                // to 10, and both span latitudes 48 to 49. They touch along longitude 9.
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                    @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                    @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                // The insertion may add more than one layer, so the filter keeps the single one
                // whose logical layer is an area layer.
                GeographicLayer areas = view.MapContainer.Zeichenflaeche.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalAreaLayer);
                ((IHasSelectableKeyColumn)areas.LogicalLayer).KeyColumnName = "KEY";

                // A design saved with the sheet as the wizard's "save" does: the shipped click map
                // (HTMLExport/ClickMap.xml) with the area layer as its interactive layer (links "[Key].htm"),
                // copied under the caption the user enters.
                var design = HTMLExport.GetAvailableDesigns(new HTMLExport()).Single(d => d.Name == "ClickMap");
                // This height is checked three ways below: in the image file, in the HTML and in
                // the area coordinates.
                design.ImageHeight = 240;
                var clickable = (ClickMapLayerDefinition)design.CreateLayerDefinition();
                clickable.Layer = areas;
                design.LayerDefinitions.Add(clickable);
                // The clone is what goes into the saved state. Its caption is the name the
                // htmlexport command is given.
                var saved = (HTMLExportDesign)BriveVik.Common.Xml.LTXmlReaderHelper.CloneSerializableObject(design);
                saved.Caption = "Vertrieb";
                var state = new HTMLExportPluginState();
                state.SavedDesigns.Add(saved);
                // The state is stored under the key "HTMLExport" in the view's properties. The
                // saved design is looked up from there by its caption.
                view.MapViewProperties["HTMLExport"] = state;

                string output = Path.Combine(target, "web");
                Directory.CreateDirectory(output);
                // The parameters are the view's caption, the saved design's caption and the output
                // folder.
                Run("htmlexport", view.Caption, "Vertrieb", output);

                // The page of the design with the image of the sheet (a portrait page) at the saved height.
                string index = Path.Combine(output, "index.htm");
                string html = File.ReadAllText(index);
                Assert.Contains("<title>Karte</title>", html);
                Assert.Contains("height=\"240\"", html);
                using (var image = System.Drawing.Image.FromFile(Path.Combine(output, "image.png")))
                {
                    Assert.Equal(240, image.Height);
                    // A width between 100 and 239 means the image is narrower than its 240-pixel
                    // height, which is what a portrait sheet gives.
                    Assert.InRange(image.Width, 100, 239);
                    Assert.Contains("width=\"" + image.Width + "\"", html);

                    // One clickable area per square, linked by its key, its outline inside the image; the two
                    // squares lie side by side (A west of B).
                    var areaTags = System.Text.RegularExpressions.Regex.Matches(html, "<area shape=\"poly\" coords=\"([0-9,-]+)\" href=\"([^\"]*)\"")
                        .Cast<System.Text.RegularExpressions.Match>().ToList();
                    // The links are sorted before comparing, so the order in which the areas
                    // appear in the HTML does not matter.
                    Assert.Equal(new[] { "A.htm", "B.htm" }, areaTags.Select(m => m.Groups[2].Value).OrderBy(h => h).ToArray());
                    // Sorting by link again puts A's coordinates at index 0 and B's at index 1,
                    // which the side-by-side check relies on.
                    int[][] coords = areaTags.OrderBy(m => m.Groups[2].Value)
                        .Select(m => m.Groups[1].Value.Split(',').Select(int.Parse).ToArray()).ToArray();
                    foreach (int[] c in coords)
                    {
                        // At least six numbers means at least three x,y points, the minimum for a
                        // polygon.
                        Assert.True(c.Length >= 6);
                        // Even positions hold x values and odd positions hold y values; each must
                        // lie within the image.
                        Assert.All(c.Where((v, i) => i % 2 == 0), x => Assert.InRange(x, 0, image.Width));
                        Assert.All(c.Where((v, i) => i % 2 == 1), y => Assert.InRange(y, 0, image.Height));
                    }
                    // The one-pixel margin allows for rounding on the shared edge. Both squares'
                    // outlines are rounded from the same longitude 9.
                    Assert.True(coords[0].Where((v, i) => i % 2 == 0).Max() <= coords[1].Where((v, i) => i % 2 == 0).Min() + 1);
                    // The image shows the map under its areas: without the OGR formats' licence the layer is a demo
                    // version painted only in the middle third of its extent (ShpLogicalLayer.GetDemoClip), so the middle
                    // of each area's part within that third is painted, not left white (the sheet).
                    using (var bmp = new System.Drawing.Bitmap(image))
                    {
                        int[] xs = coords.SelectMany(c => c.Where((v, i) => i % 2 == 0)).ToArray(), ys = coords.SelectMany(c => c.Where((v, i) => i % 2 == 1)).ToArray();
                        // Worked example: if the x values span 20 to 220, then x0 = 20 + 200/3 ≈
                        // 86.7 and x1 = 220 − 200/3 ≈ 153.3. The y bounds are found the same way.
                        float x0 = xs.Min() + (xs.Max() - xs.Min()) / 3f, x1 = xs.Max() - (xs.Max() - xs.Min()) / 3f, y0 = ys.Min() + (ys.Max() - ys.Min()) / 3f, y1 = ys.Max() - (ys.Max() - ys.Min()) / 3f;
                        foreach (int[] c in coords)
                        {
                            // This takes the middle of the part of the area that falls inside the
                            // middle third. For square A spanning x 20 to 120, that is (86.7 +
                            // 120) / 2 ≈ 103.
                            int cx = (int)((Math.Max(x0, c.Where((v, i) => i % 2 == 0).Min()) + Math.Min(x1, c.Where((v, i) => i % 2 == 0).Max())) / 2);
                            int cy = (int)((Math.Max(y0, c.Where((v, i) => i % 2 == 1).Min()) + Math.Min(y1, c.Where((v, i) => i % 2 == 1).Max())) / 2);
                            // Painted pixels are compared by ARGB value, so any colour other than
                            // opaque white passes.
                            Assert.NotEqual(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(cx, cy).ToArgb());
                        }
                    }
                }
            });
        }

        // A new document with the web page export plugin on and the designs shipped in the program's folder (037 copies
        // HTMLExport/ beside Easymap.exe and the tests; under the test host Application.StartupPath is the host's folder),
        // and a folder for the pages (in the temporary folder), all gone after the test.
        static void WithHtmlExport(Action<EMDocument, string> test)
        {
            // The pages go to a fresh folder, and the GeoJSON file is written there too. The
            // finally block below removes both.
            string target = Path.Combine(Path.GetTempPath(), "htmlexport" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);
            EMDocument doc = NewDocument();
            var plugin = new HTMLExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            // The template path is static and shared by every test. It is set here and reset to
            // null in the finally block so that no later test inherits it.
            HTMLExport.ApplicationVorlagenPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HTMLExport");
            try
            {
                // The test gets the document and the folder. Any failure still runs the cleanup
                // below.
                test(doc, target);
            }
            finally
            {
                HTMLExport.ApplicationVorlagenPath = null;
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
                Directory.Delete(target, true);
            }
        }

        [Fact]
        public void TheWebPagesImageShowsTheSheetWithPapierExportieren()
        {
            WithHtmlExport((doc, target) =>
            {
                MapView view = doc.ActivePage;
                var state = new HTMLExportPluginState();
                view.MapViewProperties["HTMLExport"] = state;
                // Both designs go into the same saved state. The different captions ensure each
                // Run picks the design just added.
                foreach (bool paper in new[] { true, false })
                {
                    // The click map saved with "Papier exportieren" ticked or cleared (the wizard keeps it as ExportSheetBackground), then exported.
                    var design = (HTMLExportDesign)BriveVik.Common.Xml.LTXmlReaderHelper.CloneSerializableObject(HTMLExport.GetAvailableDesigns(new HTMLExport()).Single(d => d.Name == "ClickMap"));
                    design.Caption = paper ? "mit" : "ohne";
                    design.ExportSheetBackground = paper;
                    state.SavedDesigns.Add(design);
                    // CreateDirectory returns the directory's DirectoryInfo, so the full path
                    // comes back in one step.
                    string output = Directory.CreateDirectory(Path.Combine(target, design.Caption)).FullName;
                    // Pixel (0,0) is then expected to be opaque white when the paper is exported,
                    // or ARGB 0 (fully transparent) when it is not.
                    Run("htmlexport", view.Caption, design.Caption, output);

                    // The image's corner: the sheet's white, or left empty.
                    using (var image = new System.Drawing.Bitmap(Path.Combine(output, "image.png")))
                        Assert.Equal(paper ? System.Drawing.Color.White.ToArgb() : 0, image.GetPixel(0, 0).ToArgb());
                }
            });
        }

        [Fact]
        public void TheGraphicsExportOfASelectedLegendIsOfferedAndWrittenAtItsSizeOnPaper()
        {
            string folder = Path.Combine(Path.GetTempPath(), "exportselected" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                MapView view = doc.ActivePage;
                string json = Path.Combine(folder, "squares.geojson");
                File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                    @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}]}");
                // This factory is given the document, unlike the one in the HTML test. The layer
                // is created in the document's context.
                Assert.True(new BriveVik.Easymap.App.Factories.EMGeographicLayerFactory(false) { Document = doc, ConnectionString = "Provider=GEOJSON;DSN=" + json }.CreateAndInsert(view.MapContainer.Zeichenflaeche));
                // The layer is found by the command it offers, matched on the command type's name.
                // No reference to that type is needed.
                var layer = view.MapContainer.Zeichenflaeche.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(false).First(c => c.Commands.Cast<object>().Any(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt"));
                // Running that command adds an area legend to the sheet. The next line expects
                // exactly one legend.
                layer.Commands.Cast<BriveVik.Common.CommandSupport.Command>().First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                var legend = view.MapContainer.FindByType<BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent>(false).Single();
                // Painted once (as in the shown window), the legend is laid out to its entries.
                doc.Export(Path.Combine(folder, "painted.png"), legend, 0, 96);
                // The legend is selected so that the wizard's selected-object option applies to
                // it.
                view.MapContainer.SelectedObjects.Add(legend);

                // Datei > Exportieren > Grafik: "Ausgewähltes Objekt", the size as offered, "Weiter", the file, "Fertig stellen".
                string png = Path.Combine(folder, "Legende.png");
                // The tick handler fills these in. They keep their zeros if the wizard is never
                // seen.
                int offeredWidth = 0, offeredHeight = 0;
                float dpi = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (dialog == null)
                        return;
                    timer.Stop();
                    ((System.Windows.Forms.RadioButton)dialog.Controls.Find("radioButtonSelectedObject", true)[0]).Checked = true;
                    offeredWidth = int.Parse(dialog.Controls.Find("textBoxPixWidth", true)[0].Text);
                    offeredHeight = int.Parse(dialog.Controls.Find("textBoxPixHeight", true)[0].Text);
                    // The resolution is parsed in the current culture, the culture in which the
                    // dialog shows its text.
                    dpi = float.Parse(dialog.Controls.Find("comboBoxResolutions", true)[0].Text, CultureInfo.CurrentCulture);
                    dialog.NextButton.PerformClick();
                    dialog.Controls.Find("filecomboBox", true)[0].Text = png;
                    dialog.FinishButton.PerformClick();
                };
                timer.Start();
                // The process type is found by name in the application's assembly. Its static
                // DoExport shows the modal wizard, which the timer drives.
                typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Export.Grafikexport.GrafikExportProzess").GetMethod("DoExport").Invoke(null, new object[] { doc });
                timer.Stop();

                // The legend's size on the sheet (in centimetres) at the offered resolution, and the image shows its patch.
                Assert.InRange(offeredWidth, legend.Location.Width / 2.54f * dpi - 1, legend.Location.Width / 2.54f * dpi + 1);
                // Location is in centimetres. For a 5 by 3 cm legend at 96 dpi, 5 / 2.54 × 96 ≈
                // 189 and 3 / 2.54 × 96 ≈ 113 pixels, within ±1.
                Assert.InRange(offeredHeight, legend.Location.Height / 2.54f * dpi - 1, legend.Location.Height / 2.54f * dpi + 1);
                // The expected colour is the solid brush colour of the layer's first element,
                // index 0u. The legend's patch for that area should show this colour.
                var colour = ((BriveVik.Drawing.SolidBrush)((BriveVik.Maps.Providers.IColoredElement)((GeographicLayer)layer).LogicalLayer.Elements[0u]).Brush).Color.ToArgb();
                using (var image = new System.Drawing.Bitmap(png))
                {
                    Assert.Equal(new System.Drawing.Size(offeredWidth, offeredHeight), image.Size);
                    // Each pixel is reached through one linear index. For a width of 100, i = 250
                    // maps to x = 50, y = 2.
                    Assert.Contains(Enumerable.Range(0, image.Width * image.Height), i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() == colour);
                }
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheTileExportIsNotOfferedInTheFileMenuWithoutItsLicence()
        {
            EMDocument doc = NewDocument();
            var plugin = new BriveVik.Easymap.App.Export.TileExport.TileExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            try
            {
                // The File menu opening lists the plug-ins' commands; without the tile export's licence its entry is hidden.
                var form = (System.Windows.Forms.Form)doc.Form;
                // Calling the private DropDownOpening handler does what opening the File menu
                // does, without showing the menu.
                form.GetType().GetMethod("mnuFile_DropDownOpening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                var commands = (BriveVik.Common.CommandSupport.CommandCollection)form.GetType().GetProperty("Commands").GetValue(form);
                // Single fails the test if the tile command is missing from the form's commands or
                // appears twice.
                var tiles = commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(c => c.Name == "RegCmd_Kacheln...");
                Assert.False(tiles.Visible);
                // Without the licence the entry is both hidden and disabled, so it cannot be
                // reached through a shortcut either.
                Assert.False(tiles.Enabled);
            }
            finally
            {
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
            }
        }
    }
}
