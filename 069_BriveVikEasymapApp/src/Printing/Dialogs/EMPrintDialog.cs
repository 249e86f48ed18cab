/*
 * Shows a print dialog that reads and writes a MultiMapViewPrintDocument and its printer settings
 * through radio buttons, combo boxes, page-number fields and a page-orientation control. On Load,
 * InitControls copies the document's print range, stretch flag, print-area name and report name
 * into the controls. AvailablePrintAreas and AvailableReports must be set before that, because
 * InitControls enables and preselects the combo entries from their item counts. Apply and the
 * preview both go through ApplyToDocument, but the preview works on clones so the real document
 * stays untouched. While the base refills controls from printer settings, m_Initializing stops
 * EnableApply from firing.
 */
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.PrintDialogs;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using ImageComboBox = BriveVik.Common.Controls.Boxes.ImageComboBox;

namespace BriveVik.Easymap.App.Printing.Dialogs
{
    /// <summary>
    /// Dialog zum Drucken mit Vorschau
    /// </summary>
    [LTHelp("Dialog_Drucken")]
    public class EMPrintDialog : PrintDlg
    {
        /// <summary>
        /// Caption template read from groupBox3 after the designer has applied its resources;
        /// UpdatePaperFormat puts the paper name wherever the template has {0}.
        /// </summary>
        private string m_LabelPaperFormatDefaultText;
        /// <summary>
        /// True only inside InitControlsFromPrinterSettings, so that refilling the controls does
        /// not count as a user change for EnableApply.
        /// </summary>
        private bool m_Initializing = false;

        /// <summary>
        /// Backing value of StretchPage; ApplyToDocument reads the mirrored checkbox, not this
        /// field.
        /// </summary>
        bool m_bStretchPage = false;
        /// <summary>
        /// Backing value of PrintPartialArea; ApplyToDocument reads rbPrintarea instead of this
        /// field.
        /// </summary>
        bool m_bPrintPartialArea = false;
        /// <summary>
        /// Sequences last given to the setters; the combo boxes hold their own copies, and the
        /// report combo holds only the valid entries.
        /// </summary>
        System.Collections.Generic.IEnumerable<ILTComponent> m_availablePrintAreas = null;
        System.Collections.Generic.IEnumerable<ILTComponent> m_availableReports = null;

        private LTHelpProvider helpProvider;

        public EMPrintDialog()
            : base()
        {
            this.InitializeComponent();
            this.InitializeHelp();
            // Must follow InitializeComponent, which is where groupBox3 gets its caption from
            // resources.
            this.m_LabelPaperFormatDefaultText = this.groupBox3.Text;
        }

        private void EMPrintDialog_Load(object sender, EventArgs e)
        {
            // The caller must assign Document before showing the dialog, or Load throws.
            if (this.Document == null)
            {
                throw new ArgumentNullException();
            }

            this.InitControls();
            // Setting TopMost to true and then false raises the window once and leaves it a normal
            // window afterwards.
            this.TopMost = true;    // Notwendig, weil b.a. der Controlsammler (rechter Knopf im Drucken-Dialog) immer in den Vordergrund kommt
            this.TopMost = false;
        }

