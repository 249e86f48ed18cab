/*
 * Runs the wizard's last step: when Finish is pressed it saves a copy of the current document,
 * prepares a package for it if needed, and uploads it while a wait dialog is shown. The Finish
 * event is cancelled at once and navigation is disabled. Local callbacks handle the save error and
 * the upload result, then re-enable buttons or close the wizard with OK or Cancel. The upload
 * status handler feeds the shared progress display and passes a user's cancel request on to the
 * sending web client.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Publisher.Args;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using System.IO.Compression;
using EasyView.Api.V1.Plugin;
using BriveVik.Common.Logging;
using HighDPIControls = BriveVik.Common.Controls.HighDPI;

namespace BriveVik.Easymap.Publisher
{
    public class frmPage_06_Finish : WizardPage
    {
        #region Fields (3) 

        /// <summary>
        /// Set when a cancel request is passed to the web client, so later status events do not
        /// call CancelAsync again.
        /// </summary>
        private bool cancelled;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        #endregion Fields  

        #region Constructors (1) 

        public frmPage_06_Finish()
        {
            InitializeComponent();
        }

        #endregion Constructors  

        #region Properties (1) 

        /// <summary>
        /// The cast throws InvalidCastException if the page is hosted by a wizard of another type.
        /// </summary>
        public frmWizard Wizard => (frmWizard)ParentWizard;

        #endregion Properties  

        #region Methods (2) 

        private void frmPage_06_Finish_FinishPressed(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the wizard open while the save and upload run; closing is done
            // explicitly by the upload callbacks through Wizard.Close.
            e.Cancel = true;
            CanFinish = false;
            CanNext = false;

            // The dialog is disposed when the save reports invalid and in both upload callbacks,
            // but not in onComplete.
            var waitDlg = new System.Windows.Forms.PleaseWait(ParentWizard, Properties.Resources.KartenmappeWirdHochgeladen);
            // Error callback for the save: if the inner exception is a DocumentNotValidException,
            // matched by type name only, the wizard closes without a message; any other error is
            // shown and the page stays usable with only Cancel enabled.
            void onComplete(Exception ex)
            {
                e.Cancel = true;
                CanNext = false;
                CanFinish = false;
                CanCancel = true;
                this.Enabled = true;
                if (ex.InnerException != null && ex.InnerException.GetType().Name == "DocumentNotValidException")
                {
                    ((Form)this.ParentWizard).Close();
                }
                else
                {
                    TraceHelper.DisplayError(this.ToIWindow(), ex, Properties.Resources.DieKartenmappeKonnteNichtVorbereitetWerden);
                }
            }
            // Pumps pending window messages so the UI can update before the save runs on this
            // thread.
            System.Windows.Forms.Application.DoEvents();
            var valid = frmPage_05_Settings.DoSaveDocumentCopy(Wizard.CurrentEVAccess, onComplete);
            if (!valid)
            {
                waitDlg.Dispose();
                return;
            }
            // PreparePackage is called only when IsDocumentCopyEMPXS is false; otherwise the saved
            // copy is uploaded as it is.
            if (!Wizard.CurrentEVAccess.IsDocumentCopyEMPXS)
            {
                Wizard.CurrentEVAccess.PreparePackage(ParentWizard);
            }

            void onSuccess(bool isCanceled)
            {
                if (waitDlg != null)
                {
                    waitDlg.Dispose();
                }
                // The progress reaches 100 whether or not the upload was cancelled.
                System.Windows.Forms.Progress.SetPercentReady(100);
                CanCancel = true;
                // A cancelled upload leaves the wizard open with Back, Next and Finish disabled,
                // so Cancel is the only way out.
                if (isCanceled)
                {
                    e.Cancel = true;
                    ShowCancel = true;
                    CanBack = false;
                    CanFinish = false;
                    CanNext = false;
                }
                else
                {
                    e.Cancel = false;
                    Wizard.DialogResult = DialogResult.OK;
                    Wizard.Close();
                }
            }
            // With closeWizard false, no error is shown here and the wizard stays open with only
            // Cancel enabled; with true, the error is shown over the wizard and it closes with
            // DialogResult.Cancel.
            void onTransferFailed(Exception ex, bool closeWizard)
            {
                if (waitDlg != null)
                {
                    waitDlg.Dispose();
                }
                e.Cancel = true;
                ShowCancel = true;
                CanCancel = true;
                CanBack = false;
                CanFinish = false;
                CanNext = false;
                if (closeWizard)
                {
                    TraceHelper.DisplayError(this.ParentWizard.ToIWindow(), ex);
                    Wizard.DialogResult = DialogResult.Cancel;
                    Wizard.Close();
                }
            }
            frmPage_05_Settings.DoUploadWithUI(this.ParentWizard, Wizard.CurrentEVAccess, onTransferFailed, onSuccess);
        }

        /// <summary>
        /// Each status event shows the shared progress with its Cancel button and sets the reported
        /// percentage. The sender must be an LTWebClient, or the cast throws once a cancel is
        /// requested.
        /// </summary>
        private void CurrentEVAccess_UploadFileStatusChanged(object sender, UploadFileStatusChangedEventArgs e)
        {
            System.Windows.Forms.Progress.ShowProgress = true ;
            System.Windows.Forms.Progress.ShowCancel = true;
            System.Windows.Forms.Progress.SetPercentReady(e.Percentage);
            if (System.Windows.Forms.Progress.CancelRequested && !cancelled)
            {
                cancelled = true;
                LTWebClient con = (LTWebClient)sender;
                con.CancelAsync();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The page shows only Finish: Back and Next are hidden and disabled, and the upload starts
        /// from the FinishPressed handler wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_06_Finish));
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // frmPage_06_Finish
            // 
            resources.ApplyResources(this, "$this");
            this.CanBack = false;
            this.CanNext = false;
            this.Controls.Add(this.label1);
            this.Name = "frmPage_06_Finish";
            this.ShowBack = false;
            this.ShowNext = false;
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_06_Finish_FinishPressed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods  
    }
}
