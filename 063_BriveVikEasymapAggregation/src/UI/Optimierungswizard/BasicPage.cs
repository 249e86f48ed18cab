/*
 * Base wizard page that turns the wizard's page events into overridable hooks. Activation calls
 * OnEnterPage, and a skip calls OnSkippedPage. Next and Finish first ask OnCheckCanExitPage and
 * call OnExitPage only when it allows leaving. Finish also notifies later skipped pages and then
 * drives the wizard through all remaining pages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard.Special;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public class BasicPage : WizardPageWithHelp
    {
        private IContainer components;

        public BasicPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Null when the page sits in a wizard of another type, because the cast uses as.
        /// </summary>
        protected Optimierungswizard Optimierungswizard
        {
            get
            {
                return base.ParentWizard as Optimierungswizard;
            }
        }

        protected virtual void OnEnterPage()
        {
        }

        protected virtual void OnExitPage()
        {
        }

        /// <summary>
        /// Both button handlers pass allowUI as true. Returning false cancels the button press and
        /// keeps the page active.
        /// </summary>
        protected virtual bool OnCheckCanExitPage(bool allowUI)
        {
            return true;
        }

        protected virtual void OnSkippedPage()
        {
        }

        private void BasicPage_PageActivating(object sender, EventArgs e)
        {
            this.OnEnterPage();
        }

        private void BasicPage_NextPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = !this.OnCheckCanExitPage(true);
            if (!e.Cancel)
            {
                this.OnExitPage();
            }
        }

        /// <summary>
        /// The order matters. This page is validated and left first, then skipped later pages get
        /// OnSkippedPage, and then the remaining pages are walked.
        /// </summary>
        private void BasicPage_FinishPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = !this.OnCheckCanExitPage(true);
            if (e.Cancel)
            {
                return;
            }
            this.OnExitPage();
            // Only pages after the active one that are marked Skip and derive from BasicPage are
            // notified; other page types are passed over.
            for (int i = base.ParentWizard.ActiveIndex + 1; i < base.ParentWizard.PageCount; i++)
            {
                if (base.ParentWizard.Pages[i].Skip && base.ParentWizard.Pages[i] is BasicPage)
                {
                    ((BasicPage)base.ParentWizard.Pages[i]).OnSkippedPage();
                }
            }
            // Stops when the wizard reports no next page; this page was checked and left above, so
            // Next runs only on the pages after it.
            for (; ; )
            {
                if (base.ParentWizard.NextPage == null)
                {
                    break;
                }
                base.ParentWizard.ActivePage = base.ParentWizard.NextPage;
                base.ParentWizard.ActivePage.Next();
            }
        }

        private void BasicPage_Skipped(object sender, EventArgs e)
        {
            this.OnSkippedPage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the four wizard events to the handlers above. Without this wiring the virtual
        /// hooks are never called.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BasicPage));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "BasicPage";
            this.PageActivating += new EventHandler(this.BasicPage_PageActivating);
            this.NextPressed += new CancelEventHandler(this.BasicPage_NextPressed);
            this.FinishPressed += new CancelEventHandler(this.BasicPage_FinishPressed);
            this.Skipped += new EventHandler(this.BasicPage_Skipped);
            this.ResumeLayout(false);
        }
    }
}
