/*
 * Shows a one-page wizard that offers two command links and reports the user's choice. AskOptions
 * builds the dialog, sets the checkbox from CommandAnZoomautomatikAnpassen.ErneutNachfragen, and
 * writes the checkbox back after the dialog closes. Each link sets DoIt and then finishes the
 * wizard.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls;

namespace BriveVik.Easymap.App.UpgradeWizard.Commands.Controls
{
    public partial class AskZoomautomatikAnpassenOptionen : WizardPage
    {
        public AskZoomautomatikAnpassenOptionen()
        {
            InitializeComponent();
        }
        
        public bool DoIt
        {
            get;
            set;
        }

        /// <summary>
        /// Fragt nach, was mit der Kartenmappe passieren soll.
        /// </summary>
        public static DialogResult AskOptions(IWin32Window owner)
        {

            WizardDialog wd = new WizardDialog()
            {
                WizardMode = WizardModes.WelcomePage,
                UsePageCaptionAsTitle = true
            };

            // Makes the title area 30 pixels taller and hides the bottom panel, so the command
            // links are what finish the page.
            wd.PanelTitle.Parent.Height = wd.PanelTitle.Parent.Height + 30;

            wd.PanelBottom.Visible = false;
            
            AskZoomautomatikAnpassenOptionen p = new AskZoomautomatikAnpassenOptionen();
            
            // The checkbox shows the inverse of ErneutNachfragen (checked means do not ask again),
            // and it is inverted back after the dialog closes.
            p.checkBoxNichtErneutFragen.Checked = !CommandAnZoomautomatikAnpassen.ErneutNachfragen;

            wd.Pages.Add(p);

            // Dialog akzeptiert?
            DialogResult result = wd.ShowDialog(owner);

            CommandAnZoomautomatikAnpassen.ErneutNachfragen = !p.checkBoxNichtErneutFragen.Checked;

            wd.Dispose();
            p.Dispose();

            // The result is OK only when the wizard returned OK and the first link set DoIt; any
            // other close gives Cancel.
            if (result != DialogResult.OK || !p.DoIt)
            {
                return DialogResult.Cancel;
            }

            return DialogResult.OK;
        }

        private void btnUmstellen_Click(object sender, EventArgs e)
        {
            DoIt = true;
            ParentWizard.GoFinish();
        }

        private void btnNichtUmstellen_Click(object sender, EventArgs e)
        {
            DoIt = false;
            ParentWizard.GoFinish();
        }

    }
}
