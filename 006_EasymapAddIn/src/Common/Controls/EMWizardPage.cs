using System;
using System.Drawing;
using System.Windows.Forms;

namespace Easymap.AddIn.Common.Controls
{
    /// <summary>
    /// A page of EasyMap's wizard that will hold our custom page
    /// </summary>
    internal class EMWizardPage : BriveVik.Common.Controls.Wizard.WizardPage
    {
        /// <summary>
        /// Wraps one author-designed WizardPage so the host wizard can show it; the two objects
        /// reference each other and each disposes the other.
        /// </summary>
        public EMWizardPage(WizardPage page)
        {
            WizardPage = page;

            //
            // Initialize EMWizard page
            //
            InitializeComponent();

            //
            // Hook up events to EM page
            //
            this.PageActivating += WizardPage.FirePageActivating;
            // Each host wizard event is relayed to the matching Fire method, so authors subscribe
            // only on their own page.
            this.PageDeactivating += WizardPage.FirePageDeactivating;
            this.FinishPressed += WizardPage.FireFinishPressed;
            this.NextPressed += WizardPage.FireNextPressed;
            this.BackPressed += WizardPage.FireBackPressed;
            this.CancelPressed += WizardPage.FireCancelPressed;
            this.ApplyPressed += WizardPage.FireApplyPressed;

            //
            // Add page to the EM wizard page
            //
            this.Controls.Add(WizardPage);
            // Copies the inner page's size limits so the host lays this page out at the size the
            // author designed.
            this.Size = WizardPage.Size;
            this.MinimumSize = WizardPage.MinimumSize;
            this.MaximumSize = WizardPage.MaximumSize;
        }

        /// <summary>
        /// Initialize the EMWizardPage designer...
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EMWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EMWizardPage";
            this.Load += new System.EventHandler(this.EMWizardPage_Load);
            this.ResumeLayout(false);

        }

        private void EMWizardPage_Load(object sender, EventArgs e)
        {
            // Docking is deferred to Load and skipped in the designer, so the author's page keeps
            // its own size while being edited.
            if (!DesignMode)
                WizardPage.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The wizard page containing our stuff
        /// </summary>
        internal WizardPage WizardPage { get; set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (WizardPage != null))
            {
                IDisposable item;
                item = (IDisposable)WizardPage;
                // The reference is cleared before Dispose so the inner page, which disposes this
                // page in turn, sees null here and the pair does not recurse.
                WizardPage = null;
                item.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
