/*
 * Builds the publishing wizard from the login, publish-type, settings and finish pages. The
 * treeview page stays outside that sequence and opens in its own modal dialog from an extra
 * bottom-panel button. That button's right margin is recomputed on resize and whenever a bottom
 * control is shown, shifting it toward the left side of the panel. Every page deactivation is
 * recorded as LastPage. On close, the access object's document copy and deployment files are
 * cleaned up, and errors are traced rather than thrown.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Publisher.Properties;

namespace BriveVik.Easymap.Publisher
{
    public partial class frmWizard : WizardDialog, ILastWizardPage
    {
        public frmWizard()
        {
            InitializeComponent();
            SetHelpProvider("Freigeben");
            ApplyPageImage = false;
            ApplyPageCaption = true;

            CaptionXamlImageDefinition = Resources.Freigeben_Kartenmappe;

            Pages.Add(PageLogin = new frmPage_01_Login());
            Pages.Add(PageChoosePublishType = new frmPage_02_ChoosePublishType());
            Pages.Add(PageSettings = new frmPage_05_Settings());

            // It is never added to Pages, so ButtonTreeview_Click hosts it instead of the
            // Back/Next sequence.
            PageTreeview = new frmPage_03_Treeview();

            Pages.Add(new frmPage_06_Finish());

            Button buttonTreeviewSetting = new Button();

            buttonTreeviewSetting.Name = "buttonTreeview";
            buttonTreeviewSetting.AutoSize = true;
            buttonTreeviewSetting.Dock = DockStyle.Right;
            // The button starts hidden; SetBottomControlVisibleState("buttonTreeview", true) shows
            // it and positions it.
            buttonTreeviewSetting.Visible = false;

            buttonTreeviewSetting.Text = Resources.WizardModeAdvanced;
            buttonTreeviewSetting.Click += ButtonTreeview_Click;

            this.PanelBottom.Controls.Add(buttonTreeviewSetting);
        }

        /// <summary>
        /// Adds up the panel's right padding, the tree button's own width (even while hidden) and
        /// the width plus left and right margins of each visible control, then subtracts that sum
        /// and 10 from the panel width. Example: panel 452, padding 0, button 80, two visible
        /// buttons of 75 with margins 3: 80+81+81=242, so the right margin is 452-242-10=200.
        /// </summary>
        public void CalculateSettingsPosition()
        {
            int freePanelLength = 0;

            int panelWidth = -1;

            foreach (Control control in this.PanelBottom.Controls)
            {
                // Width and padding are read once, from the first control; an empty panel leaves
                // -1, but the ContainsKey check below then fails too.
                if (panelWidth == -1)
                {
                    panelWidth = control.Parent.Width;
                    freePanelLength += control.Parent.Padding.Right;
                }

                if (control.Name == "buttonTreeview")
                {
                    freePanelLength += control.Width;
                    continue;
                }

                if (!control.Visible)
                {
                    continue;
                }

                freePanelLength += control.Width;
                freePanelLength += control.Margin.Left;
                freePanelLength += control.Margin.Right;
            }

            if (this.PanelBottom.Controls.ContainsKey("buttonTreeview"))
            {
                int rightMargin = panelWidth - freePanelLength - 10; //Verschieben von rechts der Settings nach links

                this.PanelBottom.Controls["buttonTreeview"].Margin = new Padding(3, 3, rightMargin, 3);


            }
        }

        private void ButtonTreeview_Click(object sender, EventArgs e)
        {
            // A new dialog is built on each click and holds only the shared treeview page, with a
            // single Finish button labelled with the OK text.
            WizardDialog wizard = new WizardDialog();
            wizard.WizardMode = WizardModes.WizardPages;
            wizard.Title = Resources.WizardModeAdvanced;

            wizard.ShowBackButton = false;
            wizard.ShowNextButton = false;
            wizard.ShowCancelButton = false;
            wizard.ShowFinishButton = true;
            wizard.FinishButtonText = wizard.OkButtonText;

            wizard.ApplyPageImage = false;
            wizard.ApplyPageCaption = true;

            wizard.Height = this.Height;
            wizard.Width = this.Width;

            // The page never joins this wizard's Pages, so its link back to this wizard is set
            // here on first use.
            if (this.PageTreeview.Wizard == null)
            {
                this.PageTreeview.Wizard = this;
            }

            wizard.Pages.Add(this.PageTreeview);
            try
            {
                wizard.ShowDialog(this);
            }
            finally
            {
                // The treeview page is shared across clicks, so it is detached before the dialog is disposed.
                wizard.Pages.Remove(this.PageTreeview);
                this.PageTreeview.Parent = null;
                wizard.Dispose();
            }


        }

        /// <summary>
        /// Names that are not in the panel are ignored. Hiding a control does not recalculate the
        /// layout; only showing one does.
        /// </summary>
        public void SetBottomControlVisibleState(string controlName, bool isVisible)
        {
            if (this.PanelBottom.Controls.ContainsKey(controlName))
            {
                this.PanelBottom.Controls[controlName].Visible = isVisible;
                if (isVisible)
                {
                    CalculateSettingsPosition();
                }
            }
        }

        public frmPage_01_Login PageLogin { get; private set; }
        public frmPage_02_ChoosePublishType PageChoosePublishType { get; private set; }
        public frmPage_03_Treeview PageTreeview { get; private set; }
        public frmPage_05_Settings PageSettings { get; private set; }

        public Management CurrentEVAccess { get; set; }

        private WizardPage m_LastPage;
        public WizardPage LastPage
        {
            get { return this.m_LastPage; }
            set { this.m_LastPage = value; }
        }

        private bool _FirstRun;

        public bool FirstRun
        {
            get { return _FirstRun; }
            set { _FirstRun = value; }
        }

        public bool ShowCreateTestzugang { get; set; }

        #region events

        private void frmWizard_PageDeactivating(object sender, EventArgs e)
        {
            // The sender is the page being left.
            this.LastPage = (WizardPage)sender;
        }

        #endregion

        private void frmWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The document copy is closed before the deployment files under CurrentPath are
                // removed; a null CurrentEVAccess also ends in the catch.
                this.CurrentEVAccess.CloseDocumentCopy();
                Management.RemoveDeploymentFiles(this.CurrentEVAccess.CurrentPath);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        private void frmWizard_Resize(object sender, EventArgs e)
        {
            this.CalculateSettingsPosition();
        }
    }
}
