/*
 * Drives the wizard dialog and several wizard-based dialogs, pages and controls through WinForms,
 * asserting which page is active, what a control holds or where it lies. Each test builds a form
 * or page, then clicks buttons, sets selections or raises protected event methods by reflection. A
 * call that blocks in a modal loop is driven by a WinForms timer. Its Tick handler finds the open
 * form in Application.OpenForms, reads or clicks what it needs and ends the dialog so the call
 * returns. Descendants and Labels walk a control tree recursively to reach nested controls.
 */
using System.Linq;
using BriveVik.Common.Controls.Wizard;
using Xunit;

namespace Easymap.Tests.Controls
{
    /// <summary>
    /// Keeps no state between tests. Each test creates and disposes its own forms, except the
    /// finger-mode test, which changes the process-wide UIInputSettings instance and sets it back
    /// to Mouse in finally.
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// A three-page wizard whose middle page can veto leaving it: while refuse is true its
        /// ValidatingPage handler cancels, so Next stays on that page. Once refuse is false, Next
        /// reaches the third page, and GoBack then returns to the middle one.
        /// </summary>
        [Fact]
        public void WizardGoesNextAndBackAndAPageCanRefuseToGoOn()
        {
            using (var dialog = new WizardDialog())
            {
                var first = new WizardPage();
                var second = new WizardPage();
                var third = new WizardPage();
                // Captured by the lambda, so changing it between clicks changes the handler's
                // answer without subscribing again.
                bool refuse = true;
                second.ValidatingPage += (s, e) => e.Cancel = refuse;
                dialog.AddPage(first);
                dialog.AddPage(second);
                dialog.AddPage(third);
                dialog.Show();

                // Right after Show the first added page is expected to be active.
                Assert.Same(first, dialog.ActivePage);
                dialog.NextButton.PerformClick();
                Assert.Same(second, dialog.ActivePage);

                // Second click: the handler sets e.Cancel, so the wizard is expected to stay on
                // the second page.
                dialog.NextButton.PerformClick();
                Assert.Same(second, dialog.ActivePage);

                refuse = false;
                dialog.NextButton.PerformClick();
                Assert.Same(third, dialog.ActivePage);

                // GoBack reports a move with true; the Skip test below expects false when no
                // earlier page can be shown.
                Assert.True(dialog.GoBack());
                Assert.Same(second, dialog.ActivePage);
                dialog.Close();
            }
        }

        // A page put in place of another through Pages[i] is the one the wizard then shows, where it showed nothing.
        [Fact]
        public void APageReplacedInThePagesIsTheOneShown()
        {
            using (var dialog = new WizardDialog())
            {
                var first = new WizardPage();
                var replacement = new WizardPage();
                dialog.AddPage(first);
                dialog.AddPage(new WizardPage());
                // Assigned through the Pages indexer after AddPage, so navigation is expected to
                // use whatever page the list holds at that index when it gets there.
                dialog.Pages[1] = replacement;
                dialog.Show();

                dialog.NextButton.PerformClick();
                Assert.Same(replacement, dialog.ActivePage);
                // FindForm returning the dialog shows the replacement was parented into the
                // dialog's control tree, not only listed; Visible shows it is on screen.
                Assert.Same(dialog, replacement.FindForm());
                Assert.True(replacement.Visible);
                dialog.Close();
            }
        }