        /// <summary>
        /// Steuerelemente aus aktuellen Druckereinstellungen setzen
        /// </summary>
        private void InitControls()
        {
            // Returns silently and leaves the designer defaults if settings or document are
            // missing.
            if (this.m_printerSettings == null || this.Document == null)
                return;

            TraceHelper.Assert(this.Document is MultiMapViewPrintDocument);
            MultiMapViewPrintDocument pd = this.Document as MultiMapViewPrintDocument;

            // The setter also checks rbPagesScaleToOnePage and calls EnableApply.
            this.StretchPage = pd.StretchIntoOnePage;

            switch (m_printerSettings.PrintRange)
            {
                case PrintRange.AllPages:
                    rbPagesAll.Checked = true;
                    break;
                case PrintRange.SomePages:
                    rbPagesSome.Checked = true;
                    break;
                // Any other PrintRange, such as Selection, is reset to AllPages in the settings,
                // because the dialog offers only the two page choices.
                default:
                    rbPagesAll.Checked = true;
                    m_printerSettings.PrintRange = PrintRange.AllPages;
                    break;
            }

            EMPrintRange eMPrintRange = pd.EMPrintRange;
            switch (eMPrintRange)
            {
                case EMPrintRange.AllViews:
                    rbAllPages.Checked = true;
                    break;
                case EMPrintRange.CurrentView:
                    rbCurrentPage.Checked = true;
                    break;
                case EMPrintRange.PrintReport:
                    rbReport.Checked = true;
                    break;
                // Covers EMPrintRange.PrintArea and any other value.
                default:
                    rbPrintarea.Checked = true;
                    break;
            }

            // Falls back to the current view when the stored range needs an empty list, for
            // example PrintArea with no print areas.
            rbPrintarea.Enabled = cbPrintAreas.Items.Count > 0;
            cbPrintAreas.Enabled = rbPrintarea.Enabled;
            if (rbPrintarea.Checked && !rbPrintarea.Enabled)
                rbCurrentPage.Checked = true;

            rbReport.Enabled = cbReports.Items.Count > 0;
            cbReports.Enabled = rbReport.Enabled;
            if (rbReport.Checked && !rbReport.Enabled)
                rbCurrentPage.Checked = true;

            // Page numbers are shown only for SomePages; blank fields are later read by
            // ApplyToDocument as 1 and 99.
            if (m_printerSettings.PrintRange == PrintRange.SomePages)
            {
                nfPageFrom.Value = (decimal)(m_printerSettings.FromPage);
                nfPageTo.Value = (decimal)(m_printerSettings.ToPage);
            }
            else
            {
                nfPageFrom.Text = "";
                nfPageTo.Text = "";
            }

            if (!string.IsNullOrEmpty(pd.PrintAreaName))
            {
                // Matches by Name; if several items share the name, the last one wins.
                foreach (ILTComponent pa in cbPrintAreas.Items)
                    if (pa.Name == pd.PrintAreaName)
                        cbPrintAreas.SelectedItem = pa;
            }
            // Without a stored name or a match, the first entry is preselected, so ApplyToDocument
            // gets a name whenever the list is not empty.
            if (cbPrintAreas.Items.Count > 0 && cbPrintAreas.SelectedIndex < 0)
                cbPrintAreas.SelectedIndex = 0;

            if (!string.IsNullOrEmpty(pd.ReportName))
            {
                foreach (ILTComponent pa in cbReports.Items)
                    if (pa.Name == pd.ReportName)
                        cbReports.SelectedItem = pa;
            }
            if (cbReports.Items.Count > 0 && cbReports.SelectedIndex < 0)
                cbReports.SelectedIndex = 0;

            if (this.ctrlPageOrientation != null)
                this.ctrlPageOrientation.Autodetect = pd.AutoDetectOrientation;

            // Runs last so the caption and orientation reflect the printer settings rather than
            // the document's values.
            this.UpdatePaperFormat();
            this.UpdateOrientation();
        }

        /// <summary>
        /// Label, in welchem das (evtl geänderte) Druckformat angezeigt wird, aktualisieren
        /// </summary>
        protected void UpdatePaperFormat()
        {
            // Example: template "Format ({0})" with paper name A4 gives the caption "Format (A4)".
            // An empty template leaves the caption as it is.
            if (String.IsNullOrEmpty(this.m_LabelPaperFormatDefaultText) 
                || m_printerSettings == null 
                || m_printerSettings.DefaultPageSettings == null)
            {
                return;
            }

            this.groupBox3.Text = string.Format(this.m_LabelPaperFormatDefaultText, this.m_printerSettings.DefaultPageSettings.PaperSize.PaperName);
        }

