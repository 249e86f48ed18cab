/*
 * Wizard page that lists the analysis layers of a document and lets the user open their result
 * tables, delete them or edit their properties. The Document property must be set before Load
 * runs, because Load makes it the list's object source, limits the list to IAnalysisLayer
 * components, fills it and then updates the buttons. Each selection change asks every selected
 * component's show-result-table command whether it is visible and enabled, and sets the buttons
 * and menu items from that. Opening runs those commands, and deleting refills the list, so both
 * end with the controls updated.
 */
namespace BriveVik.Easymap.App.Dialogs.TableSettings
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BriveVik.Easymap.App.Doc;

    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.WindowlessComponents;
    using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
    using BriveVik.Common;
    using BriveVik.Services;
    using Image = System.Drawing.Image;

    public partial class AnalyseErgebnisse : WizardPage, ITabIcon
    {
        private EMDocument m_Doc;
        /// <summary>
        /// Load runs again after every delete, so this flag keeps the one-pixel shrink from piling
        /// up.
        /// </summary>
        private bool m_WidthAdjusted;
        

        public AnalyseErgebnisse()
        {
            InitializeComponent();
            this.PageActivating += AnalyseErgebnisse_PageActivating;
        }

        private void AnalyseErgebnisse_PageActivating(object sender, EventArgs e)
        {
            Telemetry.LogAction("TableSettings.AnalyseErgebnisse");
        }

        public EMDocument Document
        {
            get { return this.m_Doc; }
            set { this.m_Doc = value; }
        }

        private void AnalyseErgebnisse_Load(object sender, EventArgs e)
        {
            this.liste.ObjectNavigator = this.m_Doc;
            this.liste.Types = new Type[] { typeof(IAnalysisLayer) };
            this.liste.Fill();
            if (!this.m_WidthAdjusted)
            {
                this.liste.Width = this.liste.Width - 1; // Hack, damit der Rahmen um das ListView in Winforms DPI-unabhängig funktioniert. LV_Fill löscht den Rand ab einer gewissen Breite, die wird vom DPI-Scaling bestimmt.
                this.m_WidthAdjusted = true;
            }

            // Brings the buttons and menu items in line with the list's selection right after the
            // refill.
            this.liste_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void liste_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The panel, and with it the delete and properties menu items further down, is enabled
            // only while at least one item is selected.
            groupBox1.Enabled = (this.liste.SelectedItems.Count > 0);
            // bShow stays true only if no selected component has a visible command, and bEnabled
            // turns true if any has an enabled one. Two selected, one with a visible but disabled
            // command and one without the command: the open button shows but is disabled, and the
            // table tool button is hidden.
            bool bShow = true;
            bool bEnabled = false;

            foreach (ListViewItem item in this.liste.SelectedItems)
            {
                WindowlessComponent wc = item.Tag as WindowlessComponent;
                // The command states are refreshed before Visible and Enabled are read, so the
                // values are current.
                wc.Commands.DoUpdateCommands();
                var cmd = wc.Commands[CommandShowResultTable.CommandName];
                if (cmd != null && cmd.Visible)
                    bShow = false;
                if (cmd != null && cmd.Enabled)
                    bEnabled = true;
            }
            this.btnClose.Enabled = bEnabled;
            this.btnOpen.Enabled = bEnabled;
            this.mnuOpenView.Enabled = bEnabled;
            this.toolShowTable.Visible = bEnabled;
            this.btnClose.Visible = bShow;
            this.btnOpen.Visible = !bShow;
            this.mnuOpenView.Visible = !bShow;

            this.mnuDelete.Enabled = groupBox1.Enabled;
            this.mnuProperties.Enabled = groupBox1.Enabled;
        }

        /// <summary>
        /// Shared by the open button, the open menu item and the table tool button. It runs each
        /// selected component's command in turn, one await at a time.
        /// </summary>
        private async void btnOpen_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.liste.SelectedItems)
            {
                WindowlessComponent wc = item.Tag as WindowlessComponent;
                wc.Commands.DoUpdateCommands();
                var cmd = wc.Commands[CommandShowResultTable.CommandName];

                using (new WaitCursor())
                    if (cmd != null && cmd.Visible)
                        await cmd.ExecuteAsync(sender as IWin32Window);

            }
            // Running a command may change its state, so the controls are evaluated again.
            this.liste_SelectedIndexChanged(null, EventArgs.Empty);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
        }

        private void liste_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Delete also counts here; only Ctrl and Alt block it.
            if (!e.Control && !e.Alt && e.KeyCode == Keys.Delete)
                mnuDelete_Click(sender, e);
        }

        private async void liste_DoubleClick(object sender, EventArgs e)
        {
            await Document.DoEditPropertiesAsync(this.liste.SelectedObjects);
        }

        private void mnuProperties_Click(object sender, EventArgs e)
        {
            this.liste_DoubleClick(sender, e);
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            // The page must be hosted in a TableSettingsDialog, and deletion uses that dialog's
            // document.
            TableSettingsDialog dlg = (TableSettingsDialog)base.ParentWizard;
            bool ok = true;
            foreach (var ilt in this.liste.SelectedObjects)
                if (!dlg.Document.CanDeleteComponent(ilt, "die Analyse"))
                    ok = false;
            // All or nothing: if any selected component cannot be deleted, none is deleted.
            if (ok)
                foreach(var ilt in this.liste.SelectedObjects)
                    dlg.Document.DeleteComponent(ilt);
            this.AnalyseErgebnisse_Load(sender, e);
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
        }

        public Image GetTabIcon()
        {
            try
            {
                var scale = this.GetAutoScaleFactor();
                // Above 1.5 scaling it returns a fully transparent bitmap of 16×16 scaled by that
                // factor. Otherwise, or if anything throws, it returns null.
                if (scale.Width > 1.5)
                {
                    var size = SizeOps.Scale(new Size(16, 16), scale);
                    var bmp = new Bitmap(size.Width, size.Height);
                    using (var g = Graphics.FromImage(bmp))
                    {
                        g.Clear(System.Drawing.Color.Magenta);
                    }
                    bmp.MakeTransparent(Color.Magenta);
                    return bmp;
                }
            }
            catch
            {
                // ignored
            }
            return null;
        }
    }
}