        // Kartenmappe freigeben: the login page marks itself Skip once Weiter is pressed, so Zurück from "Art der
        // Veröffentlichung" passes over it as Weiter does (it went back to it, where Weiter and Zurück were off).
        [Fact]
        public void BackPassesOverAPageMarkedSkipOnceDone()
        {
            using (var dialog = new WizardDialog())
            {
                var login = new WizardPage();
                var type = new WizardPage();
                var settings = new WizardPage();
                // Skip is set only when Next is pressed on the login page, so the page is not
                // passed over on the way forward from it, only afterwards.
                login.NextPressed += (s, e) => login.Skip = true;
                dialog.AddPage(login);
                dialog.AddPage(type);
                dialog.AddPage(settings);
                dialog.Show();
                // Back has no property on the dialog here, so it is found by control name,
                // searching nested controls.
                var back = (System.Windows.Forms.Button)dialog.Controls.Find("btnBack", true)[0];

                // Trace: the first Next goes from login to type and marks login Skip, the second
                // goes from type to settings, and Back from settings goes to type.
                dialog.NextButton.PerformClick();
                dialog.NextButton.PerformClick();
                back.PerformClick();
                Assert.Same(type, dialog.ActivePage);
                // With login skipped there is no earlier page to show from type, so Back is
                // expected to be disabled and GoBack to return false and leave type active.
                Assert.False(back.Enabled);
                Assert.False(dialog.GoBack());
                Assert.Same(type, dialog.ActivePage);
                dialog.Close();
            }
        }

        /// <summary>
        /// A page with a minimum height of 3000 pixels: after ResizeToPreferredSize the dialog's
        /// height must lie between 1 and the primary screen's working-area height, so it is held to
        /// the screen rather than sized to the page.
        /// </summary>
        [Fact]
        public void AWizardWithATallPageStaysOnTheScreen()
        {
            using (var dialog = new WizardDialog())
            {
                dialog.AddPage(new WizardPage { MinimumSize = new System.Drawing.Size(600, 3000) });
                dialog.ResizeToPreferredSize();
                Assert.InRange(dialog.Height, 1, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height);
            }
        }