        /// <summary>
        /// ctrlPageOrientation aktualisieren
        /// </summary>
        protected void UpdateOrientation()
        {
            if (this.ctrlPageOrientation == null 
                || m_printerSettings == null 
                || m_printerSettings.DefaultPageSettings == null)
            {
                return;
            }

            // This raises LandscapeChanged, whose handler writes the same value back into the
            // settings.
            ctrlPageOrientation.Landscape = m_printerSettings.DefaultPageSettings.Landscape;
        }

        /// <summary>
        /// The flag and AutoChangeAutoDetect are both turned off so that the orientation handlers
        /// and the control updates do not enable Apply; finally restores them even if the base
        /// throws. bComplete also reloads the document values.
        /// </summary>
        protected override void InitControlsFromPrinterSettings(bool bComplete)
        {
            this.m_Initializing = true;
            if (this.ctrlPageOrientation != null)
                this.ctrlPageOrientation.AutoChangeAutoDetect = false;
            
            try
            {
                base.InitControlsFromPrinterSettings(bComplete);
                if (bComplete)
                    this.InitControls();
                this.UpdatePaperFormat();
                this.UpdateOrientation();
            }
            finally
            {
                this.m_Initializing = false;
                if (this.ctrlPageOrientation != null)
                    this.ctrlPageOrientation.AutoChangeAutoDetect = true;
            }
        }

        /// <summary>
        /// Suppressed only while m_Initializing is set; otherwise defers to the base.
        /// </summary>
        protected override void EnableApply()
        {
            if (!this.m_Initializing)
                base.EnableApply();
        }

        #region Druckoptionen-Zugriff

        public bool StretchPage
        {
            get { return m_bStretchPage; }
            set 
            {
                // Checking the box raises CheckedChanged, and PrintRange_Changed then turns off
                // orientation autodetect when the box ends up unchecked.
                m_bStretchPage = value;
                // The fit-to-one-page checkbox follows the value in both directions.
                rbPagesScaleToOnePage.Checked = m_bStretchPage;
                this.EnableApply();
            }
        }

        public bool PrintPartialArea
        {
            get { return m_bPrintPartialArea; }
            set 
            {
                // False selects the current view, which also clears an all-views or report
                // selection.
                m_bPrintPartialArea = value;

                if (m_bPrintPartialArea)
                    rbPrintarea.Checked = true;
                else
                    rbCurrentPage.Checked = true;
                
                this.EnableApply();
            }
        }

        /// <summary>
        /// Verfügbare Druckbereiche definieren (PrintArea.Name)
        /// </summary>
        public System.Collections.Generic.IEnumerable<ILTComponent> AvailablePrintAreas
        {
            get { return m_availablePrintAreas; }
            set 
            {
                // The value must not be null, since the foreach below walks it. Items are copied
                // into the combo, and the option is enabled only if there is at least one.
                m_availablePrintAreas = value;

                // In ComboBox kopieren
                cbPrintAreas.Items.Clear();
                foreach (ILTComponent pa in value)
                {
                    cbPrintAreas.Items.Add(pa);
                }

                // Rahmen aktivieren, wenn Auswahl vorhanden
                rbPrintarea.Enabled = cbPrintAreas.Items.Count > 0;
                cbPrintAreas.Enabled = rbPrintarea.Enabled;
            }
        }

        /// <summary>
        /// Verfügbare Reports definieren
        /// </summary>
        public System.Collections.Generic.IEnumerable<ILTComponent> AvailableReports
        {
            get { return m_availableReports; }
            set 
            {
                m_availableReports = value;

                // In ComboBox kopieren
                cbReports.Items.Clear();
                // Replaces the designer's "Path", so report entries show ShortDescription.
                cbReports.DisplayMember = "ShortDescription";
                // Each element is cast to IReport, and an element of another type throws. Entries
                // that fail IsValid are dropped, so rbReport is disabled if none pass.
                foreach (IReport pa in value)
                {
                    if (pa.IsValid())
                    {
                        cbReports.Items.Add(pa);
                    }
                }

                // Rahmen aktivieren, wenn Auswahl vorhanden
                rbReport.Enabled = cbReports.Items.Count > 0;
                cbReports.Enabled = rbReport.Enabled;
            }
        }

