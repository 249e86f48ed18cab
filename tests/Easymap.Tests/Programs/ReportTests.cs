using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.Factories;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.Reporting.UI;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Scripting.WindowlessComponents;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.MSOfficeInterop.DataExport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.FilterValueCollections;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class ReportTests
    {
        /// <summary>
        /// The licence check stays in force: the document is made by the step the application runs
        /// once the check has passed (EMApplication.CreateInNewForm, as in AddInExportTests).
        /// </summary>
        private static EMDocument NewDocument()
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        // A GeoJSON map of two squares side by side (keys A and B) on the sheet, inserted as the map selection does.
        private static GeographicLayer InsertMap(Paper sheet, string folder)
        {
            string json = Path.Combine(folder, "gebiete.geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(sheet));
            GeographicLayer areas = sheet.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalAreaLayer);
            ((IHasSelectableKeyColumn)areas.LogicalLayer).KeyColumnName = "KEY";
            return areas;
        }

        // The colour in the middle of an image (the middle of the map's extent on a page showing the map).
        private static int MiddleColour(string png)
        {
            using (var image = new System.Drawing.Bitmap(png))
                return image.GetPixel(image.Width / 2, image.Height / 2).ToArgb();
        }

        private static void Close(EMDocument doc)
        {
            EMApplication.Current.CloseDocument(doc, false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void FilterReportExportsOnePagePerFilterValueWithItsRows()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "Filialen.csv");
            File.WriteAllText(source, "Name;Region;Umsatz\nA;Nord;10\nB;Sued;20\nC;Nord;5\nD;West;7\nE;Sued;1\n");
            EMDocument doc = NewDocument();
            try
            {
                var provider = new TextDataProvider
                {
                    SeperatorChar = ';',
                    CultureInfo = CultureInfo.InvariantCulture,
                    AutoDetectColumnHeaders = true,
                    AutoDetectDataTypes = true
                };
                provider.Filename = source;
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Filialen" };
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                // A filter report on the sheet over a list of filters with their page captions (the wizard's list mode).
                MapView view = doc.ActivePage;
                Paper sheet = view.MapContainer.Zeichenflaeche;
                InsertMap(sheet, folder);
                string page = Path.Combine(folder, "blatt", "Karte.png");
                doc.Export(page, sheet, 0, 96);
                string[] regions = { "Nord", "Sued", "West" };
                var filters = new ListValueCollection();
                for (int i = 0; i < regions.Length; i++)
                {
                    filters.FilterExpressions.Add("[Region]=\"" + regions[i] + "\"");
                    filters.SetDescription(table.ToDataSource(), i, "Region " + regions[i]);
                }
                var frame = InsertReportFrame(doc, sheet, new EMDataFilterIterationController { DataSource = table, FilterValueCollection = filters });
                EMReportComponent report = frame.Report;
                // The report's header with its default text, as the insertion adds it; its control UI bound as the document
                // binds it after reading.
                var header = new EMReportHeader();
                frame.AddChild(header, frame.Viewport);
                header.Text = ReportElementScriptingContext.GetDefaultReportHeaderContent(report);
                new TextControlUI { Document = doc }.Bind(header);

                // "Report produzieren": the report frame exported as graphics, one file per page named
                // after the page's caption.
                string output = Path.Combine(folder, "Vertrieb.png");
                doc.Export(output, frame, 0, 96);
                string[] written = Directory.GetFiles(folder, "*.png").Select(Path.GetFileName).OrderBy(n => n).ToArray();
                Assert.Equal(regions.Select(r => "Vertrieb - Region " + r + ".png").OrderBy(n => n).ToArray(), written);
                // Each page shows the sheet's map as the sheet's own export does (the report frame over it is not filled).
                Assert.All(written, file => Assert.Equal(MiddleColour(page), MiddleColour(Path.Combine(folder, file))));
                // Each page shows its own name in the header.
                Assert.Equal(regions.Length, written.Select(file => Convert.ToBase64String(File.ReadAllBytes(Path.Combine(folder, file)))).Distinct().Count());

                // The report's data (the data export in report mode): the table of each page, named after the
                // page, with the rows of its region only.
                string data = Path.Combine(folder, "daten");
                Directory.CreateDirectory(data);
                var export = new CommandExportData
                {
                    Document = doc,
                    Settings = new DataExportSettings
                    {
                        Report = report,
                        Filename = Path.Combine(data, "Vertrieb.csv"),
                        Provider = new EMTextDataExport(doc) { Folder = data, Filename = "Vertrieb.csv" }
                    }
                };
                export.ExecuteAsync().AssertCompleted();
                for (int i = 0; i < regions.Length; i++)
                {
                    string[] lines = File.ReadAllLines(Path.Combine(data, "Vertrieb - Region " + regions[i] + ".csv"));
                    Assert.Equal(new[] { 2, 2, 1 }[i], lines.Length - 1);
                    Assert.All(lines.Skip(1), line => Assert.Contains(regions[i], line));
                }

                // After the report the whole table is back.
                Assert.Equal(5, table.ToDataSource().Count);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AReportPageCopiedWithTheAnalysesOfItsMapLeavesNoLegendInInhaltBehind()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            EMDocument doc = NewDocument();
            try
            {
                var layer = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out var table);
                Easymap.Tests.Maps.AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
                var inhalt = doc.NodeManager.ContentContainer.Items.ToArray();

                // A page of a report on the sheet is a copy of the sheet, its map's analyses and their Inhalt legends with it; released after drawing.
                var report = new EMSimpleReport { Master = doc.ActivePage.MapContainer.Zeichenflaeche, IterationArea = (GeographicArea)layer.Parent, ControllingLayer = layer };
                var pages = new EMSimpleReportGenerator { Document = doc, Report = report };
                pages.ReleasePage(pages.GetPage(0));
                Assert.Equal(inhalt, doc.NodeManager.ContentContainer.Items.ToArray());
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RegionReportExportsOnePagePerRegionZoomedToIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // A region report on the sheet's map: one page per square of the area layer, the map masked and zoomed
                // to the page's square (as the wizard's area selection sets it up).
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = InsertMap(sheet, folder);
                GeographicArea map = sheet.FindByType<GeographicArea>(false).Single();
                BriveVik.Drawing.Drawing2D.ParallelogramF viewport = map.Viewport;
                string whole = Path.Combine(folder, "blatt", "Karte.png");
                doc.Export(whole, sheet, 0, 48);
                var frame = InsertReportFrame(doc, sheet, new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = map });

                doc.Export(Path.Combine(folder, "Gebiete.png"), frame, 0, 48);
                string[] written = Directory.GetFiles(folder, "Gebiete*.png");
                Assert.Equal(2, written.Length);
                // Each page shows its square in the middle, larger than on the whole map (a pixel that is paper above
                // the map there lies on the square); the neighbouring square beside it (right of A, left of B) is
                // masked out and stays paper.
                Assert.All(written, file => Assert.Equal(MiddleColour(whole), MiddleColour(file)));
                using (var wholeImage = new System.Drawing.Bitmap(whole))
                    Assert.All(written, file =>
                    {
                        using (var image = new System.Drawing.Bitmap(file))
                        {
                            Assert.NotEqual(wholeImage.GetPixel(wholeImage.Width / 2, wholeImage.Height / 5), image.GetPixel(image.Width / 2, image.Height / 5));
                            Assert.Equal(wholeImage.GetPixel(0, 0), image.GetPixel(image.Width / 20, image.Height / 2));
                            Assert.Equal(wholeImage.GetPixel(0, 0), image.GetPixel(image.Width * 19 / 20, image.Height / 2));
                        }
                    });
                // After the report the map is as before.
                Assert.Null(map.Mask);
                Assert.Equal(viewport.Bounds, map.Viewport.Bounds);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RegionReportLeavingOutARegionHasOnePageLess()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // A region report over the two squares, its pages counted; then square A is left out, as the add-in's
                // report areas do when a key is removed.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = InsertMap(sheet, folder);
                var regions = new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = (GeographicArea)areas.Parent };
                Assert.Equal(2, regions.Count);

                regions.FilterAllExcept("A");

                Assert.Equal(1, regions.Count);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RegionReportPagesAtTheCommandsResolutionKeepTheirClips()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = InsertMap(sheet, folder);
                string whole = Path.Combine(folder, "blatt", "Karte.png");
                doc.Export(whole, sheet, 0, 48);
                var frame = InsertReportFrame(doc, sheet, new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = sheet.FindByType<GeographicArea>(false).Single() });

                // "Report produzieren" draws at 150 dpi: each page shows its square in the middle, and the map's mask and
                // frame still hold (the sheet's margin stays paper).
                doc.Export(Path.Combine(folder, "Gebiete.png"), frame, 0, 150);
                string[] written = Directory.GetFiles(folder, "Gebiete*.png");
                Assert.Equal(2, written.Length);
                using (var wholeImage = new System.Drawing.Bitmap(whole))
                    Assert.All(written, file =>
                    {
                        using (var image = new System.Drawing.Bitmap(file))
                        {
                            Assert.Equal(MiddleColour(whole), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
                            Assert.Equal(wholeImage.GetPixel(0, 0), image.GetPixel(2, 2));
                            Assert.Equal(wholeImage.GetPixel(0, 0), image.GetPixel(image.Width - 3, image.Height - 3));
                        }
                    });
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RegionReportProducedAsPdfWritesItsPages()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // "Report produzieren" with the PDF format chosen: the report frame exported at the command's 150 dpi.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = InsertMap(sheet, folder);
                var frame = InsertReportFrame(doc, sheet, new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = sheet.FindByType<GeographicArea>(false).Single() });

                string pdf = Path.Combine(folder, "Gebiete.pdf");
                doc.Export(pdf, frame, 0, 150);
                // One file per page (square A and B), each a PDF with the page drawn.
                string[] written = Directory.GetFiles(folder, "Gebiete*.pdf");
                Assert.Equal(2, written.Length);
                Assert.All(written.Select(File.ReadAllBytes), bytes =>
                {
                    Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
                    Assert.True(bytes.Length > 1000);
                });
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // A report on the sheet as the report element's insertion makes it: the report (EMReportComponentFactory), its frame
        // on the sheet, the sheet as the report's master, its pages by the iteration controller, its bindings.
        private static EMReportWindowlessComponent InsertReportFrame(EMDocument doc, Paper sheet, BriveVik.WindowlessComponents.Special.Predefined.Reporting.IIterationController pages)
        {
            var reports = new EMReportComponentFactory { Document = doc };
            EMReportComponent report = reports.Create();
            var frame = new EMReportWindowlessComponent();
            sheet.AddChild(frame, sheet.Viewport);
            frame.Report = report;
            report.WindowlessComponent = frame;
            report.Master = sheet;
            report.IterationController = pages;
            reports.InsertBindings(report);
            return frame;
        }

        // Einfügen > Objekte > Report on the sheet: the report type named by kind chosen (OK), then its settings (Fertig stellen,
        // or Abbrechen with cancel); returns the types offered.
        private static string[] InsertReport(EMDocument doc, string kind, bool cancel = false)
        {
            // What the report's edit defers goes on on the program's UI thread, played here by the test's thread.
            var formerContext = System.Threading.SynchronizationContext.Current;
            var uiContext = new TestThreadContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
            // The test's thread plays the program's UI thread, whose deferred actions the Deferrer runs; an earlier test may
            // have touched it first on another.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", BindingFlags.NonPublic | BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                string[] kinds = null;
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (dialog == null || !dialog.Visible || !dialog.FinishButton.Enabled)
                        return;
                    var choice = dialog.Controls.Find(kind, true).OfType<System.Windows.Forms.RadioButton>().FirstOrDefault();
                    if (choice != null)
                    {
                        kinds = choice.Parent.Controls.OfType<System.Windows.Forms.RadioButton>().Select(r => r.Text).ToArray();
                        choice.Checked = true;
                    }
                    else
                        timer.Stop();
                    (cancel && choice == null ? dialog.AbbrechenButton : dialog.FinishButton).PerformClick();
                };
                timer.Start();
                Type factory = typeof(EMReportComponentFactory).Assembly.GetType("BriveVik.Easymap.App.Reporting.Factories.EMReportWindowlessComponentFactory", true);
                object insert = Activator.CreateInstance(factory, true);
                factory.GetProperty("Document").SetValue(insert, doc);
                factory.GetMethod("CreateAndInsert", new[] { typeof(BriveVik.WindowlessComponents.WindowlessContainer) }).Invoke(insert, new object[] { doc.ActivePage.MapContainer.Zeichenflaeche });
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                {
                    uiContext.RunPending();
                    BriveVik.Common.Deferrer.RunPendingActions();
                    System.Windows.Forms.Application.DoEvents();
                }
                timer.Stop();
                // The program idles after the insertion: what it deferred (Eigenschaften on the new report) runs.
                uiContext.RunPending();
                BriveVik.Common.Deferrer.RunPendingActions();
                return kinds;
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                uiThread.SetValue(null, formerUiThread);
            }
        }

        // A table Filialen (Region: Nord) among the document's tables.
        private static EMDataSource Filialen(EMDocument doc)
        {
            var data = new System.Data.DataTable("Filialen");
            data.Columns.Add("Region", typeof(string));
            data.Rows.Add("Nord");
            var table = new EMDataSource(doc.DataManager) { Caption = "Filialen" };
            table.SetInnerDataSource((object)data);
            table.AutoGenerateColumns();
            doc.CreateNewDataSource(table);
            return table;
        }

        [Fact]
        public void ANewReportIsOfTheKindChosenBeforeItsSettings()
        {
            EMDocument doc = NewDocument();
            try
            {
                var table = Filialen(doc);

                // Einfügen > Objekte > Report: "Filterreport" chosen as the report type (OK), then its settings (Fertig stellen).
                string[] kinds = InsertReport(doc, "EMDataFilterIterationController");

                Assert.Equal(new[] { "Inseldarstellungsreport", "Filterreport", "Spaltenreport", "Kombireport" }, kinds);
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single();
                var filters = Assert.IsType<EMDataFilterIterationController>(report.IterationController);
                Assert.Same(table, filters.DataSource);
            }
            finally
            {
                Close(doc);
            }
        }

        // Einfügen > Objekte > Report is one step that one Rückgängig takes back, and a cancelled wizard leaves no report and
        // no step. The wizard came after the insertion's step: the header recorded two steps of its own, and a report whose
        // wizard was cancelled stayed.
        [Fact]
        public void AnInsertedReportIsOneStepAndOneWhoseWizardIsCancelledLeavesNothing()
        {
            EMDocument doc = NewDocument();
            try
            {
                Filialen(doc);
                doc.UndoManager.Clear();
                Func<int> frames = () => doc.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<EMReportWindowlessComponent>().Count(f => !f.Deleted);
                InsertReport(doc, "EMDataFilterIterationController");
                Assert.Equal(new[] { "Report 1 einfügen" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Assert.Equal(0, frames());

                InsertReport(doc, "EMDataFilterIterationController", true);
                Assert.Equal(0, frames());
                Assert.Empty(doc.UndoManager.UndoContainers);
            }
            finally
            {
                Close(doc);
            }
        }

        // Einfügen > Objekte > Report cancelled in a shown main window, then again: nothing is left of the first (it opened
        // Eigenschaften on its deleted frame), and the second is one step "Report 1 einfügen" with a report of its own.
        [Fact]
        public void AReportInsertedAfterACancelledOneIsOneStepWithItsOwnReport()
        {
            EMDocument doc = NewDocument();
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                Filialen(doc);
                doc.UndoManager.Clear();
                InsertReport(doc, "EMDataFilterIterationController", true);
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Cast<BriveVik.Easymap.Controls.PropertyView.PropertyView>().SingleOrDefault();
                Assert.Empty((view?.SelectectedObjects ?? new object[0]).OfType<EMReportWindowlessComponent>());
                InsertReport(doc, "EMDataFilterIterationController");
                Assert.Equal(new[] { "Report 1 einfügen" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single(r => !r.Deleted);
                Assert.Same(report, doc.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<EMReportWindowlessComponent>().Single(f => !f.Deleted).Report);
            }
            finally
            {
                Close(doc);
            }
        }

        // Einfügen > Objekte > Report in a shown main window while Eigenschaften shows an element: one step "Report 1 einfügen". Its
        // rows, made anew when the report's dialogs disabled the window, closed the insertion's step: it recorded ''.
        [Fact]
        public void AReportInsertedWhileEigenschaftenShowsAnElementIsOneStep()
        {
            EMDocument doc = NewDocument();
            try
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                Filialen(doc);
                DocumentHelper.DoEditPropertiesAsync(doc, doc.ActivePage.MapContainer.Zeichenflaeche).Wait();
                doc.UndoManager.Clear();
                InsertReport(doc, "EMDataFilterIterationController");
                Assert.Equal(new[] { "Report 1 einfügen" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
            }
            finally
            {
                Close(doc);
            }
        }

        [Fact]
        public void APastedReportFrameShowsACopyOfItsReportInTheSameAndInAnotherDocumentAndGoesWithOneUndo()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            EMDocument other = NewDocument();
            try
            {
                // Einfügen > Objekte > Report on the sheet of a map, an Inseldarstellungsreport over its areas.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicArea map = (GeographicArea)InsertMap(sheet, folder).Parent;
                InsertReport(doc, "EMInseldarstellungIterationController");
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single();
                doc.UndoManager.Clear();

                // Bearbeiten > Kopieren of the report frame, Bearbeiten > Einfügen on its sheet; the sheet drawn.
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, report.WindowlessComponent);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(doc, sheet);
                doc.Export(Path.Combine(folder, "Blatt.png"), sheet, 0, 48);
                var pasted = sheet.Childs.OfType<EMReportWindowlessComponent>().Single(f => f != report.WindowlessComponent);
                // The copy shows a report of its own over the same map, in the document's list; the original keeps its report.
                Assert.Contains(pasted.Report, doc.ReportsManager.Items.Cast<object>());
                Assert.NotSame(report, pasted.Report);
                Assert.Same(map, ((EMInseldarstellungIterationController)pasted.Report.IterationController).IterationArea);
                Assert.Same(report, report.WindowlessComponent.Report);
                // One Rückgängig takes the paste back, the copied report with it.
                Assert.Equal(new[] { "Report 1 einfügen" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Assert.True(pasted.Deleted);
                Assert.Equal(new[] { report }, doc.ReportsManager.Items.OfType<EMReportComponent>().Where(r => !r.Deleted));

                // Einfügen on the other document's sheet, which has no map: nothing is pasted. Kopieren of the frame with
                // its map and Einfügen there, saved and opened again: the report came along, on that sheet, over the
                // copied map, and is edited through its own control UI.
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, other.ActivePage.MapContainer.Zeichenflaeche);
                Assert.Empty(other.ReportsManager.Items.OfType<EMReportComponent>().Where(r => !r.Deleted));
                Assert.False(other.UndoManager.CanUndo);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, new BriveVik.WindowlessComponents.WindowlessComponent[] { report.WindowlessComponent, map });
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, other.ActivePage.MapContainer.Zeichenflaeche);
                other = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref other, Path.Combine(folder, "kopie.empxs"));
                Paper otherSheet = other.ActivePage.MapContainer.Zeichenflaeche;
                EMReportComponent copied = Assert.IsType<EMReportComponent>(otherSheet.Childs.OfType<EMReportWindowlessComponent>().Single().Report);
                Assert.Same(otherSheet, copied.Master);
                Assert.Same(otherSheet.Childs.OfType<GeographicArea>().Single(), ((EMInseldarstellungIterationController)copied.IterationController).IterationArea);
                Assert.Contains(other.ControlUIManager.FindByType<BriveVik.Easymap.App.Reporting.ControlUI.EMReportComponentControlUI>(true), ui => ui.ControlName == copied.Name);
            }
            finally
            {
                if (other != null)
                    Close(other);
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMapPastedIntoAnotherDocumentWithoutTheFrameOfItsReportBringsNoReport()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            EMDocument other = NewDocument();
            try
            {
                // A report over the sheet's map; Bearbeiten > Kopieren of the map alone, Einfügen on the other document's sheet:
                // the map is pasted, the report (which goes with its frame) is not.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicArea map = (GeographicArea)InsertMap(sheet, folder).Parent;
                InsertReport(doc, "EMInseldarstellungIterationController");
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, map);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.Paste(other, other.ActivePage.MapContainer.Zeichenflaeche);
                Assert.Single(other.ActivePage.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>());
                Assert.Empty(other.ReportsManager.Items.OfType<EMReportComponent>().Where(r => !r.Deleted));
            }
            finally
            {
                Close(other);
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AReportFrameOnALandscapeSheetOpensAsSavedWithNothingRecorded()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // Datei > Seite einrichten: A4 quer; Einfügen > Objekte > Report on the sheet; saved and opened again, drawn.
                Filialen(doc);
                var landscape = new BriveVik.Common.Printing.DeviceIndependentPageSettings(29.7f, 21f, new[] { 1f, 1f, 1f, 1f }, BriveVik.Common.Printing.DeviceIndependentPageSettings.MeasurementUnit.Centimeter);
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                sheet.SetPageParameters(landscape, landscape, sheet.Overlap, false);
                InsertReport(doc, "EMDataFilterIterationController");
                doc = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "quer.empxs"));
                sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                var frame = sheet.Childs.OfType<EMReportWindowlessComponent>().Single();
                Assert.Equal(sheet.Viewport.Bounds, frame.Location.Bounds);
                doc.Export(Path.Combine(folder, "Blatt.png"), sheet, 0, 48);
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.False(doc.Modified);
            }
            finally
            {
                if (doc != null)
                    Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AReopenedRegionReportOutputsItsCoupledTable()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // An Inseldarstellungsreport over the sheet's map with the table Werte coupled, as its data settings page
                // couples it; saved and opened again.
                File.WriteAllText(Path.Combine(folder, "Werte.csv"), "KEY;Wert\nA;10\nB;90\n");
                var provider = new TextDataProvider { SeperatorChar = ';', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = Path.Combine(folder, "Werte.csv");
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Werte" };
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = InsertMap(sheet, folder);
                var regions = new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = (GeographicArea)areas.Parent };
                regions.FilteredTablesCollection.Add(table, "KEY");
                var frame = InsertReportFrame(doc, sheet, regions);
                doc = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "report.empxs"));

                // The reopened report outputs the table Werte with its pages, as before saving.
                regions = (EMInseldarstellungIterationController)doc.ReportsManager.Items.OfType<EMReportComponent>().Single().IterationController;
                Assert.Equal("Werte", Assert.IsType<EMDataSource>(regions.FilteredTablesCollection.Single().DataSource).Caption);
                Assert.Single(((BriveVik.WindowlessComponents.Special.Predefined.Reporting.IExportsTables)regions).GetExportedTables());
            }
            finally
            {
                if (doc != null)
                    Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AReportOutputWithAGebietslegendeOnTheSheetRecordsNothing()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                // A region report on a sheet with the map's "Neue Gebietslegende auf Blatt", the document unmodified.
                Paper sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                GeographicLayer areas = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out _);
                sheet.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(false).SelectMany(c => c.Commands.Cast<BriveVik.Common.CommandSupport.Command>()).First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
                var frame = InsertReportFrame(doc, sheet, new EMInseldarstellungIterationController { IteratedLayer = areas, IterationArea = (GeographicArea)areas.Parent });
                doc.UndoManager.Clear();
                doc.Modified = false;

                // Produzieren: the report's pages output; nothing recorded, the document unmodified.
                doc.Export(Path.Combine(folder, "Gebiete.png"), frame, 0, 48);
                doc.ActivePage.MapContainer.DoPerformLayout();
                Assert.Equal(3, Directory.GetFiles(folder, "Gebiete*.png").Length);
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.False(doc.Modified);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // The report's settings as the frame's edit opens them (tabs Gebiete | Daten): the area keyed key unticked on Gebiete,
        // then OK or Abbrechen; with change given, that change in place of the unticking.
        private static void EditReportSettings(EMDocument doc, EMReportWindowlessComponent frame, string key, bool ok, Action<BriveVik.Common.Controls.Wizard.WizardDialog> change = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal) as BriveVik.Common.Controls.Wizard.WizardDialog;
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Stop();
                if (change != null)
                {
                    change(dialog);
                    (ok ? dialog.FinishButton : dialog.AbbrechenButton).PerformClick();
                    return;
                }
                var tree = dialog.Controls.Find("treeView1", true).OfType<BriveVik.Common.Controls.TreeViews.TriStateTreeView>().Single();
                Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                tree.SetChecked(all(tree.Nodes).Single(n => n.Nodes.Count == 0 && Equals(n.Tag?.ToString(), key)), System.Windows.Forms.CheckState.Unchecked);
                (ok ? dialog.FinishButton : dialog.AbbrechenButton).PerformClick();
            };
            timer.Start();
            // Eigenschaften (or a double click) on the frame, as EasyMapContainerCtrlUI runs it.
            DocumentHelper.DoEditPropertiesAsync(doc, frame).AssertCompleted();
            timer.Stop();
        }

        // A region report over the squares A/B/C: area C cleared in its settings and Abbrechen leaves it as it was with nothing
        // recorded; with OK the change is one step that Rückgängig takes back and Wiederholen redoes. Before, Abbrechen applied
        // the pages (2 Blätter) and no change was recorded.
        [Fact]
        public void AChangeOfAReportsSettingsIsOneStepAndAbbrechenKeepsNone()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            EMDocument doc = NewDocument();
            try
            {
                GeographicLayer areas = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out _);
                ((IHasSelectableKeyColumn)areas.LogicalLayer).KeyColumnName = "KEY";
                InsertReport(doc, "EMInseldarstellungIterationController");
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single();
                Assert.Equal("Report 1 (3 Blätter)", report.ShortDescription);
                doc.UndoManager.Clear();

                EditReportSettings(doc, report.WindowlessComponent, "C", false);
                Assert.Equal("Report 1 (3 Blätter)", report.ShortDescription);
                Assert.Empty(doc.UndoManager.UndoContainers);

                EditReportSettings(doc, report.WindowlessComponent, "C", true);
                Assert.Equal("Report 1 (2 Blätter)", report.ShortDescription);
                Assert.Equal(new[] { "Report \"Report 1\" bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Assert.Equal("Report 1 (3 Blätter)", report.ShortDescription);
                doc.UndoManager.Redo();
                Assert.Equal("Report 1 (2 Blätter)", report.ShortDescription);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // The Gebiete tab of a region report over the squares A/B/C: each parent row shows the box of its children, ticked
        // as A, B and C are, mixed once C is cleared; Space on the top row ticks all, a second Space clears all. Before, the
        // parents showed no box and the top row counted as cleared, so its first Space ticked all again.
        [Fact]
        public void TheParentsOfTheReportsAreaTreeShowTheStateOfTheirChildren()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            EMDocument doc = NewDocument();
            try
            {
                GeographicLayer areas = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out _);
                ((IHasSelectableKeyColumn)areas.LogicalLayer).KeyColumnName = "KEY";
                InsertReport(doc, "EMInseldarstellungIterationController");
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single();
                var seen = new System.Collections.Generic.List<string>();
                EditReportSettings(doc, report.WindowlessComponent, null, false, dialog =>
                {
                    var tree = dialog.Controls.Find("treeView1", true).OfType<BriveVik.Common.Controls.TreeViews.TriStateTreeView>().Single();
                    Func<System.Windows.Forms.TreeNodeCollection, System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode>> all = null;
                    all = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    var top = tree.Nodes[0];
                    // The boxes shown (state images 0 cleared, 1 ticked, 2 mixed) of the top row and of all rows.
                    Action look = () => seen.Add(top.StateImageIndex + ":" + string.Concat(all(tree.Nodes).Select(n => n.StateImageIndex)));
                    try
                    {
                        look();
                        tree.SetChecked(all(tree.Nodes).Single(n => n.Nodes.Count == 0 && Equals(n.Tag?.ToString(), "C")), System.Windows.Forms.CheckState.Unchecked);
                        look();
                        tree.SelectedNode = top;
                        var space = typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                        space.Invoke(tree, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Space) });
                        look();
                        space.Invoke(tree, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Space) });
                        look();
                        // Ticked again: Abbrechen with no area asks for one.
                        space.Invoke(tree, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Space) });
                    }
                    catch (Exception ex)
                    {
                        seen.Add(ex.ToString());
                    }
                });
                Assert.Equal(4, seen.Count);
                Assert.Matches("^1:1+$", seen[0]);
                Assert.StartsWith("2:", seen[1]);
                Assert.Matches("^1:1+$", seen[2]);
                Assert.Matches("^0:0+$", seen[3]);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // A region report over the squares A/B/C: the table Gebiete coupled on its Daten tab and Abbrechen leaves the report
        // without it with nothing recorded; with OK the change is one step that Rückgängig takes back and Wiederholen redoes.
        // Before, the tab changed the table collection in place: no step, and Abbrechen kept the table.
        [Fact]
        public void ATableCoupledOnTheDatenTabIsOneStepAndAbbrechenKeepsNone()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            EMDocument doc = NewDocument();
            try
            {
                GeographicLayer areas = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out EMDataSource table);
                ((IHasSelectableKeyColumn)areas.LogicalLayer).KeyColumnName = "KEY";
                InsertReport(doc, "EMInseldarstellungIterationController");
                EMReportComponent report = doc.ReportsManager.Items.OfType<EMReportComponent>().Single();
                var tables = ((EMInseldarstellungIterationController)report.IterationController).FilteredTablesCollection;
                Assert.Empty(tables);
                doc.UndoManager.Clear();
                Action<BriveVik.Common.Controls.Wizard.WizardDialog> couple = dialog => dialog.Controls.Find("kopplungList1", true).OfType<BriveVik.Easymap.Controls.Kopplung.KopplungList>().Single()
                    .Add(new BriveVik.Easymap.Controls.Kopplung.StructuralKopplungDefinition { DataSource = table, BoundColumn = table.Columns["Gebiet"], SampleStructure = (IGeographicStructure)areas.LogicalLayer });

                EditReportSettings(doc, report.WindowlessComponent, null, false, couple);
                Assert.Empty(tables);
                Assert.Empty(doc.UndoManager.UndoContainers);

                EditReportSettings(doc, report.WindowlessComponent, null, true, couple);
                Assert.Same(table, tables.Single().DataSource);
                Assert.Equal(new[] { "Report \"Report 1\" bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Assert.Empty(tables);
                doc.UndoManager.Redo();
                Assert.Equal("Gebiet", tables.Single().FilterColumnName);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // The report's settings as its edit opens them: a filter report gets the filter page, set to the report's table.
        [Fact]
        public void AFilterReportsSettingsPageOpensOnItsTable()
        {
            EMDocument doc = NewDocument();
            try
            {
                var table = Filialen(doc);
                EMReportComponent report = new EMReportComponentFactory { Document = doc }.Create();
                report.IterationController = new EMDataFilterIterationController { DataSource = table };

                Type editor = typeof(PageDataFilterIterationController).Assembly.GetType("BriveVik.Easymap.App.Reporting.UI.Editors.EMReportComponentEditor", true);
                var pages = (System.Collections.IEnumerable)editor.GetMethod("CreateReportPages", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { report, doc });
                var page = Assert.IsType<PageDataFilterIterationController>(Assert.Single(pages.Cast<object>()));
                Assert.Same(table, page.CurrentTable);
            }
            finally
            {
                Close(doc);
            }
        }

        // A region report's data export filters the report's table by each page's area key; a key with a quote in it
        // ("Bad \"Alt\"") keeps its page's rows.
        [Fact]
        public void TheDataOfAReportPageWhoseKeyHoldsAQuoteKeepsItsRows()
        {
            var table = new System.Data.DataTable("Filialen");
            table.Columns.Add("Ort", typeof(string));
            table.Rows.Add("Bad \"Alt\"");
            table.Rows.Add("Neustadt");
            table.Rows.Add("Bad \"Alt\"");
            MethodInfo equals = typeof(EMDataReportGenerator).GetMethod("GetEqualsFilterExpression", BindingFlags.NonPublic | BindingFlags.Instance);
            string expression = (string)equals.Invoke(new EMDataReportGenerator(), new object[] { "Ort", "Bad \"Alt\"" });
            var rows = new DataSource(table, true) { FilterExpression = expression };
            Assert.Equal(2, rows.Count);
            Assert.All(Enumerable.Range(0, rows.Count), i => Assert.Equal("Bad \"Alt\"", rows["Ort", i]));
        }

        // "Report produzieren" into folders by area, with the folder watched for the pages: the page written last, just
        // before the watch ends, goes into its area's folder too.
        [Fact]
        public void APageWrittenJustBeforeTheWatchOfTheReportFolderEndsGoesIntoItsAreaFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                GeographicLayer areas = InsertMap(doc.ActivePage.MapContainer.Zeichenflaeche, folder);
                var report = new EMSimpleReport { FileOutputOption = EMSimpleReport.FileOutputOptions.HierarchicalFolders, IterationController = new BriveVik.WindowlessComponents.Special.Predefined.Reporting.GeographicLayerIterationController { Layer = areas } };
                string page = Path.Combine(folder, "Gebiete - A.png");
                using (new BriveVik.Easymap.App.Reporting.Subdirectories.EMAutoFileProductionMonitor(report, folder, doc))
                    File.WriteAllText(page, "seite");
                Assert.False(File.Exists(page));
                Assert.Single(Directory.GetFiles(folder, "Gebiete - A.png", SearchOption.AllDirectories));
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        // "Report produzieren" into folders by area: produced twice into the same folder, each page file goes into its
        // area's folder again, replacing the one of the first production.
        [Fact]
        public void AReportProducedAgainIntoItsAreaFoldersReplacesTheFilesThere()
        {
            string folder = Path.Combine(Path.GetTempPath(), "report" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                GeographicLayer areas = InsertMap(doc.ActivePage.MapContainer.Zeichenflaeche, folder);
                var report = new EMSimpleReport { IterationController = new BriveVik.WindowlessComponents.Special.Predefined.Reporting.GeographicLayerIterationController { Layer = areas } };
                string page = Path.Combine(folder, "Gebiete - A.png");
                foreach (string content in new[] { "erste", "zweite" })
                {
                    File.WriteAllText(page, content);
                    var sorter = new BriveVik.Easymap.App.Reporting.Subdirectories.SubdirectorySorter(report, doc);
                    sorter.AddCreatedFile(page, 0);
                    sorter.FileProductionComplete();
                }
                Assert.False(File.Exists(page));
                string sorted = Assert.Single(Directory.GetFiles(folder, "Gebiete - A.png", SearchOption.AllDirectories));
                Assert.Equal("zweite", File.ReadAllText(sorted));
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }
    }
}
