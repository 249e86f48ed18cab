/*
 * Adds a separate explorer menu to the main menu strip of each document, and a matching group to
 * the welcome screen, with items that open web pages, the publish dialog, help and a test-access
 * dialog. OnDocumentAdded creates and inserts the menu and subscribes to the document's Closing
 * event, whose handler finds the menu by its Name "XplorerMenu", removes it and disposes it. The
 * test-access entry shows, in both places, only while hasCredentials finds no stored credential.
 * Catalog and profile URLs are built from the first stored credential's server, or from a resource
 * default.
 */
namespace BriveVik.Easymap.Publisher.Menu
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;

    using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
    using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Help;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Registry;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Winforms;
    using BriveVik.Easymap.App;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.Publisher.Model.Login;
    using BriveVik.Easymap.Publisher.Properties;
    using BriveVik.Services;
    using BriveVik.Theming.Winforms;
using BriveVik.Common.CommandSupport.Controls;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    public class XplorerMenu : ToolStripMenuItem
    {
        private IContainer components;
        private XamlToolStripMenuItem mnuXplorerFreigeben;
        private XamlToolStripMenuItem mnuXplorerCatalog;
        private XamlToolStripMenuItem mnuXplorerProfile;
        private XamlToolStripMenuItem mnuXplorerHandbuch;
        private ToolStripSeparator toolStripSeparator1;
        private XamlToolStripMenuItem mnuXplorerProduktinfos;
        private XamlToolStripMenuItem mnuXplorerSamples;
        private XamlToolStripMenuItem mnuXplorerTestzugang;

        /// <summary>
        /// Set right after construction in OnDocumentAdded and cleared in Dispose; the click
        /// handlers use it for the dialog owner and for credentials.
        /// </summary>
        public EMDocument Document { get; set; }

        internal static void OnDocumentAdded(EMDocument doc)
        {
            doc.Closing += Doc_Closing;
            var menu = new XplorerMenu();
            menu.Document = doc;
            // Inserting at the index of the Extras item puts this menu just before it; if no item
            // has that key, position 6 is used.
            var itemInsertIndex = doc.MainForm.MainMenuStrip.Items.IndexOfKey("extrasToolStripMenuItem");
            if (itemInsertIndex < 0)
            {
                itemInsertIndex = 6;
            }

            doc.MainForm.MainMenuStrip.Items.Insert(itemInsertIndex, menu);
            menu.Update();
        }

        /// <summary>
        /// Unsubscribes itself, then looks up the menu by the key that matches the Name set in
        /// InitializeComponent, so renaming either one stops the menu from being removed.
        /// </summary>
        private static void Doc_Closing(object sender, CancelEventArgs e)
        {
            var doc = sender as EMDocument;
            if (doc != null)
            {
                doc.Closing -= Doc_Closing;
                var menu = doc.MainForm.MainMenuStrip.Items["XplorerMenu"];
                if (menu != null)
                {
                    doc.MainForm.MainMenuStrip.Items.Remove(menu);
                    menu.Dispose();
                }
            }
        }

        public XplorerMenu()
        {
            this.InitializeComponent();
        }

        private void mnuXplorer_DropDownOpening(object sender, EventArgs e)
        {
            // Checked again each time the drop-down opens, so saved credentials hide the
            // test-access item without rebuilding the menu.
            this.mnuXplorerTestzugang.Visible = !hasCredentials(this.Document);
        }

        private void mnuXplorerProduktinfos_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.mapportal.example/info/product");
                Telemetry.LogAction("XplorerMenu.Produktinfos");
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.Document.Form.ToIWindow(), ex, true);
            }
        }

        private void mnuXplorerSamples_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.mapportal.example/catalog/public");
                Telemetry.LogAction("XplorerMenu.Samples");
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.Document.Form.ToIWindow(), ex, true);
            }
        }

        private void mnuXplorerTestzugang_Click(object sender, EventArgs e)
        {
            ShowCreateTestzugang(this.Document);
        }

        /// <summary>
        /// Used by both the menu item and the welcome-screen action; errors are shown against the
        /// document's form instead of being passed on.
        /// </summary>
        private static void ShowCreateTestzugang(EMDocument doc)
        {
            try
            {
                PublisherPlugin.ShowDialog(doc, true);
                Telemetry.LogAction("XplorerMenu.Testzugang");
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(doc.Form.ToIWindow(), ex, true);
            }
        }

        private void mnuXplorerFreigeben_Click(object sender, EventArgs e)
        {
            // Telemetry is logged before the dialog opens, so the click is counted however the
            // dialog ends.
            Telemetry.LogAction("XplorerMenu.Freigeben");
            PublisherPlugin.ShowDialog(this.Document, false);
        }

        private string GetServerUrl()
        {
            var mng = new Management(this.Document);
            mng.LoadCredentials();

            // Hier sind standard-Werte und die Suche nach der Nutzer- individuellen URL
            var dfltUrl = Resources.DefaultEasyViewUrl;

            Credentials firstCred = mng.AvailableCredentials.FirstOrDefault();

            if (firstCred != null && !string.IsNullOrEmpty(firstCred.Server))
            {
                dfltUrl = firstCred.Server;
            }

            dfltUrl = dfltUrl.TrimEnd('/');
            return dfltUrl;
        }

        /// <summary>
        /// Any non-null value in the first credential slot counts as stored credentials. A registry
        /// error is traced and treated as no credentials, so the test-access entries stay visible.
        /// </summary>
        static private bool hasCredentials(EMDocument document)
        {
            try
            {
                if (Registry.Default.ReadValueUser(@"Easymap.AddIn.Publish\Credentials\0", null, null) != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
                return false;
            }
        }

        private void mnuXplorerCatalog_Click(object sender, EventArgs e)
        {
            try
            {
                var server = GetServerUrl();
                Process.Start(server + "/catalog/company");
                Telemetry.LogAction("XplorerMenu.Catalog");
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.Document.Form.ToIWindow(), ex);
            }
        }

        private void mnuXplorerProfile_Click(object sender, EventArgs e)
        {
            try
            {
                var server = GetServerUrl();
                Process.Start(server + "/profile");
                Telemetry.LogAction("XplorerMenu.Profile");
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.Document.Form.ToIWindow(), ex);
            }
        }

        private void mnuXplorerHandbuch_Click(object sender, EventArgs e)
        {
            var url = LTHelpProvider.GetHelpUrl("InfoEasymapExplorer");
            LTHelpProvider.ShowHelp(null, url);
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing Document drops the menu's reference to the document when Doc_Closing
            // disposes it.
            this.Document = null;
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Subscribes to static events; each call adds another pair of handlers, so repeated calls
        /// would add the group more than once.
        /// </summary>
        internal static void AttachWelcomeScreen()
        {
            MainFormStatic.WelcomeScreenOpening += MainFormStatic_WelcomeScreenOpening;
            MainFormStatic.WelcomeScreenAction += MainFormStatic_WelcomeScreenAction;
        }

        private static void MainFormStatic_WelcomeScreenAction(object sender, MainFormStatic.WelcomeScreenActionArgs e)
        {
            // Matches the Action of the test-access item built in
            // MainFormStatic_WelcomeScreenOpening; other actions such as "url" are not handled
            // here.
            if (e.Item.Action == "testzugang")
            {
                ShowCreateTestzugang(e.Document);
            }
        }

        private static void MainFormStatic_WelcomeScreenOpening(object sender, MainFormStatic.WelcomeScreenActionArgs e)
        {
            // Both icons are requested at 24 by 24, scaled by the welcome screen's auto-scale
            // factor, and drawn for the background color of the center panel.
            var skalierung = e.WelcomeScreen.GetAutoScaleFactor();
            var xplorerGroup = new Group();
            xplorerGroup.Caption = "easymap explorer";
            xplorerGroup.Align = GroupAlign.Right;

            var item = new GroupItem();
            item.Action = "url";
            item.Caption = Resources.WelcomeXplorerLink;
            item.Link = "https://www.mapportal.example";
            item.Image = XamlImageCache.Instance.GetBitmap("mnuXplorerFreigeben", Resources.Freigeben_Kartenmappe, new Size(24, 24).Scale(skalierung.FromGDI()), e.WelcomeScreen.PanelCenter.BackColor.FromGDI()).ToGDI();
            xplorerGroup.Items.Add(item);

            if (!hasCredentials(e.Document))
            {
                item = new GroupItem();
                item.Action = "testzugang";
                item.Caption = Resources.WelcomeXplorerTestzugang;
                item.Image = XamlImageCache.Instance.GetBitmap("mnuXplorerTestzugang", Resources.MenuKostenloserTestzugangXplorerXaml, new Size(24, 24).Scale(skalierung.FromGDI()), e.WelcomeScreen.PanelCenter.BackColor.FromGDI()).ToGDI();
                item.Link = string.Empty;
                xplorerGroup.Items.Add(item);
            }

            e.WelcomeScreen.Items.Add(xplorerGroup);
        }

        /// <summary>
        /// The Name "XplorerMenu" set here is the key Doc_Closing uses to find this item; captions
        /// come from the class's resources through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(XplorerMenu));
            this.mnuXplorerFreigeben = new XamlToolStripMenuItem();
            this.mnuXplorerCatalog = new XamlToolStripMenuItem();
            this.mnuXplorerProfile = new XamlToolStripMenuItem();
            this.mnuXplorerHandbuch = new XamlToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.mnuXplorerProduktinfos = new XamlToolStripMenuItem();
            this.mnuXplorerSamples = new XamlToolStripMenuItem();
            this.mnuXplorerTestzugang = new XamlToolStripMenuItem();

            // mnuXplorerFreigeben
            this.mnuXplorerFreigeben.XamlImageDefinition = Resources.Freigeben_Kartenmappe;
            this.mnuXplorerFreigeben.Name = "mnuXplorerFreigeben";
            resources.ApplyResources(this.mnuXplorerFreigeben, "mnuXplorerFreigeben");
            this.mnuXplorerFreigeben.Click += this.mnuXplorerFreigeben_Click;

            // mnuXplorerCatalog
            this.mnuXplorerCatalog.XamlImageDefinition = Resources.MenuMeineKartenImXplorerXaml;
            this.mnuXplorerCatalog.Name = "mnuXplorerCatalog";
            resources.ApplyResources(this.mnuXplorerCatalog, "mnuXplorerCatalog");
            this.mnuXplorerCatalog.Click += this.mnuXplorerCatalog_Click;

            // mnuXplorerProfile
            this.mnuXplorerProfile.XamlImageDefinition = Resources.MenuBenutzerverwaltungXplorerXaml;
            this.mnuXplorerProfile.Name = "mnuXplorerProfile";
            resources.ApplyResources(this.mnuXplorerProfile, "mnuXplorerProfile");
            this.mnuXplorerProfile.Click += this.mnuXplorerProfile_Click;

            // mnuXplorerHandbuch
            this.mnuXplorerHandbuch.XamlImageDefinition = BriveVik.Common.Resources.Help;
            this.mnuXplorerHandbuch.Name = "mnuXplorerHandbuch";
            resources.ApplyResources(this.mnuXplorerHandbuch, "mnuXplorerHandbuch");
            this.mnuXplorerHandbuch.Click += this.mnuXplorerHandbuch_Click;

            // toolStripSeparator1
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

            // mnuXplorerProduktinfos
            this.mnuXplorerProduktinfos.XamlImageDefinition = Resources.MenuProduktinfosXplorerXaml;
            this.mnuXplorerProduktinfos.Name = "mnuXplorerProduktinfos";
            resources.ApplyResources(this.mnuXplorerProduktinfos, "mnuXplorerProduktinfos");
            this.mnuXplorerProduktinfos.Click += this.mnuXplorerProduktinfos_Click;

            // mnuXplorerSamples
            this.mnuXplorerSamples.XamlImageDefinition = Resources.MenuAnwendungsbeispieleXplorerXaml;
            this.mnuXplorerSamples.Name = "mnuXplorerSamples";
            resources.ApplyResources(this.mnuXplorerSamples, "mnuXplorerSamples");
            this.mnuXplorerSamples.Click += this.mnuXplorerSamples_Click;

            // mnuXplorerTestzugang
            this.mnuXplorerTestzugang.XamlImageDefinition = Resources.MenuKostenloserTestzugangXplorerXaml;
            this.mnuXplorerTestzugang.Name = "mnuXplorerTestzugang";
            resources.ApplyResources(this.mnuXplorerTestzugang, "mnuXplorerTestzugang");
            this.mnuXplorerTestzugang.Click += this.mnuXplorerTestzugang_Click;

            // XplorerMenu
            this.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.mnuXplorerFreigeben,
                this.mnuXplorerCatalog,
                this.mnuXplorerProfile,
                this.mnuXplorerHandbuch,
                this.toolStripSeparator1,
                this.mnuXplorerProduktinfos,
                this.mnuXplorerSamples,
                this.mnuXplorerTestzugang
            });
            this.Name = "XplorerMenu";
            resources.ApplyResources(this, "$this");
            this.DropDownOpening += this.mnuXplorer_DropDownOpening;
        }
    }
}