        #endregion

        /// <summary>
        /// Writes the control state into mmpd; Apply and the preview both use it, so new options
        /// must be handled here to take effect in both.
        /// </summary>
        private void ApplyToDocument(MultiMapViewPrintDocument mmpd)
        {
            // Einstellungen in Dokument übertragen
            if (this.rbPagesAll.Checked)
            {
                // If neither page radio is checked, the document's PrintRange keeps its old value.
                mmpd.PrinterSettings.PrintRange = PrintRange.AllPages;
            }
            else if (this.rbPagesSome.Checked)
            {
                mmpd.PrinterSettings.PrintRange = PrintRange.SomePages;
            }

            mmpd.StretchIntoOnePage = rbPagesScaleToOnePage.Checked;
            // A blank field means no limit was entered: From becomes 1 and To becomes 99, so a
            // blank range prints pages 1 to 99.
            mmpd.PrinterSettings.FromPage = nfPageFrom.Text == "" ? 1 : (int)(nfPageFrom.Value);
            mmpd.PrinterSettings.ToPage = nfPageTo.Text == "" ? 99 : (int)(nfPageTo.Value);

            // Druckumfang: alle Karten
            if (rbAllPages.Checked)
                mmpd.EMPrintRange = EMPrintRange.AllViews;
            // Druckumfang: Aktuelle Ansicht
            else if (rbCurrentPage.Checked)
                mmpd.EMPrintRange = EMPrintRange.CurrentView;
            // Druckumfang: Report
            else if (rbReport.Checked)
                mmpd.EMPrintRange = EMPrintRange.PrintReport;
            else
                mmpd.EMPrintRange = EMPrintRange.PrintArea;

            // Stores null when nothing is selected, which only happens when the list is empty.
            mmpd.PrintAreaName = cbPrintAreas.SelectedIndex < 0 ? null : ((ILTComponent)cbPrintAreas.SelectedItem).Name;
            mmpd.ReportName = cbReports.SelectedIndex < 0 ? null : ((ILTComponent)cbReports.SelectedItem).Name;

            mmpd.AutoDetectOrientation = ctrlPageOrientation.Autodetect;
        }

        /// <summary>
        /// The base applies its own settings first, and then the map-specific options are written
        /// to the document.
        /// </summary>
        protected override void Apply()
        {
            base.Apply();

            MultiMapViewPrintDocument mmpd = this.Document as MultiMapViewPrintDocument;
            this.ApplyToDocument(mmpd);
        }

        private void Druckumfang_Changed(object sender, EventArgs e)
        {
            this.EnableApply();
        }

        /// <summary>
        /// Unchecking fit-to-one-page turns off orientation autodetect. The AutodetectChanged
        /// handler checks the box again when autodetect comes on, so autodetect always goes
        /// together with stretching.
        /// </summary>
        private void PrintRange_Changed(object sender, EventArgs e)
        {
            this.EnableApply();

            if (!rbPagesScaleToOnePage.Checked)
            {
                ctrlPageOrientation.Autodetect = false;
            }
        }

        /// <summary>
        /// Previews a clone with cloned settings and page settings, so changes made in the preview
        /// never reach the real document or dialog settings.
        /// </summary>
        protected override void OnShowPagePreview()
        {
            // Aktuelle Einstellungen in Druckdokument übernehmen
            var pd = (this.Document as MultiMapViewPrintDocument).Clone() as MultiMapViewPrintDocument;
            
            pd.PrinterSettings = (PrinterSettings)base.m_printerSettings.Clone();
            pd.DefaultPageSettings = (PageSettings)base.m_printerSettings.DefaultPageSettings.Clone();

            ApplyToDocument(pd);

            var dlg = new ExtendedPrintPreviewDialog();
            dlg.Document = pd;
            // The preview is for viewing only; printing stays with this dialog.
            dlg.EnablePrint = false;
            try
            {
                dlg.ShowDialog(this);
            }
            catch (Exception e)
            {
                // Wraps any preview failure in a message that includes the printer name and shows
                // it, instead of letting it escape the dialog.
                string formattedMessage = string.Format(Printing_Resources.PreviewError, base.PrinterSettings.PrinterName);
                Exception ex = new Exception(formattedMessage, e);
                
                TraceHelper.DisplayError(this.ToIWindow(), ex);
            }
            finally
            {
                // Both the dialog and the cloned document are disposed even if the preview fails.
                dlg.Dispose();
                pd.Dispose();
            }
        }