        /// <summary>
        /// Prompt blocks in a modal loop, and the timer ticks inside it every 200 ms until an
        /// InputBoxDialog is open. The tick then stops the timer, records the single tab page's
        /// text and the Finish button's bounds, and clicks Abbrechen, after which Prompt is
        /// expected to return null.
        /// </summary>
        [Fact]
        public void TheInputBoxShowsItsButtonsWithinItAndNamesItsTab()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            string tab = null;
            System.Drawing.Rectangle ok = System.Drawing.Rectangle.Empty, client = System.Drawing.Rectangle.Empty;
            timer.Tick += (s, e) =>
            {
                var dlg = System.Windows.Forms.Application.OpenForms.OfType<BriveVik.Common.Controls.Wizard.Special.InputBoxDialog>().FirstOrDefault();
                if (dlg == null)
                    return;
                // Stopped before acting, so a later tick cannot handle the same dialog a second
                // time.
                timer.Stop();
                tab = Descendants(dlg).OfType<System.Windows.Forms.TabPage>().Single().Text;
                // Mapping the button's client rectangle to the screen and back into the dialog's
                // client coordinates gives its place in the dialog however deeply it is nested.
                ok = dlg.RectangleToClient(dlg.FinishButton.RectangleToScreen(dlg.FinishButton.ClientRectangle));
                client = dlg.ClientRectangle;
                dlg.AbbrechenButton.PerformClick();
            };
            timer.Start();
            try
            {
                Assert.Null(BriveVik.Common.Controls.Wizard.Special.InputBoxDialog.Prompt(null, "Anordnung speichern", "Name der Anordnung:", ""));
            }
            finally
            {
                // Disposed in finally, so a failing Prompt does not leave the timer ticking into
                // later tests.
                timer.Dispose();
            }
            Assert.Equal("Anordnung speichern", tab);
            // Rectangle.Contains needs the whole button inside the client area; on failure the
            // message shows both rectangles.
            Assert.True(client.Contains(ok), ok + " in " + client);
        }

        // B2B Select with no data selected: the dialog the command asks with before it opens the shop; its link Abbrechen
        // ("Die Auswahl wird nicht gestartet.") cancels, where it returned OK as Weiter does.
        [Fact]
        public void TheB2BStartDialogsAbbrechenLinkCancels()
        {
            // The command type is looked up by full name in the wizard's assembly and created with
            // nonPublic true, so a non-public constructor is accepted.
            var command = System.Activator.CreateInstance(typeof(WizardDialog).Assembly.GetType("BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.CommandStartB2BSelect"), true);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            int ticks = 0;
            // ticks counts only ticks that found a visible wizard. The first clicks the Abbrechen
            // link. A later one finds a dialog the click left open and closes it with Abort, so
            // the invoke returns Abort and the assert fails rather than the test hanging.
            timer.Tick += (s, e) =>
            {
                var dlg = System.Windows.Forms.Application.OpenForms.OfType<WizardDialog>().FirstOrDefault(f => f.Visible);
                if (dlg == null)
                    return;
                // A dialog the link left open is closed with Abort.
                if (ticks++ > 0)
                    dlg.DialogResult = System.Windows.Forms.DialogResult.Abort;
                else
                    Descendants(dlg).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.HeaderText == "Abbrechen").PerformClick();
            };
            timer.Start();
            try
            {
                // HandleNoSelectionShowUI is a non-public instance method invoked with a single
                // null argument; its boxed result must be DialogResult.Cancel.
                var ask = command.GetType().GetMethod("HandleNoSelectionShowUI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Assert.Equal(System.Windows.Forms.DialogResult.Cancel, ask.Invoke(command, new object[] { null }));
            }
            finally
            {
                timer.Dispose();
            }
        }

        // The same dialog shows its links Abbrechen and Weiter whole, each within the dialog.
        [Fact]
        public void TheB2BStartDialogsLinksLieWithinTheDialog()
        {
            var command = System.Activator.CreateInstance(typeof(WizardDialog).Assembly.GetType("BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.CommandStartB2BSelect"), true);
            var links = new System.Collections.Generic.List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            // Each tick that finds a visible wizard records every CommandLink's header. It appends
            // " outside, N px" when the link's bounds, mapped into the dialog's client
            // coordinates, are not wholly inside the client rectangle.
            timer.Tick += (s, e) =>
            {
                var dlg = System.Windows.Forms.Application.OpenForms.OfType<WizardDialog>().FirstOrDefault(f => f.Visible);
                if (dlg == null)
                    return;
                foreach (var link in Descendants(dlg).OfType<BriveVik.Common.Controls.CommandLink>())
                    links.Add(link.HeaderText + (dlg.ClientRectangle.Contains(dlg.RectangleToClient(link.RectangleToScreen(link.ClientRectangle))) ? "" : " outside, " + link.Width + " px"));
                // Setting DialogResult on a modal form ends its modal loop, so the reflective
                // invoke returns.
                dlg.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            };
            timer.Start();
            try
            {
                command.GetType().GetMethod("HandleNoSelectionShowUI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(command, new object[] { null });
                // Only bare names are expected, so a link out of bounds fails here with its width
                // in the list; the order is the one Descendants visits them in.
                Assert.Equal(new[] { "Abbrechen", "Weiter" }, links);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Depth-first, parent before children: each child is yielded, then all of its descendants,
        /// before the next sibling. A control with no children yields nothing.
        /// </summary>
        static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control c)
        {
            foreach (System.Windows.Forms.Control child in c.Controls)
            {
                yield return child;
                foreach (var d in Descendants(child))
                    yield return d;
            }
        }

        /// <summary>
        /// The pages are built without a form. Each label found by Labels must be at least as wide,
        /// within 2 pixels, as TextRenderer measures its text in its font, and the vacation page
        /// must carry a non-empty Caption.
        /// </summary>
        [Fact]
        public void TourPlanningsSettingsPagesShowTheirLabelsWholeAndTheVacationPageItsTitle()
        {
            var employee = new CYRINO.Easymap.Tours.UI.PageSettingsEmployee();
            var customer = new CYRINO.Easymap.Tours.UI.PageSettingsCustomer();
            var vacation = new CYRINO.Easymap.Tours.UI.PageVacation();
            try
            {
                // Every label as the .resx lays it out is as wide as its text; Urlaub... takes its dialog's title from the page.
                foreach (var label in new System.Windows.Forms.Control[] { employee, customer }.SelectMany(Labels))
                    Assert.True(System.Windows.Forms.TextRenderer.MeasureText(label.Text, label.Font).Width <= label.Width + 2, label.Text + ": " + label.Width + " px");
                Assert.False(string.IsNullOrEmpty(vacation.Caption));
            }
            finally
            {
                // No using block owns the pages, so they are disposed in finally even when an
                // assert fails.
                employee.Dispose();
                customer.Dispose();
                vacation.Dispose();
            }
        }

        // Daten importieren: a double click on a provider goes on to that provider's first page, as Weiter does (it went on
        // to the primary key page without a provider, as the double click skipped the page's Next).
        [Fact]
        public void TheImportWizardsProviderDoubleClickedGoesOnToItsFirstPage()
        {
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider();
            // The extra provider is offered through the static QueryAditionalProviders event,
            // which outlives the wizard. It is removed in finally so later wizards in the process
            // do not list it.
            BriveVik.Easymap.App.Dialogs.EMImportWizard.PageChooseDataProvider.QueryAditionalProviderHandler query = (s, e) => e.Providers.Add(provider);
            BriveVik.Easymap.App.Dialogs.EMImportWizard.PageChooseDataProvider.QueryAditionalProviders += query;
            // The try is the using statement's body, so the finally unsubscribes before the wizard
            // is disposed.
            using (var wizard = new BriveVik.Easymap.App.Dialogs.EMImportWizard.EMStdImportWizard())
            try
            {
                wizard.Show();
                // Right after Show the active page is expected to be PageChooseDataProvider; its
                // private lstDataProviders field is read by reflection.
                var list = (System.Windows.Forms.ListView)typeof(BriveVik.Easymap.App.Dialogs.EMImportWizard.PageChooseDataProvider)
                    .GetField("lstDataProviders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(wizard.ActivePage);
                // The item is matched by reference: its Tag must be the very provider object added
                // above.
                list.Items.Cast<System.Windows.Forms.ListViewItem>().First(i => i.Tag == provider).Selected = true;
                // OnDoubleClick is protected on Control, so reflection raises DoubleClick as a
                // real double click on the selected item would.
                typeof(System.Windows.Forms.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(list, new object[] { System.EventArgs.Empty });

                // The double click must both set the wizard's DataProvider and move to that
                // provider's first property page.
                Assert.Same(provider, wizard.DataProvider);
                Assert.Same(provider.PropertyPages[0], wizard.ActivePage);
                wizard.Close();
            }
            finally
            {
                BriveVik.Easymap.App.Dialogs.EMImportWizard.PageChooseDataProvider.QueryAditionalProviders -= query;
            }
        }

        // Daten importieren: on the last page the table's name is that of a table the document has; Fertig stellen stays
        // off (it showed only the error mark and imported a second table of that name), and a new name turns it on again.
        [Fact]
        public void TheImportWizardsLastPageRefusesTheNameOfATableTheDocumentHas()
        {
            // A fixed folder name under the temp path: CreateDirectory does nothing if it exists,
            // and the finally deletes it with its contents.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-import-name");
            System.IO.Directory.CreateDirectory(folder);
            string csv = System.IO.Path.Combine(folder, "Umsatz.csv");
            System.IO.File.WriteAllText(csv, "Gebiet;Umsatz\nA;10\nB;90\nC;50\n");
            // A factory, not one instance, so the document's table and the wizard each get their
            // own provider reading the same file.
            System.Func<BriveVik.Data.Providers.TextDataProvider.TextDataProvider> provider = () => new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                // A table captioned Umsatz is put into the document first, so typing that name on
                // the last page collides with it.
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider()) { Caption = "Umsatz" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);
                using (var wizard = new BriveVik.Easymap.App.Dialogs.EMImportWizard.EMStdImportWizard { Document = doc })
                {
                    wizard.Show();
                    wizard.DataProvider = provider();
                    // The wizard jumps straight to its last page through ActivePage, passing over
                    // the pages in between.
                    var last = (BriveVik.Easymap.App.Dialogs.EMImportWizard.PageFinishImport)wizard.LastPage;
                    wizard.ActivePage = last;
                    var name = (System.Windows.Forms.TextBox)last.Controls.Find("txtTablename", true).Single();

                    // CanFinish is read right after each change: false while the name equals an
                    // existing table's caption, true once it differs.
                    name.Text = "Umsatz";
                    Assert.False(last.CanFinish);
                    name.Text = "Umsatz neu";
                    Assert.True(last.CanFinish);
                    wizard.Close();
                }
            }
            finally
            {
                // The document is closed before its CSV's folder is deleted.
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.IO.Directory.Delete(folder, true);
            }
        }

        // Webseite exportieren: a double click on a design goes on with that design, as Weiter does (it went on with none, and
        // the next page threw on its activation).
        [Fact]
        public void TheWebExportsDesignDoubleClickedIsTheDesignItGoesOnWith()
        {
            // A static path pointing to the HTMLExport folder beside the test binaries, where the
            // designs for the tree are looked up.
            BriveVik.Easymap.HTMLExport.HTMLExport.ApplicationVorlagenPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "HTMLExport");
            // A random title keeps each run's output apart; the output directory is deleted after
            // the dialog, non-recursively.
            var export = new BriveVik.Easymap.HTMLExport.HTMLExport { OutputPathRoot = System.IO.Path.GetTempPath(), Title = "web" + System.Guid.NewGuid().ToString("N") };
            using (var dialog = new WizardDialog())
            {
                var page = new BriveVik.Easymap.HTMLExport.PageChooseDesign(export);
                var next = new WizardPage();
                dialog.AddPage(page);
                dialog.AddPage(next);
                dialog.Show();
                var tree = (System.Windows.Forms.TreeView)page.Controls.Find("treeVorlagen", true).Single();
                tree.SelectedNode = tree.Nodes[0];
                var bounds = tree.SelectedNode.Bounds;
                // The cursor is put over the centre of the selected node before the double click,
                // so a handler that finds the node under the mouse hits this one. Bounds are in
                // the tree's client coordinates, hence PointToScreen.
                System.Windows.Forms.Cursor.Position = tree.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                typeof(System.Windows.Forms.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tree, new object[] { System.EventArgs.Empty });

                // The double click must advance to the next page and leave the export's Design
                // equal to the clicked node's Tag.
                Assert.Same(next, dialog.ActivePage);
                Assert.Same(tree.Nodes[0].Tag, export.Design);
                dialog.Close();
            }
            System.IO.Directory.Delete(export.OutputPath);
        }

        // A page's accordion asked for its preferred size with the height it has (as an auto-sized parent asks) wants
        // the height of its items, not that height on top.
        [Fact]
        public void AnAccordionsPreferredHeightIsThatOfItsItems()
        {
            using (var form = new System.Windows.Forms.Form())
            {
                var accordion = new BriveVik.Common.Controls.Containers.Accordion();
                form.Controls.Add(accordion);
                // One item with a minimum height of 60 gives the accordion a content height to
                // report.
                accordion.Items.Add(new System.Windows.Forms.Panel { Text = "Eins", MinimumSize = new System.Drawing.Size(100, 60) });
                form.Show();

                // Size.Empty asks for the unconstrained preferred size; the second call proposes a
                // height of 1000. Both heights must match, so the proposed height may not be added
                // to that of the items.
                Assert.Equal(accordion.GetPreferredSize(System.Drawing.Size.Empty).Height, accordion.GetPreferredSize(new System.Drawing.Size(200, 1000)).Height);
                form.Close();
            }
        }

        // In the settings grid, a character typed while a value's combo box has the focus picks the first entry whose
        // text starts with it.
        [Fact]
        public void ACharacterTypedIntoTheSettingsGridsComboBoxPicksTheEntryStartingWithIt()
        {
            // The panel is used without a form; its combo box is found by control name among
            // nested controls.
            using (var panel = new BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals.EditPanel())
            {
                var red = new BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals.DropDownEntry { Text = "Rot" };
                var blue = new BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals.DropDownEntry { Text = "Blau" };
                panel.DropDownEntries.Add(red);
                panel.DropDownEntries.Add(blue);
                // Starting on Rot makes a move to Blau visible.
                panel.SelectedEntry = red;
                var combo = panel.Controls.Find("imageComboBox", true).Single();

                // OnKeyPress is protected, so reflection raises KeyPress with 'B' on the combo;
                // only Blau starts with that letter.
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(combo, new object[] { new System.Windows.Forms.KeyPressEventArgs('B') });

                Assert.Same(blue, panel.SelectedEntry);
            }
        }

        // In finger mode a context menu sets its items' spacing each time it opens; opened again, the items keep the
        // spacing they had the first time.
        [Fact]
        public void AContextMenuOpenedAgainInFingerModeKeepsItsItemsSpacing()
        {
            // UIInputSettings.Instance is shared across the process, so the mode is put back to
            // Mouse in finally.
            var input = BriveVik.Common.Controls.HighDPI.UIInputSettings.Instance;
            input.CurrentUIInputMode = BriveVik.Common.Controls.HighDPI.UIInputModes.Finger;
            try
            {
                using (var menu = new BriveVik.Common.Controls.Toolstrips.DefaultSizeContextMenuStrip())
                {
                    var item = new System.Windows.Forms.ToolStripMenuItem("Kopieren");
                    menu.Items.Add(item);
                    // OnOpening is protected on ToolStripDropDown; invoking it runs the menu's
                    // opening logic without showing it. The first call sets the spacing, and the
                    // second must leave Padding and Margin as the first left them.
                    var opening = typeof(System.Windows.Forms.ToolStripDropDown).GetMethod("OnOpening", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    opening.Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });
                    var padding = item.Padding;
                    var margin = item.Margin;

                    opening.Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });

                    Assert.Equal(padding, item.Padding);
                    Assert.Equal(margin, item.Margin);
                }
            }
            finally
            {
                input.CurrentUIInputMode = BriveVik.Common.Controls.HighDPI.UIInputModes.Mouse;
            }
        }

        // The symbol image dialog with a picture file chosen reads the file once; it read it again at each look at the
        // image, each copy keeping the file open.
        [Fact]
        public void TheImageDialogReadsItsChosenPictureFileOnce()
        {
            // A 4 by 4 PNG under a unique temp name; the bitmap is disposed at once, so the test
            // holds no handle on the file.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".png");
            using (var picture = new System.Drawing.Bitmap(4, 4))
                picture.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            try
            {
                using (var dialog = new BriveVik.Common.Graphics.TransparentImage.UI.TransparentImageDlg())
                {
                    dialog.FileName = file;
                    // Two reads of CurrentImage must return the same object, so the file is read
                    // once and the image kept.
                    Assert.Same(dialog.CurrentImage, dialog.CurrentImage);
                }
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        // The layer choice page (Automatische Platzierung, Elemente ausrichten) with a component that shows no icon, added
        // checked: it is checked and chosen.
        [Fact]
        public void AComponentWithoutAnIconAddedCheckedToTheLayerChoiceIsChosen()
        {
            using (var page = new BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents.PageSelectWindowlessComponents())
            {
                var layer = new BriveVik.Common.ComponentModel.LTComponent { Caption = "Ebene" };
                // true adds the component checked; Selection must then hold exactly that
                // component.
                page.AddComponent(layer, true);
                Assert.Same(layer, page.Selection.Single());
            }
        }

        /// <summary>
        /// Collects labels depth-first without looking inside a Label's own children; every other
        /// control is searched recursively. A control with no children yields nothing.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Label> Labels(System.Windows.Forms.Control control)
        {
            return control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => c is System.Windows.Forms.Label l ? new[] { l } : Labels(c));
        }
    }
}
