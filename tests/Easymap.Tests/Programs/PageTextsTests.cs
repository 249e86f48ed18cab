/*
 * Tests that build the program's property pages, its B2B import dialog and its licence checks,
 * then inspect the controls, the painted screen and the exceptions they produce. All flattens a
 * control tree, and every UI test searches it by type or by control name. The palette and B2B
 * tests use a WinForms Timer whose Tick handler inspects and closes the drop-down or dialog while
 * the call that opened it is still running, so the assertions after that call see what the handler
 * stored. The licence tests each write a temporary file, hand it to the licence manager and delete
 * it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.InstallManagement;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class PageTextsTests
    {
        /// <summary>
        /// Yields every descendant, not the parent itself, in depth-first pre-order: each child
        /// comes right before its own descendants. For a parent with child A, whose child is B, the
        /// result is A, B.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void PropertyPagesShowTheNamesOfTheirRowsAndCategories()
        {
            // The pages as the program makes them: the classification editor's Vorgegeben, proportional and uniform
            // pages, the placement command's page and the Boston grid's page.
            var pages = new Control[] { new BriveVik.Classify.WinForms.TabbedEditCtrl.DirectKlassifizierungCtrl(), new BriveVik.Classify.WinForms.TabbedEditCtrl.ProportionalKlassifizierung(),
                new BriveVik.Classify.WinForms.TabbedEditCtrl.UniformKlassifizierungCtrl(), new BriveVik.Easymap.App.ControlUI.CommonCommands.PageAttachPlacementSettings(),
                new BriveVik.Maps.Analysis.PropertyPages.PageBostonGrid() };
            using (var form = new Form())
            {
                form.Controls.AddRange(pages);
                form.Show();
                Application.DoEvents();
                foreach (Control page in pages)
                {
                    // Each row's caption (a category's after its ▼/► sign) beside its value.
                    var captions = All(page).OfType<SettingsGrid>().SelectMany(All).Where(c => c.GetType().Name == "Row")
                        .Select(r => r.Controls.OfType<Label>().First().Text.TrimStart('▼', '►', ' ')).ToArray();
                    // The page's type name is the failure message, so a page with no rows is named
                    // in the output.
                    Assert.True(captions.Length > 0, page.GetType().Name);
                    // A caption made only of the ▼/► sign and spaces trims to "" and fails here.
                    Assert.All(captions, c => Assert.NotEqual("", c));
                }
                // Only the first page, the Vorgegeben page, is checked for a HorizontalRule, and
                // it must have exactly one.
                Assert.Equal("Vorkommende Farben", All(pages[0]).OfType<HorizontalRule>().Single().Text);
            }
        }

        // The Farbe row of a colour classification's page: its "..." drops the palette down as the program does (themed),
        // its 40 cells show their colours (all drew the button colour) and a click on the red cell sets red.
        [Fact]
        public void TheColourPalettesCellsShowTheirColoursAndAClickSetsThatColour()
        {
            // The COLOR feature and an empty Klassifizierung give the page the Farbe row that the
            // test clicks below.
            var page = new BriveVik.Classify.WinForms.TabbedEditCtrl.UniformKlassifizierungCtrl { EditedFeature = BriveVik.Classify.EditedFeature.COLOR, Klassifizierung = new BriveVik.Classify.Klassifizierung() };
            var cells = new List<Color>();
            using (var form = new Form())
            using (var timer = new Timer { Interval = 200 })
            {
                form.Controls.Add(page);
                form.Show();
                Application.DoEvents();
                timer.Tick += (s, e) =>
                {
                    // Returns until a BrushPicker appears in some open form, because the timer can
                    // tick before the palette has dropped down.
                    var picker = Application.OpenForms.Cast<Form>().SelectMany(All).OfType<BriveVik.Common.Controls.TypeEditors.Controls.BrushPicker>().FirstOrDefault();
                    if (picker == null)
                        return;
                    // The timer is stopped before the click so the handler cannot add the cells a
                    // second time on a later tick.
                    timer.Stop();
                    // Only buttons whose grandparent is the picker count as palette cells, so
                    // other buttons inside the picker are left out.
                    var palette = All(picker).OfType<Button>().Where(b => b.Parent.Parent == picker).ToList();
                    cells.AddRange(palette.Select(b => b.BackColor));
                    // Cell 16 is the one the test expects to be red.
                    palette[16].PerformClick();
                };
                timer.Start();
                var row = All(page).Where(c => c.GetType().Name == "Row").Single(r => r.Controls.OfType<Label>().First().Text == "Farbe");
                row.Controls.OfType<Button>().Single().PerformClick();
                // The value is read back from the grid item named Farbe, after PerformClick has
                // returned and the handler has clicked the cell.
                var value = (BriveVik.Drawing.SolidBrush)All(page).OfType<SettingsGrid>().Single().GridItems.Cast<SettingsGridItem>().Single(i => i.PropertyName == "Farbe").PropertyValue;

                // 40 distinct ARGB values means each cell has its own colour; if every cell drew
                // the button colour, the count would be 1.
                Assert.Equal(40, cells.Select(c => c.ToArgb()).Distinct().Count());
                Assert.Equal(Color.Red.ToArgb(), cells[16].ToArgb());
                Assert.Equal(Color.Red.ToArgb(), value.Color.ToArgb());
            }
        }

        /// <summary>
        /// Daten > Importieren, B2B-Auswahl without a licence: the service refuses and the page shows why. Each tick of a
        /// timer hands the page's dialog to look, the count of ticks beside it, until it answers true; the dialog then closes.
        /// </summary>
        private static void OnTheB2BPage(Func<Form, int, bool> look)
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reuses the running application when there is one and creates it only otherwise.
            var doc = (EMDocument)create.Invoke(EMApplication.Current ?? EMApplication.Create(), new object[] { new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true), false, true });
            var form = (Form)doc.Form;
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            try
            {
                timer.Tick += (s, e) =>
                {
                    // Any visible open form other than the document's own window is taken as the
                    // page's dialog.
                    var dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                    // ticks counts only ticks on which a dialog is open, so look is first called
                    // on the fifth such tick, about a second after the dialog appears, and then on
                    // every tick until it returns true.
                    if (dlg == null || ++ticks < 5 || !look(dlg, ticks))
                        return;
                    timer.Stop();
                    dlg.Close();
                };
                timer.Start();
                // The command class is looked up by name in the application's assembly, and
                // CreateInstance with true also accepts a non-public constructor.
                Type command = typeof(EMApplication).Assembly.GetType("BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.CommandImportB2BSelect");
                var import = (Command)Activator.CreateInstance(command, true);
                command.GetProperty("Document").SetValue(import, doc);
                import.ExecuteAsync(form).Wait();
            }
            finally
            {
                // The timer is disposed before the document is closed, so no later tick looks for
                // a dialog.
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void TheB2BPagesMessageStandsWholeInItsPanelWithNochmalBelow()
        {
            Rectangle panel = Rectangle.Empty, text = Rectangle.Empty, again = Rectangle.Empty;
            int textHeight = 0, darkPixels = 0;
            string message = null;
            OnTheB2BPage((dlg, ticks) =>
            {
                Control label = All(dlg).Single(c => c.Name == "ErrorText");
                message = label.Text;
                panel = label.Parent.ClientRectangle;
                text = label.Bounds;
                textHeight = label.PreferredSize.Height;
                again = All(dlg).Single(c => c.Name == "Nochmal").Bounds;
                // Painted on the screen: the message's dark letters within the panel.
                Rectangle seen = Rectangle.Intersect(text, panel);
                using (var shot = new Bitmap(seen.Width, seen.Height))
                {
                    using (var g = Graphics.FromImage(shot))
                        g.CopyFromScreen(label.Parent.PointToScreen(seen.Location), Point.Empty, seen.Size);
                    // Walks index i across the whole shot, with x = i % width and y = i / width;
                    // with a width of 100, i = 250 is pixel (50, 2). Pixels with brightness below
                    // 0.3 count as dark.
                    darkPixels = Enumerable.Range(0, shot.Width * shot.Height).Count(i => shot.GetPixel(i % shot.Width, i / shot.Width).GetBrightness() < 0.3);
                }
                return true;
            });

            Assert.Contains("Bitte prüfen Sie die Internetverbindung und Ihre Zugangsdaten.", message);
            Assert.True(panel.Contains(text) && text.Height >= textHeight, text + " in " + panel);
            // The label's horizontal centre must lie within 4 pixels of the panel's; a label at
            // left 50 with width 200 in a 300-wide panel gives 150 - 150 = 0.
            Assert.InRange(text.Left + text.Width / 2 - panel.Width / 2, -4, 4);
            Assert.True(again.Top >= text.Bottom && panel.Contains(again), again + " below " + text);
            // Some dark pixels prove the letters were painted, and fewer than a third of the
            // label's area rules out a solid dark block.
            Assert.True(darkPixels > 0 && darkPixels < text.Width * text.Height / 3, darkPixels + " dark pixels");
        }

        [Fact]
        public void TheB2BPagesMessageStaysCentredAfterAClickOnNochmal()
        {
            Rectangle panel = Rectangle.Empty, text = Rectangle.Empty, again = Rectangle.Empty;
            int waits = 0;
            // Nochmal clicked with the mouse (the display's own press and release), the page looked at a while later.
            OnTheB2BPage((dlg, ticks) =>
            {
                Control label = All(dlg).Single(c => c.Name == "ErrorText"), nochmal = All(dlg).Single(c => c.Name == "Nochmal");
                // The click is made only once, on the first call, which comes at tick 5.
                if (ticks == 5)
                {
                    // Counts how often the text changes to "Bitte warten..."; the test expects
                    // exactly one such change for the single click.
                    label.TextChanged += (o, a) => waits += label.Text == "Bitte warten..." ? 1 : 0;
                    // The centre of Nochmal in screen coordinates, where the X pointer is moved
                    // before the press and release.
                    Point p = nochmal.PointToScreen(new Point(nochmal.Width / 2, nochmal.Height / 2));
                    IntPtr display = XOpenDisplay(null);
                    XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                    // Button 1 is pressed and then released, each with a 50 ms delay, as a real
                    // click on the display.
                    XTestFakeButtonEvent(display, 1, true, 50);
                    XTestFakeButtonEvent(display, 1, false, 50);
                    XCloseDisplay(display);
                }
                panel = label.Parent.ClientRectangle;
                text = label.Bounds;
                again = nochmal.Bounds;
                // Returning false until tick 12 keeps the bounds updating, so the asserted values
                // are those taken about 1.4 s after the click (7 ticks of 200 ms).
                return ticks >= 12;
            });

            Assert.Equal(1, waits);
            Assert.InRange(text.Left + text.Width / 2 - panel.Width / 2, -4, 4);
            // Nochmal must lie below the message and inside its horizontal extent.
            Assert.True(panel.Contains(text) && again.Top >= text.Bottom && again.Left > text.Left && again.Right < text.Right, again + " below " + text);
        }

        /// <summary>
        /// The X11 and XTest libraries are loaded by name at call time, so this test runs only
        /// where they and an X display are available.
        /// </summary>
        [DllImport("libX11")]
        internal static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11")]
        internal static extern int XCloseDisplay(IntPtr display);

        [DllImport("libXtst.so.6")]
        internal static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);

        [DllImport("libXtst.so.6")]
        internal static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);

        [Fact]
        public void AnUnsignedLicenceKeyIsRefusedWithAGermanMessage()
        {
            // The random Guid in the name keeps separate runs from writing the same file.
            string file = Path.Combine(Path.GetTempPath(), "unsigned" + Guid.NewGuid().ToString("N") + ".lic");
            // A key with a License element and no signature, which the manager must refuse as
            // unsigned.
            File.WriteAllText(file, "<LicKey><License Guid=\"" + Guid.NewGuid() + "\" /></LicKey>");
            try
            {
                // The licence manager reading a key file, as for its single user and network modes.
                var ex = Assert.Throws<InvalidLicXException>(() => ClientLicenseManager.App.Current.ReadLicFile(file));
                Assert.Equal("Der Lizenzschlüssel ist nicht signiert.", ex.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Netzwerklizenz with an "EasyMap 10.0.licx" that is no XML: the licence manager refuses it with its own message.
        [Fact]
        public void ALicenceFileThatIsNoXmlIsRefusedWithTheProgramsMessage()
        {
            string file = Path.Combine(Path.GetTempPath(), "junk" + Guid.NewGuid().ToString("N") + ".licx");
            File.WriteAllText(file, "kein XML");
            try
            {
                // The check of the file that Weiter (SetMultiuser), the single user mode and the start all run.
                var check = typeof(ClientLicenseManager.App).GetMethod("LoadAndValidateLicX", BindingFlags.NonPublic | BindingFlags.Instance);
                // Invoke wraps what the private method throws in a TargetInvocationException, so
                // the licence manager's own exception and its message are read from
                // InnerException.
                var ex = Assert.Throws<TargetInvocationException>(() => check.Invoke(ClientLicenseManager.App.Current, new object[] { file, null }));
                Assert.IsType<InvalidLicXException>(ex.InnerException);
                Assert.StartsWith("Die Lizenzdatei ist ungültig.", ex.InnerException.Message);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