        /// <summary>
        /// Entering a combo or page field selects the option it belongs to; nfPageTo also uses
        /// nfPageFrom_Enter.
        /// </summary>
        private void cbPrintAreas_Enter(object sender, EventArgs e)
        {
            rbPrintarea.Checked = true;
        }

		private void nfPageFrom_Enter(object sender, EventArgs e)
		{
			rbPagesSome.Checked = true;
		}

        private void cbReports_Enter(object sender, EventArgs e)
        {
            rbReport.Checked = true;
        }

        /// <summary>
        /// Turning autodetect off writes the control's orientation into the settings, and turning
        /// it on forces fit-to-one-page.
        /// </summary>
        private void ctrlPageOrientation_AutodetectChanged(object sender, EventArgs e)
        {
            if (this.ctrlPageOrientation.AutoChangeAutoDetect)
            {
                EnableApply();
            }
            if (!this.ctrlPageOrientation.Autodetect)
            {
                m_printerSettings.DefaultPageSettings.Landscape = this.ctrlPageOrientation.Landscape;
            }
            if (this.ctrlPageOrientation.Autodetect)
                rbPagesScaleToOnePage.Checked = true;
        }

        private void ctrlPageOrientation_LandscapeChanged(object sender, EventArgs e)
        {
            // Every orientation change goes straight into the shared printer settings, even while
            // the dialog is initializing; only EnableApply is gated.
            m_printerSettings.DefaultPageSettings.Landscape = this.ctrlPageOrientation.Landscape;
            if (this.ctrlPageOrientation.AutoChangeAutoDetect)
            {
                EnableApply();
            }
        }

        #region Help

        private void InitializeHelp()
        {
            // Help is tied to the form by keyword and opened as a topic.
            this.helpProvider = new LTHelpProvider()
            {
            };
            this.helpProvider.SetHelpKeyword(this, "Dialog_Drucken");
            this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            this.helpProvider.SetShowHelp(this, true);
        }

        private void EMPrintDialog_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Logs a general help action and a button-specific one, then opens the same topic the
            // provider is set up for.
            BriveVik.Services.Telemetry.LogAction("Hilfe");
            BriveVik.Services.Telemetry.LogAction("Hilfe_HelpButton");

