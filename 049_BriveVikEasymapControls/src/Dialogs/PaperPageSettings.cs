/*
 * A page-setup panel edits a Paper's physical and logical page settings and its overlap. Setting
 * Paper loads clones of the paper's settings into the base panel's properties. OnPageApply writes
 * the edited values back only after the base class accepts the apply. A button opens one modeless
 * printer-settings dialog built from the panel's current physical page and printer settings. That
 * dialog is reused while it exists, and its reference is cleared when it is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Printing;
using BriveVik.Easymap.Controls.Dialogs.PageSetup;

namespace BriveVik.Easymap.Controls.Dialogs
{
    public class PaperPageSettings : CtrlPageSettings
    {
        /// <summary>
        /// The one printer dialog this panel may have open; null before the first click and again
        /// after the dialog has been disposed.
        /// </summary>
        private SimpleDialog m_dlgPrinter;
        private System.Windows.Forms.Button button1;

        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDruckereinstellungen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDlgSchliessenButton;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public PaperPageSettings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Checked once at construction: with no installed printers the printer dialog can
            // never be opened from this panel.
            this.button1.Enabled = InstalledPrinters.HasInstalledPrinters;
        }

        private BriveVik.WindowlessComponents.Special.Predefined.Paper m_paper;

        /// <summary>
        /// The paper whose page settings the panel edits: setting it shows copies of the paper's
        /// physical and logical page settings and its overlap; applying the page passes them back
        /// to the paper.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BriveVik.WindowlessComponents.Special.Predefined.Paper Paper
        {
            get { return m_paper; }
            set
            {
                m_paper = value;
                // A null paper is stored but leaves the settings already shown in the panel
                // untouched.
                if (m_paper == null)
                    return;
                // Clones are edited so that changes stay off the paper until OnPageApply passes
                // them back with SetPageParameters.
                this.PhysicalPageSettings = (DeviceIndependentPageSettings)(object)m_paper.PhysicalPageSettings.Clone();
                this.LogicalPageSettings = (DeviceIndependentPageSettings)(object)m_paper.LogicalPageSettings.Clone();
                this.Overlapping = m_paper.Overlap;
            }
        }

        protected override bool OnPageApply(ApplyReasons r)
        {
            // When the base class rejects the apply, the paper is left unchanged and the rejection
            // is passed on.
            if (!base.OnPageApply(r))
                return false;
            if (m_paper != null)
                m_paper.SetPageParameters(this.LogicalPageSettings, this.PhysicalPageSettings, this.Overlapping, this.AdaptElementsToNewSize);
            return true;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // A second click brings back the existing dialog instead of creating another one.
            if (m_dlgPrinter != null)
            {
                m_dlgPrinter.Visible = true;
                return;
            }

            CtrlPrinterSettings cps = new CtrlPrinterSettings();
            // The printer control gets the panel's current physical page and printer settings at
            // the moment of the first click.
            cps.PhysicalPageSettings = this.PhysicalPageSettings;
            cps.PhysicalPrinterSettings = this.PhysicalPrinterSettings;
            m_dlgPrinter = new SimpleDialog(cps);

            m_dlgPrinter.Text = this.localizedTextDruckereinstellungen;
            m_dlgPrinter.OkButtonText = this.localizedTextDlgSchliessenButton;
            m_dlgPrinter.ShowCancelButton = false;
            m_dlgPrinter.Size = new Size(200, 200);

            // The Disposed handler nulls the field, so the next click after the dialog is closed
            // and disposed builds a fresh one.
            m_dlgPrinter.Disposed += new EventHandler(m_dlgPrinter_Disposed);
            // Shown modeless with this panel as owner, so the panel stays usable while the dialog
            // is open.
            m_dlgPrinter.Show(this);
        }

        private void m_dlgPrinter_Disposed(object sender, EventArgs e)
        {
            // Unhooking before clearing the field means no handler is left attached to the
            // disposed dialog.
            m_dlgPrinter.Disposed -= new EventHandler(m_dlgPrinter_Disposed);
            m_dlgPrinter = null;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dlgPrinter != null)
                {
                    // A printer dialog that is still open is disposed together with the panel.
                    m_dlgPrinter.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaperPageSettings));
            this.button1 = new System.Windows.Forms.Button();
            this.localizedTextDruckereinstellungen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDlgSchliessenButton = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.AccessibleDescription = null;
            this.button1.AccessibleName = null;
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Font = null;
            this.button1.Name = "button1";
            this.toolTip1.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // localizedTextDruckereinstellungen
            // 
            resources.ApplyResources(this.localizedTextDruckereinstellungen, "localizedTextDruckereinstellungen");
            // 
            // localizedTextDlgSchliessenButton
            // 
            resources.ApplyResources(this.localizedTextDlgSchliessenButton, "localizedTextDlgSchliessenButton");
            // 
            // PaperPageSettings
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add(this.button1);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(412, 296);
            this.Name = "PaperPageSettings";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Controls.SetChildIndex(this.button1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
