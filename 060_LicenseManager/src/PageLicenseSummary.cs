/*
 * Wizard page that summarises the current license: a title built from company, name and license
 * mode, plus a normally hidden list of the licensed items. While the page is active it listens to
 * App.UpdateComplete and the wizard's KeyDown, and detaches both on deactivation; each update
 * rebuilds the display through Initialize. The bottom link asks for confirmation, removes the
 * license and closes the wizard. Ctrl+E reveals the item list.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;
using LicenseManager.Properties;
using BriveVik.Services.Licenses.Model;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Services.Licenses.Exceptions;
using Resources = LicenseManager.Properties.Resources;

namespace LicenseManager
{
    public partial class PageLicenseSummary : WizardPage
    {
        /// <summary>
        /// Stays false until Ctrl+E is pressed; the list also needs a loaded license to be shown.
        /// </summary>
        bool _ListVisible = false;

        public PageLicenseSummary()
        {
            InitializeComponent();
        }

        protected override AutoScaleMode DefaultAutoScaleMode
            => AutoScaleMode.Inherit;

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            lstLicenses.ScaleControl(factor);
        }


        void PageLicenseSummary_PageActivating(object sender, EventArgs e)
        {
            App.UpdateComplete += App_UpdateComplete;
            // Hooking the wizard's KeyDown lets Ctrl+E work while focus sits outside this page;
            // the designer also wires this page's own KeyDown.
            ParentWizard.KeyDown += PageLicenseSummary_KeyDown;

            // A new license hides the whole bottom panel, so it cannot be changed or removed from
            // here.
            panelBottom.Visible = !App.IsNewLicense;
            cmdChangeLicense.Font = Font;

            Initialize(sender, e);
        }

        void PageLicenseSummary_PageDeactivating(object sender, EventArgs e)
        {
            App.UpdateComplete -= App_UpdateComplete;
            ParentWizard.KeyDown -= PageLicenseSummary_KeyDown;
        }

        void App_UpdateComplete(object sender, EventArgs e)
        {
            if (IsDisposed) return;

            // BeginInvoke queues the rebuild on the page's UI thread, and the disposed check
            // avoids posting to a control whose handle is gone.
            BeginInvoke(new EventHandler(Initialize));
        }

        void Initialize(object sender, EventArgs e)
        {
            if (IsDisposed) return;

            if (App.IsNewLicense)
                lblTitleCaption.Text = Resources.LicenseSummaryTitle;

            lstLicenses.Visible = _ListVisible && App.CurrentLicense?.LicenseInfo?.LicXLicense != null;
            cmdChangeLicense.Visible = !App.IsNewLicense;

            // Trial text is the default. With company "X", no name and local mode without a
            // network path, the title becomes "X", an empty line, then the local label.
            lblTitle.Text = Resources.lblTrial;
            if (App.CurrentLicense?.LicenseInfo.LicXLicense != null)
            {
                lblTitle.Text = "";
                if (!string.IsNullOrEmpty(App.CurrentLicense.LicenseInfo.LicXLicense.Company))
                    lblTitle.Text += App.CurrentLicense.LicenseInfo.LicXLicense.Company + "\r\n";
                if (!string.IsNullOrEmpty(App.CurrentLicense.LicenseInfo.LicXLicense.Name))
                    lblTitle.Text += App.CurrentLicense.LicenseInfo.LicXLicense.Name + "\r\n";

                if (App.CurrentLicense.LicenseInfo.LicXLicense.Mode == LicXLicenseMode.Local)
                {
                    if (!string.IsNullOrEmpty(App.CurrentLicense.LicenseInfo.NetworkPath))
                        lblTitle.Text += "\r\n"
                            + Resources.lblNetworkLicense + " - " + App.CurrentLicense.LicenseInfo.NetworkPath;
                    else
                        lblTitle.Text += "\r\n" + Resources.lblLocalLicense;
                }
                else if (App.CurrentLicense.LicenseInfo.LicXLicense.Mode == LicXLicenseMode.Online)
                    lblTitle.Text += "\r\n" + Resources.lblOnlineLicense;

                // Licensen in Liste aufnehmen
                lstLicenses.Items.Clear();
                // The product column takes the leftover width, e.g. 400 - 60 - 80 - 17 = 243.
                lstLicenses.Columns[0].Width = lstLicenses.Width - columnCount.Width - columnTimeout.Width -
                                               SystemInformation.VerticalScrollBarWidth;
                // Items are sorted by Type; a missing ValidUntil shows the "never" text, otherwise
                // a short date.
                foreach (var license in App.CurrentLicense.LicenseInfo.LicXLicense.Licenses.OrderBy(l => l.Type))
                {
                    var item = lstLicenses.Items.Add(license.Name);
                    item.SubItems.Add(license.Count.ToString());
                    item.SubItems.Add(license.ValidUntil.HasValue ? license.ValidUntil.Value.ToString("d") : Resources.lblNever);
                }
            }
        }

        /// <summary>
        /// Although the name says remove, the designer wires this to the change-license link. Only
        /// "Yes" continues, and the wizard closes only after a successful removal.
        /// </summary>
        void cmdRemoveLicense_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, Resources.QuestionRemoveLicense, Application.ProductName,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            using (new WaitCursor(ParentWizard))
            {
                try
                {
                    App.RemoveLicense();
                    ParentWizard.Close();
                }
                catch (UACCanceledException) { }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(this.ToIWindow(), ex, Resources.ErrInitializeLicense, true);
                }
            }
        }

        void PageLicenseSummary_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.E)
            {
                _ListVisible = true;
                lstLicenses.Visible = _ListVisible && App.CurrentLicense?.LicenseInfo?.LicXLicense != null;
            }
        }

        /// <summary>
        /// Unsubscribing again covers disposal while the page is still active; removing a handler
        /// that is not attached has no effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);

            App.UpdateComplete -= App_UpdateComplete;
        }
    }
}
