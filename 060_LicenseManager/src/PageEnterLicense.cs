using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using Resources = LicenseManager.Properties.Resources;

namespace LicenseManager
{
    /// <summary>
    /// Entry of a licence ("Lizenz eingeben" at the application's first start): Next sends the
    /// serial to the licence server (<see cref="App.LoadLicenseFromSerial"/>); a refusal is shown
    /// and the page stays, an accepted licence is shown on the summary page.
    /// </summary>
    public class PageEnterLicense : WizardPage
    {
        private readonly TextBox txtSerial;

        public PageEnterLicense()
        {
            Name = "PageEnterLicense";
            Caption = Resources.EnterLicenseTitle;
            Description = Resources.EnterLicenseDescription;
            BackColor = System.Drawing.SystemColors.Window;
            ShowBack = false;
            ShowFinish = false;
            CanNext = false;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            txtSerial = new TextBox { Name = "txtSerial", Dock = DockStyle.Fill };
            txtSerial.TextChanged += (s, e) => CanNext = txtSerial.Text.Trim().Length > 0;
            table.Controls.Add(new Label { Text = Resources.lblSerial, AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(txtSerial, 1, 0);
            Controls.Add(table);

            NextPressed += PageEnterLicense_NextPressed;
        }

        void PageEnterLicense_NextPressed(object sender, CancelEventArgs e)
        {
            using (new WaitCursor())
            {
                try
                {
                    App.LoadLicenseFromSerial(txtSerial.Text);
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(this.ToIWindow(), ex, Resources.ErrInitializeLicense, true);
                    e.Cancel = true;
                    return;
                }
            }

            // The licence is in: the summary that follows is closed with one button.
            ParentWizard.SetShowCloseOnly();
        }
    }
}