            LTHelpProvider.ShowHelp(this, this.helpProvider.HelpNamespace, this.helpProvider.GetHelpKeyword(this));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so F1 is logged here even when a child control has focus; the base
            // then handles the key.
            if (e.KeyCode == Keys.F1)
            {
                BriveVik.Services.Telemetry.LogAction("Hilfe");
                BriveVik.Services.Telemetry.LogAction("Hilfe_F1");
            }
            base.OnKeyDown(e);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMPrintDialog));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbReports = new BriveVik.Common.Controls.Boxes.ImageComboBox();
            this.rbReport = new System.Windows.Forms.RadioButton();
            this.cbPrintAreas = new BriveVik.Common.Controls.Boxes.ImageComboBox();
            this.rbPrintarea = new System.Windows.Forms.RadioButton();
            this.rbAllPages = new System.Windows.Forms.RadioButton();
            this.rbCurrentPage = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rbPagesScaleToOnePage = new System.Windows.Forms.CheckBox();
            this.nfPageTo = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.nfPageFrom = new System.Windows.Forms.NumericUpDown();
            this.rbPagesSome = new System.Windows.Forms.RadioButton();
            this.rbPagesAll = new System.Windows.Forms.RadioButton();
            this.ctrlPageOrientation = new BriveVik.Easymap.Controls.Dialogs.PageSetup.PageOrientationControl();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCopies)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageFrom)).BeginInit();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ctrlPageOrientation);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.SetChildIndex(this.panel1, 0);
            this.groupBox3.Controls.SetChildIndex(this.ctrlPageOrientation, 0);
            this.groupBox3.Controls.SetChildIndex(this.label1, 0);
            this.groupBox3.Controls.SetChildIndex(this.editCopies, 0);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            // 
            // editCopies
            // 
            resources.ApplyResources(this.editCopies, "editCopies");
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbReports);
            this.groupBox2.Controls.Add(this.rbReport);
            this.groupBox2.Controls.Add(this.cbPrintAreas);
            this.groupBox2.Controls.Add(this.rbPrintarea);
            this.groupBox2.Controls.Add(this.rbAllPages);
            this.groupBox2.Controls.Add(this.rbCurrentPage);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cbReports
            // 
            this.cbReports.DisplayMember = "Path";
            this.cbReports.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReports.FormattingEnabled = true;
            resources.ApplyResources(this.cbReports, "cbReports");
            this.cbReports.Name = "cbReports";
            this.cbReports.ShowImageTextSeparator = true;
            this.cbReports.SelectedIndexChanged += new System.EventHandler(this.Druckumfang_Changed);
            this.cbReports.Enter += new System.EventHandler(this.cbReports_Enter);
            // 
            // rbReport
            // 
            resources.ApplyResources(this.rbReport, "rbReport");
            this.rbReport.Name = "rbReport";
            this.rbReport.UseVisualStyleBackColor = true;
            this.rbReport.CheckedChanged += new System.EventHandler(this.Druckumfang_Changed);
            // 
            // cbPrintAreas
            // 
            this.cbPrintAreas.DisplayMember = "Path";
            this.cbPrintAreas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrintAreas.FormattingEnabled = true;
            resources.ApplyResources(this.cbPrintAreas, "cbPrintAreas");
            this.cbPrintAreas.Name = "cbPrintAreas";
            this.cbPrintAreas.ShowImageTextSeparator = true;
            this.cbPrintAreas.SelectedIndexChanged += new System.EventHandler(this.Druckumfang_Changed);
            this.cbPrintAreas.Enter += new System.EventHandler(this.cbPrintAreas_Enter);
            // 
            // rbPrintarea
            // 
            resources.ApplyResources(this.rbPrintarea, "rbPrintarea");
            this.rbPrintarea.Name = "rbPrintarea";
            this.rbPrintarea.UseVisualStyleBackColor = true;
            this.rbPrintarea.CheckedChanged += new System.EventHandler(this.Druckumfang_Changed);
            // 
            // rbAllPages
            // 
            resources.ApplyResources(this.rbAllPages, "rbAllPages");
            this.rbAllPages.Name = "rbAllPages";
            this.rbAllPages.UseVisualStyleBackColor = true;
            this.rbAllPages.CheckedChanged += new System.EventHandler(this.Druckumfang_Changed);
            // 
            // rbCurrentPage
            // 
            resources.ApplyResources(this.rbCurrentPage, "rbCurrentPage");
            this.rbCurrentPage.Checked = true;
            this.rbCurrentPage.Name = "rbCurrentPage";
            this.rbCurrentPage.TabStop = true;
            this.rbCurrentPage.UseVisualStyleBackColor = true;
            this.rbCurrentPage.CheckedChanged += new System.EventHandler(this.Druckumfang_Changed);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rbPagesScaleToOnePage);
            this.groupBox4.Controls.Add(this.nfPageTo);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.nfPageFrom);
            this.groupBox4.Controls.Add(this.rbPagesSome);
            this.groupBox4.Controls.Add(this.rbPagesAll);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // rbPagesScaleToOnePage
            // 
            resources.ApplyResources(this.rbPagesScaleToOnePage, "rbPagesScaleToOnePage");
            this.rbPagesScaleToOnePage.Name = "rbPagesScaleToOnePage";
            this.rbPagesScaleToOnePage.UseVisualStyleBackColor = true;
            this.rbPagesScaleToOnePage.CheckedChanged += new System.EventHandler(this.PrintRange_Changed);
            // 
            // nfPageTo
            // 
            resources.ApplyResources(this.nfPageTo, "nfPageTo");
            this.nfPageTo.Name = "nfPageTo";
            this.nfPageTo.ValueChanged += new System.EventHandler(this.PrintRange_Changed);
            this.nfPageTo.Enter += new System.EventHandler(this.nfPageFrom_Enter);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // nfPageFrom
            // 
            resources.ApplyResources(this.nfPageFrom, "nfPageFrom");
            this.nfPageFrom.Name = "nfPageFrom";
            this.nfPageFrom.ValueChanged += new System.EventHandler(this.PrintRange_Changed);
            this.nfPageFrom.Enter += new System.EventHandler(this.nfPageFrom_Enter);
            // 
            // rbPagesSome
            // 
            resources.ApplyResources(this.rbPagesSome, "rbPagesSome");
            this.rbPagesSome.Name = "rbPagesSome";
            this.rbPagesSome.UseVisualStyleBackColor = true;
            this.rbPagesSome.CheckedChanged += new System.EventHandler(this.PrintRange_Changed);
            // 
            // rbPagesAll
            // 
            resources.ApplyResources(this.rbPagesAll, "rbPagesAll");
            this.rbPagesAll.Checked = true;
            this.rbPagesAll.Name = "rbPagesAll";
            this.rbPagesAll.TabStop = true;
            this.rbPagesAll.UseVisualStyleBackColor = true;
            this.rbPagesAll.CheckedChanged += new System.EventHandler(this.PrintRange_Changed);
            // 
            // ctrlPageOrientation
            // 
            this.ctrlPageOrientation.AutoChangeAutoDetect = true;
            this.ctrlPageOrientation.Autodetect = false;
            this.ctrlPageOrientation.Landscape = false;
            resources.ApplyResources(this.ctrlPageOrientation, "ctrlPageOrientation");
            this.ctrlPageOrientation.Name = "ctrlPageOrientation";
            this.ctrlPageOrientation.ShowAutodetect = true;
            this.ctrlPageOrientation.LandscapeChanged += new System.EventHandler(this.ctrlPageOrientation_LandscapeChanged);
            this.ctrlPageOrientation.AutodetectChanged += new System.EventHandler(this.ctrlPageOrientation_AutodetectChanged);
            // 
            // EMPrintDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Name = "EMPrintDialog";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.EMPrintDialog_HelpButtonClicked);
            this.KeyPreview = true;
            this.Load += new System.EventHandler(this.EMPrintDialog_Load);
            this.Controls.SetChildIndex(this.button2, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.btnApply, 0);
            this.Controls.SetChildIndex(this.btnPrint, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.groupBox4, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCopies)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageFrom)).EndInit();
            this.ResumeLayout(false);

        }
        protected GroupBox groupBox2;
        protected GroupBox groupBox4;
        protected ImageComboBox cbPrintAreas;
        protected RadioButton rbPrintarea;
        protected RadioButton rbAllPages;
        protected RadioButton rbCurrentPage;
        protected NumericUpDown nfPageFrom;
        protected RadioButton rbPagesSome;
        protected RadioButton rbPagesAll;
        /// <summary>
        /// This is a CheckBox, independent of the page-range radio buttons.
        /// </summary>
        protected CheckBox rbPagesScaleToOnePage;
        protected NumericUpDown nfPageTo;
        protected Label label5;
        /// <summary>
        /// Private, unlike the other controls, so subclasses cannot reach the orientation control.
        /// </summary>
        private Easymap.Controls.Dialogs.PageSetup.PageOrientationControl ctrlPageOrientation;
        protected RadioButton rbReport;
        protected ImageComboBox cbReports;

		#endregion
    }
}
