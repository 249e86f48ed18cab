using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher;
using BriveVik.Easymap.Publisher.Args;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Login;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using CYRINO.Easymap.Tours;
using CYRINO.Easymap.Tours.Data;
using EasyView.Api.V1;
using EasyViewPortal;
using XServer;
using Xunit;

namespace Easymap.Tests.Programs
{
    /// <summary>
    /// The add-ins' jobs against the local stand-ins of their servers. The licence check of the program stays: the tests
    /// begin behind it with the document the program creates after the check (EMApplication.CreateInNewForm).
    /// </summary>
    public class AddInServiceTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // The new empty workbook in a new main window, the step EMApplication runs once its licence check has passed
        // (CreateInNewForm); the check itself stays in force and is not passed here.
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

        private static EMDocument Open(string file)
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Current, new object[] { new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, file), false), false, false });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void AWorkbookPublishedToThePortalIsStoredAndListed()
        {
            const string user = "anna.berg@example.org";
            const string password = "Kartenmappe-2026";
            string folder = NewFolder();
            EMDocument doc = NewDocument();
            try
            {
                // The portal knows the account by the password the add-in encrypts before sending it.
                using (var portal = new LocalEasyViewPortal(FreePort(), Path.Combine(folder, "portal"), user, AccessTokenModel.EncryptPassword(password)))
                using (var management = new Management(doc))
                {
                    var credentials = new Credentials { Server = portal.BaseUrl, Username = user, Password = password, SavePassword = true };
                    management.Credentials = credentials;
                    Assert.Equal(DialogResult.OK, management.Authenticate(credentials, null, null));
                    Assert.True(credentials.IsLoggedIn);

                    // The package as the wizard makes it from a workbook with a map: its tree of views, the reopened
                    // copy of the workbook, then the copy saved as workbook.empxs with the workbook info beside it.
                    Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                    management.Document = doc;
                    management.CurrentWbInfoModel = management.SurrogateSettings.GenerateSurrogates(doc, management, "");
                    // The copy as CreateDocumentCopy saves and reopens it (its reopening, past the licence check, as
                    // CreateInNewForm loads a file).
                    management.CurrentPath = Path.Combine(folder, "package");
                    management.CurrentTempPath = Path.Combine(management.CurrentPath, Path.GetRandomFileName());
                    Directory.CreateDirectory(management.CurrentPath);
                    doc.Filename = management.CurrentTempPath;
                    Assert.True(doc.Save(false));
                    management.DocumentCopy = Open(management.CurrentTempPath);
                    Assert.True(management.PreparePackage(null));
                    string package = management.CurrentPath;

                    management.WorkbookSettings.Title = "Filialen Nord";
                    management.WorkbookSettings.Description = "Umsatz je Gebiet";
                    management.WorkbookSettings.Category = "Vertrieb";
                    var workbook = new WorkbookPackage { Mode = management.PublishMode, PublicAccess = true };
                    UploadFinishedEventArgs finished = null;
                    UploadFailedEventArgs failed = null;
                    management.UploadSettings.UploadFinished += (s, e) => finished = e;
                    management.UploadSettings.UploadFileFailed += (s, e) => failed = e;
                    management.UploadSettings.Upload(credentials, workbook, package, false);
                    Assert.Null(failed?.Exception);
                    Assert.NotNull(finished);

                    PublishedWorkbook stored = Assert.Single(portal.Workbooks);
                    Assert.Equal("Filialen Nord", stored.Title);
                    Assert.Equal("Vertrieb", stored.Category);
                    Assert.True(stored.PublicAccess);
                    // The stored package is the zip of the package folder, workbook.empxs among its entries.
                    byte[] zip = File.ReadAllBytes(stored.PackagePath);
                    Assert.Equal("PK\u0003\u0004", Encoding.ASCII.GetString(zip, 0, 4));
                    Assert.Contains("workbook.empxs", Encoding.ASCII.GetString(zip));
                    Assert.Contains("workbook.empxs", stored.Files);
                    Assert.Contains("workbookinfo.xml", stored.Files);

                    // The list the wizard offers for replacing: the user's own workbooks on the portal.
                    management.GetWorkbooks();
                    Workbook listed = Assert.Single(management.OwnerWorkbook);
                    Assert.Equal(stored.ID, Guid.Parse(listed.ID));
                    Assert.Equal("Filialen Nord", listed.Title);
                    Assert.Empty(management.AdminWorkbook);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Kartenmappe freigeben on a saved workbook whose copy for the package cannot be written (its package folder is
        // gone): the workbook keeps its own name, so a later save writes it and not the package's copy.
        [Fact]
        public void AWorkbookWhoseCopyForPublishingFailsKeepsItsOwnName()
        {
            string folder = NewFolder();
            EMDocument doc = NewDocument();
            try
            {
                using (var management = new Management(doc))
                {
                    Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                    string file = Path.Combine(folder, "Filialen.empx");
                    doc.Filename = file;
                    Assert.True(doc.Save(false));
                    management.CurrentPath = Path.Combine(folder, "package");
                    management.CurrentTempPath = Path.Combine(management.CurrentPath, "copy.empx");
                    Assert.ThrowsAny<Exception>(() => management.CreateDocumentCopy());
                    Assert.Equal(file, doc.Filename);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The server dialog's OK closes it only for an address that passes the check: under Mono the dialog's closing
        // is decided when the result is set, so an unchecked result closed it without a server. An address entered over
        // the selected saved server (pasted) stays in the box.
        [Fact]
        public void TheServerDialogClosesOnlyWithAServerAddress()
        {
            EMDocument doc = NewDocument();
            try
            {
                var saved = new Credentials { Server = "https://eins.example.org" };
                using (var management = new Management(doc))
                using (var wizard = new frmWizard { CurrentEVAccess = management })
                using (var dialog = new frmServerSelection { Wizard = wizard, AvailableCredentials = new List<Credentials> { saved }, SelectedCredential = saved })
                {
                    var servers = (ComboBox)dialog.Controls.Find("cmbServers", true)[0];
                    var ok = (Button)dialog.Controls.Find("btnOk", true)[0];
                    dialog.Show();
                    Assert.Equal(saved.Server, servers.Text);
                    servers.Text = "kein Server";
                    Assert.Equal("kein Server", servers.Text);
                    Assert.Null(dialog.SelectedCredential);
                    ok.PerformClick();
                    Assert.Equal(DialogResult.None, dialog.DialogResult);
                    servers.Text = "http://127.0.0.1:8080/";
                    ok.PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                    Assert.Equal("http://127.0.0.1:8080/", dialog.SelectedCredential.Server);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        // Bild einfügen of the publishing settings page: a height typed with the decimal comma that the size boxes take gives
        // that height also under a culture whose group separator is the comma (it was read as 125).
        [Fact]
        public void TheImageDialogTakesAHeightTypedWithADecimalComma()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                using (var dialog = new BriveVik.Easymap.Publisher.Html.frmHtmlImage())
                {
                    dialog.Show();
                    dialog.Controls.Find("txtImgSrc", true)[0].Text = "https://example.org/logo.png";
                    dialog.Controls.Find("txtImgHeight", true)[0].Text = "12,5";
                    ((Button)dialog.Controls.Find("btnAddImage", true)[0]).PerformClick();
                    Assert.Equal("<img src=\"https://example.org/logo.png\" height=\"12.5px\"/>", dialog.HTMLSnippet);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Kartenmappe freigeben on a new workbook, logged in at a local portal: the test gets the document, its folder, the
        // wizard's management and the wizard, and the titles of the message boxes that come, each answered with `answer`.
        private static void InThePublishingWizard(DialogResult answer, Action<EMDocument, string, Management, frmWizard, List<string>> test)
        {
            string folder = NewFolder();
            EMDocument doc = NewDocument();
            var asked = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name.Contains("MessageBox")).ToList().ForEach(f => { asked.Add(f.Text); f.DialogResult = answer; });
            // Put back after System.Web (the settings page's HttpUtility) replaced it (see InsertedElementTests.InsertMapListsTheFolderMapsAfterAnOgrMapWasOpenedAndInsertsTheChosenOne).
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object formerConfigSystem = configSystem.GetValue(null);
            try
            {
                using (var portal = new LocalEasyViewPortal(FreePort(), folder, "anna.berg@example.org", AccessTokenModel.EncryptPassword("Kartenmappe-2026")))
                using (var management = new Management(doc))
                using (var wizard = new frmWizard { CurrentEVAccess = management })
                {
                    management.Credentials = new Credentials { Server = portal.BaseUrl, Username = "anna.berg@example.org", Password = "Kartenmappe-2026", SavePassword = true };
                    Assert.Equal(DialogResult.OK, management.Authenticate(management.Credentials, null, null));
                    timer.Start();
                    test(doc, folder, management, wizard, asked);
                }
            }
            finally
            {
                configSystem.SetValue(null, formerConfigSystem);
                timer.Dispose();
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Kartenmappe freigeben, Einstellungen (after the login): the rows of the page stand one under the other, the 80 px
        // Beschreibung box above "Lesen dürfen:", and the page reaches down to its last row (it scrolls where the screen ends).
        [Fact]
        public void ThePublishingSettingsPageShowsItsRowsOneUnderTheOther()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                Control rows = wizard.PageSettings.Controls.Find("txtDescription", true)[0].Parent;
                Control[] shown = rows.Controls.Cast<Control>().Where(c => c.Visible).OrderBy(c => c.Top).ToArray();
                for (int i = 1; i < shown.Length; i++)
                    Assert.True(shown[i - 1].Bottom <= shown[i].Top, shown[i - 1].Name + " " + shown[i - 1].Bounds + " over " + shown[i].Name + " " + shown[i].Bounds);
                Assert.True(shown.Last().Bottom <= rows.ClientSize.Height);
                Assert.True(wizard.PageSettings.DisplayRectangle.Contains(rows.Bounds), rows.Bounds + " in " + wizard.PageSettings.DisplayRectangle);
            });
        }

        // Kartenmappe freigeben, Einstellungen, Fertigstellen with the Ordner box empty: the box asks for a folder and the
        // page stays usable with Zurück, Fertigstellen and Abbrechen (every button and the page were left off: stuck).
        [Fact]
        public void FinishingWithoutAFolderLeavesTheSettingsPageUsable()
        {
            InThePublishingWizard(DialogResult.OK, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                // The copy as CreateDocumentCopy saves and reopens it (its reopening, past the licence check, as
                // CreateInNewForm loads a file).
                management.CurrentPath = Directory.CreateDirectory(Path.Combine(folder, "package")).FullName;
                management.CurrentTempPath = Path.Combine(management.CurrentPath, Path.GetRandomFileName());
                string file = doc.Filename;
                doc.Filename = management.CurrentTempPath;
                Assert.True(doc.Save(false));
                doc.Filename = file;
                management.DocumentCopy = Open(management.CurrentTempPath);
                management.IsDocumentCopyCreated = true;
                try
                {
                    wizard.InitialPage = wizard.PageSettings;
                    wizard.Show();
                    Application.DoEvents();
                    wizard.PageSettings.Controls.Find("txtTitle", true)[0].Text = "Filialen";
                    var folders = (ComboBox)wizard.PageSettings.Controls.Find("cbCategories", true)[0];
                    folders.SelectedIndex = -1;
                    folders.Text = "";
                    wizard.FinishButton.PerformClick();
                    Assert.Contains("Fehler", asked);
                    Assert.Same(wizard.PageSettings, wizard.ActivePage);
                    Assert.True(wizard.PageSettings.Enabled);
                    Assert.True(wizard.PageSettings.CanBack && wizard.PageSettings.CanFinish && wizard.PageSettings.CanCancel);
                }
                finally
                {
                    management.CloseDocumentCopy();
                }
            });
        }

        // Kartenmappe freigeben, "Neu" on a workbook without a map: the link goes on as Weiter does, so the page's check
        // tells that a map is needed and the wizard stays on its page, its header naming it (the link skipped the check, and
        // the Einstellungen page, shown when its activation failed on it, kept the previous page's header).
        [Fact]
        public void ThePublishingWizardsHeaderNamesThePageTheNewLinkLeavesItOn()
        {
            InThePublishingWizard(DialogResult.OK, (doc, folder, management, wizard, asked) =>
            {
                wizard.InitialPage = wizard.PageChoosePublishType;
                wizard.Show();
                Application.DoEvents();
                ((Button)wizard.PageChoosePublishType.Controls.Find("cmdNew", true)[0]).PerformClick();
                Assert.Contains("Limits überschritten", asked);
                Assert.Same(wizard.PageChoosePublishType, wizard.ActivePage);
                Assert.Contains(wizard.ActivePage.Caption, wizard.PanelTitle.Controls.Cast<Control>().Select(c => c.Text));
            });
        }

        // Kartenmappe freigeben, Ersetzen: a double-click on a workbook of the selection page goes on as Weiter does, so the
        // Einstellungen page works on that workbook (the double-click skipped the page's Next logic that takes it).
        [Fact]
        public void ADoubleClickedWorkbookIsTheOneTheSettingsPageReplaces()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                foreach (string title in new[] { "Filialen Nord", "Filialen Süd" })
                    management.UploadSettings.Upload(management.Credentials, new WorkbookPackage { Title = title }, Directory.CreateDirectory(Path.Combine(folder, title)).FullName, false);
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageChoosePublishType;
                wizard.Show();
                Application.DoEvents();
                ((Button)wizard.PageChoosePublishType.Controls.Find("cmdReplace", true)[0]).PerformClick();
                var list = (ListView)wizard.ActivePage.Controls.Find("lvWorkbookOwner", true)[0];
                foreach (ListViewItem item in list.Items)
                    item.Selected = item.Text == "Filialen Süd";
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                // The workbook's info is read from the portal: no box asks whether to go on anyway (one that comes is refused).
                Assert.Empty(asked);
                Assert.Same(wizard.PageSettings, wizard.ActivePage);
                Assert.Equal("Filialen Süd", management.Workbook.Title);
                Assert.Equal("Filialen Süd", wizard.PageSettings.Controls.Find("txtTitle", true)[0].Text);
            });
        }

        // Kartenmappe freigeben, Einstellungen, Erweiterte Einstellungen, the map's node: Ebenenauswahl, Position des Exports,
        // Anzeige des Titels and Aktuelle Position zeigen show their values and lists in German, and a chosen title display takes.
        [Fact]
        public void TheAdvancedSettingsOfAMapShowTheirChoicesInGermanAndTakeOne()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                var shown = new List<string>();
                BriveVik.Easymap.Publisher.Model.Treeview.ViewModel view = null;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    if (!wizard.PageTreeview.Visible)
                        return;
                    timer.Stop();
                    var tree = (TreeView)wizard.PageTreeview.Controls.Find("tvElements", true)[0];
                    Func<TreeNodeCollection, IEnumerable<TreeNode>> all = null;
                    all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    tree.SelectedNode = all(tree.Nodes).First(n => n.Tag is BriveVik.Easymap.Publisher.Model.Treeview.ViewModel);
                    view = (BriveVik.Easymap.Publisher.Model.Treeview.ViewModel)tree.SelectedNode.Tag;
                    var grid = (BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid)wizard.PageTreeview.Controls.Find("propertyGrid", true)[0];
                    var rows = grid.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().ToDictionary(r => r.PropertyDescriptor.Name);
                    foreach (string name in new[] { "TabState", "ExportPosition", "TitleVisibility", "EnableShowCurrentPosition" })
                        shown.Add(rows[name].GetFormattedValue() + ": " + string.Join(" | ", rows[name].GetStandardValues().Select(v => rows[name].Converter.ConvertToString(v))));
                    rows["TitleVisibility"].PropertyValue = rows["TitleVisibility"].GetStandardValues().ElementAt(1);
                    wizard.PageTreeview.FindForm().Close();
                };
                timer.Start();
                ((Button)wizard.PanelBottom.Controls["buttonTreeview"]).PerformClick();
                timer.Dispose();
                Assert.Equal(new[] { "Reiter Ebenen: Keine | Nicht sichtbar | Reiter Info | Reiter Ebenen", "Im Menü: Kein Export | Neben der Suche | Im Menü",
                    "Text und Logo: Nichts | Nur Text | Nur Logo | Text und Logo", "Nein: Ja | Nein" }, shown);
                Assert.Equal(EasyView.WorkbookInfo.TitleVisibility.TextOnly, view.TitleVisibility);
            });
        }

        // Kartenmappe freigeben, Erweiterte Einstellungen, the map's node, a click into its Beschriftung row: "Werte
        // übernehmen" enables (the row was marked edited while the tree still had the focus, and the button stayed greyed);
        // the dialog it opens names the row in its title and shows Abbrechen whole (a panel lay over it).
        [Fact]
        public void WerteUebernehmenEnablesForAnEditedRowAndItsDialogShowsAbbrechen()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                bool enabled = false;
                string title = null;
                Control cancel = null, atCancel = null;
                int ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    if (!wizard.PageTreeview.Visible)
                        return;
                    var tree = (TreeView)wizard.PageTreeview.Controls.Find("tvElements", true)[0];
                    var transfer = (ToolStripButton)typeof(frmPage_03_Treeview).GetField("btnTransferValues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard.PageTreeview);
                    var dialog = Application.OpenForms.OfType<frmPage_03_Treeview_Selection>().FirstOrDefault();
                    if (++ticks == 1)
                    {
                        tree.Focus();
                        Func<TreeNodeCollection, IEnumerable<TreeNode>> all = null;
                        all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                        tree.SelectedNode = all(tree.Nodes).First(n => n.Tag is BriveVik.Easymap.Publisher.Model.Treeview.ViewModel);
                    }
                    else if (ticks == 2)
                    {
                        // The display's own click into the row's text box.
                        Func<Control, IEnumerable<Control>> under = null;
                        under = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(under(x)));
                        var box = under(wizard.PageTreeview).OfType<Label>().Single(l => l.Text == "Beschriftung").Parent.Controls.OfType<TextBox>().Single();
                        System.Drawing.Point p = box.PointToScreen(new System.Drawing.Point(box.Width / 2, box.Height / 2));
                        IntPtr display = PageTextsTests.XOpenDisplay(null);
                        PageTextsTests.XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, true, 50);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, false, 50);
                        PageTextsTests.XCloseDisplay(display);
                    }
                    else if (ticks == 3)
                    {
                        enabled = transfer.Enabled;
                        wizard.PageTreeview.BeginInvoke(new Action(() =>
                        {
                            transfer.PerformClick();
                            timer.Stop();
                            wizard.PageTreeview.FindForm().Close();
                        }));
                    }
                    else if (dialog != null)
                    {
                        title = dialog.Text;
                        cancel = dialog.Controls.Find("btnCancel", true)[0];
                        atCancel = cancel.Parent.GetChildAtPoint(new System.Drawing.Point(cancel.Left + cancel.Width / 2, cancel.Top + cancel.Height / 2));
                        dialog.Close();
                    }
                };
                timer.Start();
                ((Button)wizard.PanelBottom.Controls["buttonTreeview"]).PerformClick();
                timer.Dispose();
                Assert.True(enabled);
                Assert.Equal("Beschriftung auf Auswahl anwenden", title);
                Assert.Same(cancel, atCancel);
            });
        }

        // Kartenmappe freigeben, Erweiterte Einstellungen, a workbook of two maps, a Straßenkarte node: a map chosen in its list
        // row, "Werte übernehmen" enables (the row was marked edited while the tree still had the focus, and the rows made
        // anew by the choice left no row edited).
        [Fact]
        public void WerteUebernehmenEnablesAfterAListRowsChoice()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.CopyWindowlessComponent(doc, doc.ActivePage.MapContainer.Zeichenflaeche);
                BriveVik.Easymap.App.ClipboardFormats.ClipboardHelper.PasteAsNewPage(doc);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                bool enabled = false;
                object before = null, chosen = null;
                int ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    if (!wizard.PageTreeview.Visible)
                        return;
                    var tree = (TreeView)wizard.PageTreeview.Controls.Find("tvElements", true)[0];
                    Func<Control, IEnumerable<Control>> under = null;
                    under = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(under(x)));
                    IntPtr display = PageTextsTests.XOpenDisplay(null);
                    if (++ticks == 1)
                    {
                        tree.Focus();
                        Func<TreeNodeCollection, IEnumerable<TreeNode>> all = null;
                        all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                        tree.SelectedNode = all(tree.Nodes).First(n => n.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Layer.StreetMapLayerModel);
                        before = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.StreetMapLayerModel)tree.SelectedNode.Tag).StreetMap;
                    }
                    else if (ticks <= 3)
                    {
                        // The list row clicked, then its entry after the current one in the open list.
                        var list = under(wizard.PageTreeview).OfType<Label>().Single(l => l.Text == "Straßenkarte").Parent.Controls.OfType<ComboBox>().Single();
                        int y = ticks == 2 ? list.Height / 2 : list.Height + (list.SelectedIndex + 1) * list.ItemHeight + list.ItemHeight / 2;
                        System.Drawing.Point p = list.PointToScreen(new System.Drawing.Point(list.Width / 2, y));
                        PageTextsTests.XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, true, 50);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, false, 50);
                    }
                    else
                    {
                        chosen = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.StreetMapLayerModel)tree.SelectedNode.Tag).StreetMap;
                        enabled = ((ToolStripButton)typeof(frmPage_03_Treeview).GetField("btnTransferValues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard.PageTreeview)).Enabled;
                        timer.Stop();
                        wizard.PageTreeview.FindForm().Close();
                    }
                    PageTextsTests.XCloseDisplay(display);
                };
                timer.Start();
                ((Button)wizard.PanelBottom.Controls["buttonTreeview"]).PerformClick();
                timer.Dispose();
                Assert.NotNull(chosen);
                Assert.NotSame(before, chosen);
                Assert.True(enabled);
            });
        }

        // Kartenmappe freigeben, Erweiterte Einstellungen, the Straßenkarte node: its Straßenkarte row reads the map's
        // "Keine Straßenkarte" before and after it is chosen in the list (the row was blank: the list, made anew for each
        // call, never held the model's own provider object).
        [Fact]
        public void TheStreetMapRowReadsTheStreetMapBeforeAndAfterAChoice()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                var shown = new List<string>();
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    if (!wizard.PageTreeview.Visible)
                        return;
                    timer.Stop();
                    var tree = (TreeView)wizard.PageTreeview.Controls.Find("tvElements", true)[0];
                    Func<TreeNodeCollection, IEnumerable<TreeNode>> all = null;
                    all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                    tree.SelectedNode = all(tree.Nodes).First(n => n.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Layer.StreetMapLayerModel);
                    Func<Control, IEnumerable<Control>> under = null;
                    under = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(under(x)));
                    Func<ComboBox> list = () => under(wizard.PageTreeview).OfType<Label>().Single(l => l.Text == "Straßenkarte").Parent.Controls.OfType<ComboBox>().Single();
                    shown.Add(list().Text);
                    var grid = (BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid)wizard.PageTreeview.Controls.Find("propertyGrid", true)[0];
                    var row = grid.GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(r => r.PropertyDescriptor.Name == "StreetMap");
                    row.PropertyValue = row.GetStandardValues().First();
                    shown.Add(list().Text);
                    wizard.PageTreeview.FindForm().Close();
                };
                timer.Start();
                ((Button)wizard.PanelBottom.Controls["buttonTreeview"]).PerformClick();
                timer.Dispose();
                Assert.Equal(new[] { "Keine Straßenkarte", "Keine Straßenkarte" }, shown);
            });
        }

        // Kartenmappe freigeben, Erweiterte Einstellungen, the map's node: the colour rows read their colours, and "#FF0000"
        // typed into Hintergrundfarbe des Titels + Return (the display's own key) is the title's colour the upload's settings
        // carry, the dialog still open (the rows read "Color [White]" and dropped a typed colour; Return closed the dialog).
        [Fact]
        public void TheColourRowsOfAMapReadTheirColoursAndTakeATypedOne()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out _);
                wizard.InitialPage = wizard.PageSettings;
                wizard.Show();
                Application.DoEvents();
                var shown = new List<string>();
                bool open = false;
                BriveVik.Easymap.Publisher.Model.Treeview.ViewModel view = null;
                int ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    if (ticks == 0 && !wizard.PageTreeview.Visible)
                        return;
                    Func<Control, IEnumerable<Control>> under = null;
                    under = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(under(x)));
                    Func<string, TextBox> box = name => under(wizard.PageTreeview).OfType<Label>().Single(l => l.Text == name).Parent.Controls.OfType<TextBox>().Single();
                    IntPtr display = PageTextsTests.XOpenDisplay(null);
                    if (++ticks == 1)
                    {
                        var tree = (TreeView)wizard.PageTreeview.Controls.Find("tvElements", true)[0];
                        Func<TreeNodeCollection, IEnumerable<TreeNode>> all = null;
                        all = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(all(n.Nodes)));
                        tree.SelectedNode = all(tree.Nodes).First(n => n.Tag is BriveVik.Easymap.Publisher.Model.Treeview.ViewModel);
                        view = (BriveVik.Easymap.Publisher.Model.Treeview.ViewModel)tree.SelectedNode.Tag;
                        System.Drawing.Point p = box("Hintergrundfarbe des Titels").PointToScreen(new System.Drawing.Point(10, 5));
                        PageTextsTests.XTestFakeMotionEvent(display, -1, p.X, p.Y, 0);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, true, 50);
                        PageTextsTests.XTestFakeButtonEvent(display, 1, false, 50);
                    }
                    else if (ticks == 2)
                    {
                        box("Hintergrundfarbe des Titels").Text = "#FF0000";
                        uint enter = XKeysymToKeycode(display, (IntPtr)0xff0d);
                        XTestFakeKeyEvent(display, enter, true, 50);
                        XTestFakeKeyEvent(display, enter, false, 50);
                    }
                    else
                    {
                        open = wizard.PageTreeview.Visible;
                        foreach (string name in new[] { "Hintergrundfarbe der Ansicht", "Hintergrundfarbe des Titels", "Schriftfarbe des Titels" })
                            shown.Add(box(name).Text);
                        timer.Stop();
                        wizard.PageTreeview.FindForm().Close();
                    }
                    PageTextsTests.XCloseDisplay(display);
                };
                timer.Start();
                ((Button)wizard.PanelBottom.Controls["buttonTreeview"]).PerformClick();
                timer.Dispose();
                Assert.True(open);
                Assert.Equal(new[] { "White", "Red", "Black" }, shown);
                management.SurrogateSettings.ApplySurrogateSettings(doc, view.WorkbookInfo);
                Assert.Equal("Red", management.SurrogateSettings.GenerateWorkbookInfo(view.WorkbookInfo, doc).Views.Single().TitleBackgroundColor);
            });
        }

        // Kartenmappe freigeben, Erweiterte Einstellungen, "Reihenfolge zurücksetzen" (the backup cloned and the current
        // settings merged into it) on a map with an area colouring: the captions given to its legends stay (the legends of a
        // layer with a single legend group were never carried over).
        [Fact]
        public void ResettingTheOrderKeepsTheCaptionsGivenToTheLegendsOfAnAreaColouring()
        {
            InThePublishingWizard(DialogResult.No, (doc, folder, management, wizard, asked) =>
            {
                var layer = Maps.KopplungTests.SquaresAndTable(doc, Path.Combine(folder, "map"), out EMDataSource table);
                Maps.AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
                var current = management.SurrogateSettings.GenerateSurrogates(doc, management, "");
                var backup = management.SurrogateSettings.CloneSurrogates(current);
                var legends = BriveVik.Easymap.Publisher.SurrogateWorker.FindByType<BriveVik.Easymap.Publisher.Model.Treeview.LegendModel>(current);
                legends.ForEach(l => l.Caption = "Umsatz je Gebiet");
                var reset = management.SurrogateSettings.CloneSurrogates(backup);
                management.SurrogateSettings.MergeSurrogates(current, reset);
                var kept = BriveVik.Easymap.Publisher.SurrogateWorker.FindByType<BriveVik.Easymap.Publisher.Model.Treeview.LegendModel>(reset);
                Assert.NotEmpty(legends);
                Assert.Equal(legends.Select(l => l.Caption), kept.Select(l => l.Caption));
            });
        }

        [System.Runtime.InteropServices.DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, ulong delay);

        [System.Runtime.InteropServices.DllImport("libX11")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        // Great-circle metres on the sphere the xServer replacement measures on.
        private static double Distance(double lon1, double lat1, double lon2, double lat2)
        {
            double p1 = lat1 * Math.PI / 180.0, p2 = lat2 * Math.PI / 180.0;
            double dp = p2 - p1, dl = (lon2 - lon1) * Math.PI / 180.0;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return 2 * 6371000.0 * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        private static EMDataSource AddTable(EMDocument doc, DataTable table)
        {
            var source = new EMDataSource(doc.DataManager) { Caption = table.TableName };
            source.SetInnerDataSource((object)table);
            source.AutoGenerateColumns();
            doc.CreateNewDataSource(source);
            return source;
        }

        [Fact]
        public void ATourPlanVisitsTheCustomersOfAnEmployeeNearestFirstThroughTheXServer()
        {
            const double speedKmh = 60;
            EMDocument doc = NewDocument();
            using (var server = new LocalXServer(FreePort()))
            {
                server.SpeedsKmh["car"] = speedKmh;
                // The program's xServer address (the tours add-in's BaseUrl setting) points at the local replacement.
                var settingsType = typeof(TourPlanSettings).Assembly.GetType("CYRINO.Easymap.Tours.Properties.Settings", true);
                var toursSettings = (ApplicationSettingsBase)settingsType.GetProperty("Default").GetValue(null);
                object oldUrl = toursSettings["BaseUrl"];
                toursSettings["BaseUrl"] = server.BaseUrl;
                try
                {
                    var employees = new DataTable("Mitarbeiter");
                    employees.Columns.Add("Id", typeof(int));
                    employees.Columns.Add("Name", typeof(string));
                    employees.Columns.Add("Lat", typeof(double));
                    employees.Columns.Add("Lon", typeof(double));
                    employees.Rows.Add(1, "Berg", 49.0094, 8.4044);

                    var customers = new DataTable("Kunden");
                    customers.Columns.Add("Kd", typeof(string));
                    customers.Columns.Add("Firma", typeof(string));
                    customers.Columns.Add("MA", typeof(int));
                    customers.Columns.Add("Lat", typeof(double));
                    customers.Columns.Add("Lon", typeof(double));
                    customers.Rows.Add("K1", "Ettlingen", 1, 48.9414, 8.4075);
                    customers.Rows.Add("K2", "Durlach", 1, 48.9994, 8.4714);
                    customers.Rows.Add("K3", "Rheinstetten", 1, 48.9670, 8.3070);
                    customers.Rows.Add("K4", "Stutensee", 1, 49.0660, 8.4860);
                    customers.Rows.Add("K5", "Eggenstein", 1, 49.0780, 8.3960);

                    // The settings as the tour wizard leaves them: tables, keys, the join and the coordinate columns.
                    var settings = new TourPlanSettings
                    {
                        StartDate = new DateTime(2027, 1, 4),
                        EmployeeDataSource = AddTable(doc, employees),
                        EmployeeKeyColumnName = "Id",
                        EmployeeNameColumnName = "Name",
                        EmployeeGeocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" },
                        CustomerDataSource = AddTable(doc, customers),
                        CustomerKeyColumnName = "Kd",
                        CustomerNameColumnName = "Firma",
                        CustomerReferenceColumnName = "MA",
                        CustomerGeocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" },
                        RouteProfile = "car",
                    };
                    settings.SetMode(TourPlanMode.Workload);

                    // What the plan command runs once the licence check has passed, without a window.
                    var worker = new TourPlanWorker(doc, settings);
                    var progress = new SimpleProgress(_ => { });
                    // Run off the window's thread (its synchronization context) as the command's progress dialog does.
                    using (IProgressOperation op = progress.BeginOperation("Tourenplanung", new CancellationTokenSource()))
                        Assert.True(Task.Run(() => worker.RunAsync(op)).Wait(TimeSpan.FromMinutes(2)));
                    Assert.Empty(worker.Warnings);
                    Assert.Contains("POST /services/rs/XCluster/startPlanVisits", server.Requests);

                    // Expected: from home always to the nearest customer not yet visited, then back home; each leg's
                    // travel time is its straight-line length at the profile's speed (the geocoder reads single floats).
                    Func<double, double> f = v => (float)v;
                    var home = new[] { f(8.4044), f(49.0094) };
                    var open = customers.Rows.Cast<DataRow>().ToList();
                    var expected = new List<Tuple<string, double>>();
                    double[] at = home;
                    while (open.Count > 0)
                    {
                        DataRow next = open.OrderBy(r => Distance(at[0], at[1], f((double)r["Lon"]), f((double)r["Lat"]))).First();
                        double[] to = { f((double)next["Lon"]), f((double)next["Lat"]) };
                        expected.Add(Tuple.Create((string)next["Kd"], Distance(at[0], at[1], to[0], to[1]) / (speedKmh / 3.6)));
                        open.Remove(next);
                        at = to;
                    }
                    expected.Add(Tuple.Create((string)null, Distance(at[0], at[1], home[0], home[1]) / (speedKmh / 3.6)));

                    var legs = worker.VisitTable.Rows.Cast<DataRow>().OrderBy(r => Convert.ToInt32(r["order"])).ToList();
                    Assert.Equal(expected.Count, legs.Count);
                    for (int i = 0; i < legs.Count; i++)
                    {
                        Assert.Equal(expected[i].Item1, legs[i]["customerId"] as string);
                        // The plan keeps whole seconds (cut off).
                        Assert.InRange(Convert.ToDouble(legs[i]["travelTime"]), expected[i].Item2 - 1, expected[i].Item2);
                        Assert.Equal(new DateTime(2027, 1, 4), (DateTime)legs[i]["visitDate"]);
                    }
                    Assert.Equal(1, worker.EmployeeTable.Rows.Count);
                }
                finally
                {
                    toursSettings["BaseUrl"] = oldUrl;
                    EMApplication.Current.CloseDocument(doc, false);
                }
            }
        }

        // Tourenplanung (Ausgleich) over two weeks with opening hours: a customer closed on Mondays counts once, not once a
        // Monday of the period, so the plan is made (it was refused as if every customer were closed on Mondays).
        [Fact]
        public void ABalancedTourPlanOverTwoWeeksIsMadeWhenOnlyOneCustomerIsClosedOnMondays()
        {
            EMDocument doc = NewDocument();
            using (var server = new LocalXServer(FreePort()))
            {
                var settingsType = typeof(TourPlanSettings).Assembly.GetType("CYRINO.Easymap.Tours.Properties.Settings", true);
                var toursSettings = (ApplicationSettingsBase)settingsType.GetProperty("Default").GetValue(null);
                object oldUrl = toursSettings["BaseUrl"];
                toursSettings["BaseUrl"] = server.BaseUrl;
                try
                {
                    var employees = new DataTable("Mitarbeiter");
                    employees.Columns.Add("Id", typeof(int));
                    employees.Columns.Add("Name", typeof(string));
                    employees.Columns.Add("Lat", typeof(double));
                    employees.Columns.Add("Lon", typeof(double));
                    employees.Rows.Add(1, "Berg", 49.0094, 8.4044);

                    var customers = new DataTable("Kunden");
                    customers.Columns.Add("Kd", typeof(string));
                    customers.Columns.Add("Firma", typeof(string));
                    customers.Columns.Add("MA", typeof(int));
                    customers.Columns.Add("Lat", typeof(double));
                    customers.Columns.Add("Lon", typeof(double));
                    customers.Columns.Add("Mo", typeof(bool));
                    customers.Rows.Add("K1", "Durlach", 1, 48.9994, 8.4714, true);
                    customers.Rows.Add("K2", "Ettlingen", 1, 48.9414, 8.4075, false);

                    var settings = new TourPlanSettings
                    {
                        StartDate = new DateTime(2027, 1, 4),
                        EmployeeDataSource = AddTable(doc, employees),
                        EmployeeKeyColumnName = "Id",
                        EmployeeNameColumnName = "Name",
                        EmployeeGeocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" },
                        CustomerDataSource = AddTable(doc, customers),
                        CustomerKeyColumnName = "Kd",
                        CustomerNameColumnName = "Firma",
                        CustomerReferenceColumnName = "MA",
                        CustomerGeocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" },
                        RouteProfile = "car",
                        UseOpeningHours = true,
                    };
                    settings.SetMode(TourPlanMode.Balance);
                    settings.NumberOfWeeks.Expression = "2";
                    settings.CustomerOpeningHours[(int)DayOfWeek.Monday].Enabled.Expression = "[R.Mo]";

                    var worker = new TourPlanWorker(doc, settings);
                    var progress = new SimpleProgress(_ => { });
                    using (IProgressOperation op = progress.BeginOperation("Tourenplanung", new CancellationTokenSource()))
                        Assert.True(Task.Run(() => worker.RunAsync(op)).Wait(TimeSpan.FromMinutes(2)));

                    Assert.Empty(worker.Warnings);
                    Assert.Contains("POST /services/rs/XCluster/startPlanVisits", server.Requests);
                    Assert.Equal(1, worker.EmployeeTable.Rows.Count);
                }
                finally
                {
                    toursSettings["BaseUrl"] = oldUrl;
                    EMApplication.Current.CloseDocument(doc, false);
                }
            }
        }
    }
}
