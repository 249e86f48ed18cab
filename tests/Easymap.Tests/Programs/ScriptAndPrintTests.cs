using System;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class ScriptAndPrintTests
    {
        /// <summary>
        /// The licence check stays in force (EMApplication.CreateDoc throws without a licence under the
        /// test host); the document is made by the step the application runs once the check has
        /// passed: a new main window with a new document (EMApplication.CreateInNewForm).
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

        private static void Close(EMDocument doc)
        {
            EMApplication.Current.CloseDocument(doc, false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>The document's IronPython host (its constructor is internal to the application).</summary>
        private static EMScriptingHost NewScriptingHost(EMDocument doc)
        {
            ConstructorInfo ctor = typeof(EMScriptingHost).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EMDocument) }, null);
            return (EMScriptingHost)ctor.Invoke(new object[] { doc });
        }

        [Fact]
        public void PythonScriptWritesADocumentVariableFromTheSheetItRunsOn()
        {
            EMDocument doc = NewDocument();
            // The add-in facade answers the host's QueryScriptingObject with the add-in wrappers
            // ("Document", "Application", "Me"), as it does for every add-in the program loads.
            Assert.NotNull(Easymap.AddIn.Application.Current);
            EMScriptingHost host = NewScriptingHost(doc);
            try
            {
                MapView page = doc.FindTypedObject(typeof(MapView), false).Cast<MapView>().First();
                int sheets = doc.FindTypedObject(typeof(MapView), false).Count();
                string script =
                    "n = 0\n" +
                    "for s in Document.Sheets:\n" +
                    "    n = n + 1\n" +
                    "Document.DocumentVariables['Bericht'] = Me.Caption + ':' + str(n * 7)\n";
                host.Execute(script, page);
                Assert.Equal(page.Caption + ":" + (sheets * 7), doc.DocumentProperties.GetVariable("Bericht"));

                // The scope of a context keeps the script's variables; an expression returns its value.
                object result = host.Execute("n * 3 + len(Document.DocumentVariables['Bericht'])", page);
                Assert.Equal(sheets * 3 + (page.Caption + ":" + (sheets * 7)).Length, Convert.ToInt32(result));
            }
            finally
            {
                host.Dispose();
                Close(doc);
            }
        }

        /// <summary>
        /// Closes every dialog shown while the test runs (the preview, or the error a failed print shows in the
        /// started program), so that a failure ends the test instead of waiting for a click.
        /// </summary>
        private static Timer CloseDialogs()
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.Close(); };
            timer.Start();
            return timer;
        }

        /// <summary>The main window's print document, as the print dialog leaves it with "print to file"; the print command line then prints.</summary>
        private static int PrintToFile(EMDocument doc, string target)
        {
            var printDocument = (PrintDocument)doc.Form.GetType().GetProperty("PrintDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
            printDocument.PrinterSettings.PrintToFile = true;
            printDocument.PrinterSettings.PrintFileName = target;
            EMApplication.Current.CommandLineHandlers["print"].Invoke(null, new EMCommandLineHandlerArgs("print", new string[0]));
            return File.Exists(target) ? Regex.Matches(File.ReadAllText(target), "^%%Page:", RegexOptions.Multiline).Count : 0;
        }

        [Fact]
        public void PrintingInTheStartedProgramDrawsItsPage()
        {
            string target = Path.Combine(Path.GetTempPath(), "print" + Guid.NewGuid().ToString("N") + ".ps");
            EMDocument doc = NewDocument();
            bool interactive = GlobalConfig.UserInteractiveExclusive;
            try
            {
                // With a user at the screen a draw looks for Escape to stop it.
                GlobalConfig.UserInteractiveExclusive = true;
                using (CloseDialogs())
                    Assert.Equal(1, PrintToFile(doc, target));
            }
            finally
            {
                GlobalConfig.UserInteractiveExclusive = interactive;
                Close(doc);
                File.Delete(target);
            }
        }

        [Fact]
        public void APrintedTextHasItsSizeAndPlaceOnPaper()
        {
            string target = Path.Combine(Path.GetTempPath(), "print" + Guid.NewGuid().ToString("N") + ".ps");
            EMDocument doc = NewDocument();
            try
            {
                // A text element on the sheet, 2 cm from its left edge and 3 cm from its top.
                var factory = new TextFactory();
                factory.AddPropertySetter("Text", "Textprobe Hg");
                var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
                Assert.True(factory.CreateAndInsert(sheet));
                EMTextElement text = sheet.FindByType<EMTextElement>(false).Single();
                text.Location = text.Location.Translate(2, 3);
                using (CloseDialogs())
                    Assert.Equal(1, PrintToFile(doc, target));
                // The page's one text in the PostScript: its font's size and the start of its baseline, in points.
                Match tm = Regex.Match(File.ReadAllText(target), @"^(-?[\d.]+) 0 0 -[\d.]+ (-?[\d.]+) -?[\d.]+ Tm$", RegexOptions.Multiline);
                Assert.Equal(text.Font.GetCoordsFontInPoints(text).Size, float.Parse(tm.Groups[1].Value, CultureInfo.InvariantCulture), 0);
                Assert.InRange(float.Parse(tm.Groups[2].Value, CultureInfo.InvariantCulture), 2 / 2.54 * 72 - 3, 2 / 2.54 * 72 + 3);
            }
            finally
            {
                Close(doc);
                File.Delete(target);
            }
        }

        [Fact]
        public void APrintedLineIsAsWideOnPaperAsItsPen()
        {
            string target = Path.Combine(Path.GetTempPath(), "easymap-test-printed-line", "print.ps");
            EMDocument doc = NewDocument();
            try
            {
                // An area colouring with its legend, whose frame is 1 pt (0.0353 cm) wide; the map's outlines are thinner.
                Easymap.Tests.Components.LegendUndoTests.AreaColouringWithLegend(doc, Path.GetDirectoryName(target));
                using (CloseDialogs())
                    Assert.Equal(1, PrintToFile(doc, target));
                // The widths the PostScript strokes with, in points: none wider than that frame.
                string printed = File.ReadAllText(target);
                var widths = Regex.Matches(printed, @"^([\d.]+) w$", RegexOptions.Multiline).Cast<Match>().Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
                Assert.NotEmpty(widths);
                Assert.All(widths, w => Assert.InRange(w, 0, 1.01f));
                // The outlines, thinner than 1 pt, are one pixel of the printer's resolution wide (72/300 pt at 300 dpi) as in
                // an export at that resolution: filled as four-cornered shapes that thin, not stroked 1 pt wide.
                var thinnest = Regex.Matches(printed, @"^(\S+) (\S+) m (\S+) (\S+) l (\S+) (\S+) l \S+ \S+ l h$", RegexOptions.Multiline).Cast<Match>().Select(m =>
                {
                    float[] c = m.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
                    return Math.Min(Math.Abs(c[2] - c[0]) + Math.Abs(c[3] - c[1]), Math.Abs(c[4] - c[2]) + Math.Abs(c[5] - c[3]));
                });
                Assert.Contains(thinnest, side => side > 0.1f && side < 0.5f);
            }
            finally
            {
                Close(doc);
                Directory.Delete(Path.GetDirectoryName(target), true);
            }
        }

        [Fact]
        public void PrintingAfterThePreviewPrintsThePage()
        {
            string target = Path.Combine(Path.GetTempPath(), "print" + Guid.NewGuid().ToString("N") + ".ps");
            EMDocument doc = NewDocument();
            try
            {
                // Datei > Druckvorschau, the preview closed again.
                var preview = (Command)doc.Form.GetType().GetField("cmdFilePrintPreview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                using (CloseDialogs())
                {
                    preview.ExecuteAsync(doc.Form).Wait();
                    Assert.Equal(1, PrintToFile(doc, target));
                }
            }
            finally
            {
                Close(doc);
                File.Delete(target);
            }
        }

        [Fact]
        public void ThePrintDialogsPreviewShowsItsPageAndZoom()
        {
            EMDocument doc = NewDocument();
            string page = null, pages = null, zoom = null;
            bool previewed = false;
            int ticks = 0;
            // Datei > Drucken, Vorschau: the preview's toolbar read once it has painted, then both dialogs closed.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var preview = Application.OpenForms.OfType<BriveVik.Common.Controls.PrintDialogs.ExtendedPrintPreviewDialog>().FirstOrDefault();
                if (preview != null)
                {
                    ToolStrip bar = preview.Controls.OfType<ToolStrip>().Single();
                    page = bar.Items["tfPage"].Text;
                    pages = bar.Items["labelMaxPages"].Text;
                    zoom = bar.Items["cbPercents"].Text;
                    if (page != "" || ++ticks > 20)
                        preview.Close();
                    return;
                }
                Form print = Application.OpenForms.OfType<BriveVik.Easymap.App.Printing.Dialogs.EMPrintDialog>().FirstOrDefault();
                if (print == null)
                    return;
                if (previewed)
                {
                    print.Close();
                    return;
                }
                // Clicked from the message loop: Mono's timer does not tick while its handler runs.
                previewed = true;
                var previewButton = (Button)print.Controls.Find("btnPreview", true).Single();
                print.BeginInvoke(new Action(previewButton.PerformClick));
            };
            try
            {
                timer.Start();
                var printCommand = (Command)doc.Form.GetType().GetField("cmdFilePrint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                printCommand.ExecuteAsync(doc.Form).Wait();
                Assert.Equal("1", page);
                Assert.Equal("von 1", pages);
                Assert.Equal("100%", zoom);
            }
            finally
            {
                timer.Dispose();
                Close(doc);
            }
        }

        [Fact]
        public void ASheetWiderThanThePaperPrintsEachOfItsPagesOnceFromItsMapView()
        {
            EMDocument doc = NewDocument();
            try
            {
                // The sheet twice as wide as the paper (A4, for a page without a printer's settings), printed by its map view's
                // print document as its Drucken command does; its pages are asked for as the print loop asks, each with an
                // empty clip, so nothing is drawn. A loop that never ends is stopped after 10 pages.
                MapView view = doc.FindTypedObject(typeof(MapView), false).Cast<MapView>().First();
                var sheet = view.MapContainer.Zeichenflaeche;
                var wide = (BriveVik.Common.Printing.DeviceIndependentPageSettings)sheet.LogicalPageSettings.Clone();
                wide.OuterBounds = new BriveVik.Drawing.RectangleF(0, 0, 2 * wide.OuterBounds.Width, wide.OuterBounds.Height);
                sheet.LogicalPageSettings = wide;
                var printDocument = view.CurrentPrintDocument;
                printDocument.Zeichenflaeche = sheet;
                var paper = (PageSettings)printDocument.DefaultPageSettings.Clone();
                paper.PrinterSettings = null;
                printDocument.DefaultPageSettings = paper;
                int printed = 0;
                using (var bitmap = new System.Drawing.Bitmap(10, 10))
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.SetClip(System.Drawing.Rectangle.Empty);
                    printDocument.DoBeginPrint(printDocument, new PrintEventArgs());
                    PrintPageEventArgs page;
                    do
                    {
                        var query = new QueryPageSettingsEventArgs((PageSettings)printDocument.DefaultPageSettings.Clone());
                        printDocument.DoQueryPageSettings(printDocument, query);
                        page = new PrintPageEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 827, 1169), new System.Drawing.Rectangle(0, 0, 827, 1169), query.PageSettings);
                        printDocument.DoPrintPage(printDocument, page);
                    }
                    while (page.HasMorePages && ++printed < 10);
                }
                Assert.InRange(printDocument.PageCount, 2, 9);
                Assert.Equal(printDocument.PageCount, printed + 1);
            }
            finally
            {
                Close(doc);
            }
        }

        [Fact]
        public void PrintingASheetKeepsItsOwnPhysicalPageSettings()
        {
            string target = Path.Combine(Path.GetTempPath(), "print" + Guid.NewGuid().ToString("N") + ".ps");
            EMDocument doc = NewDocument();
            try
            {
                // The sheet's own physical page settings, then all sheets printed to a file by the main window's print
                // document: the print swaps the printer's settings in for a sheet and puts the sheet's own back.
                MapView view = doc.FindTypedObject(typeof(MapView), false).Cast<MapView>().First();
                var sheet = view.MapContainer.Zeichenflaeche;
                var own = (BriveVik.Common.Printing.DeviceIndependentPageSettings)sheet.LogicalPageSettings.Clone();
                sheet.PhysicalPageSettings = own;
                var printDocument = (BriveVik.Easymap.App.Printing.MultiMapViewPrintDocument)doc.Form.GetType().GetProperty("PrintDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                printDocument.Document = doc;
                printDocument.EMPrintRange = BriveVik.Easymap.App.Printing.EMPrintRange.AllViews;
                printDocument.PrinterSettings.PrintToFile = true;
                printDocument.PrinterSettings.PrintFileName = target;
                using (CloseDialogs())
                    printDocument.Print();
                Assert.True(File.Exists(target));
                Assert.Same(own, sheet.PhysicalPageSettings);
            }
            finally
            {
                Close(doc);
                File.Delete(target);
            }
        }

        [Fact]
        public void PrintCommandPrintsEverySheetToAFile()
        {
            string target = Path.Combine(Path.GetTempPath(), "print" + Guid.NewGuid().ToString("N") + ".ps");
            EMDocument doc = NewDocument();
            try
            {
                doc.CreateMapView();
                // "Insert map" on the first sheet: one area filled in a colour of its own by an SLD.
                string map = Path.Combine(Path.GetTempPath(), "easymap-test-printmap.geojson");
                File.WriteAllText(map, @"{""type"":""FeatureCollection"",""features"":[{""type"":""Feature"",""properties"":{},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[10,48],[10,50],[8,50],[8,48]]]}}]}");
                MapView view = doc.FindTypedObject(typeof(MapView), false).Cast<MapView>().First();
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + map).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                GeographicArea area = view.MapContainer.Zeichenflaeche.Childs.OfType<GeographicArea>().Single();
                area.Childs.OfType<GeographicLayer>().Select(l => l.LogicalLayer).OfType<PolygonLayer>().Single().SetSldStyleDefinition(
                    @"<StyledLayerDescriptor version=""1.0.0"" xmlns=""http://www.opengis.net/sld""><NamedLayer><Name>a</Name><UserStyle><FeatureTypeStyle><Rule><PolygonSymbolizer><Fill><CssParameter name=""fill"">#336699</CssParameter></Fill></PolygonSymbolizer></Rule></FeatureTypeStyle></UserStyle></NamedLayer></StyledLayerDescriptor>");
                view.ZoomAll();
                int sheets = doc.FindTypedObject(typeof(MapView), false).Count();
                Assert.Equal(2, sheets);
                // The main window's print document, as the print dialog leaves it with "print to file".
                var printDocument = (PrintDocument)doc.Form.GetType().GetProperty("PrintDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.Form);
                printDocument.PrinterSettings.PrintToFile = true;
                printDocument.PrinterSettings.PrintFileName = target;
                PaperSize paper = printDocument.PrinterSettings.DefaultPageSettings.PaperSize;

                EMApplication.Current.CommandLineHandlers["print"].Invoke(null, new EMCommandLineHandlerArgs("print", new string[0]));

                // One PostScript page per sheet, each painted over the whole paper (points, 1/72 inch;
                // the paper size is in 1/100 inch).
                string ps = File.ReadAllText(target);
                MatchCollection pages = Regex.Matches(ps, @"^%%PageBoundingBox: (-?\d+) (-?\d+) (-?\d+) (-?\d+)", RegexOptions.Multiline);
                Assert.Equal(sheets, pages.Count);
                foreach (Match page in pages)
                {
                    int width = int.Parse(page.Groups[3].Value) - int.Parse(page.Groups[1].Value);
                    int height = int.Parse(page.Groups[4].Value) - int.Parse(page.Groups[2].Value);
                    Assert.InRange(width, paper.Width * 72 / 100 - 3, paper.Width * 72 / 100 + 3);
                    Assert.InRange(height, paper.Height * 72 / 100 - 3, paper.Height * 72 / 100 + 3);
                }
                // The first sheet's map is on its page in the area's colour (PostScript "r g b rg").
                Assert.Contains("0.2 0.4 0.6 rg", ps);

                // print [Blatt]: the sheet named by its caption, as the user sees it, is printed alone.
                EMApplication.Current.CommandLineHandlers["print"].Invoke(null, new EMCommandLineHandlerArgs("print", new[] { view.Caption }));
                Assert.Single(Regex.Matches(File.ReadAllText(target), "^%%PageBoundingBox", RegexOptions.Multiline).Cast<Match>());
            }
            finally
            {
                Close(doc);
                File.Delete(target);
            }
        }
    }
}
