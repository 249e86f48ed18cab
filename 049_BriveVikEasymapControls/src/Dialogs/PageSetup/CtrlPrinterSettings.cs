/*
 * A user control for choosing the printer on the page setup. Assigning PhysicalPrinterSettings
 * refills the combo box with the installed printers and preselects that object's printer. A user
 * choice writes PrinterName back into the same object, and the paper label then shows the chosen
 * printer's default paper. While the combo box is being refilled, m_filling keeps its selection
 * events from writing back the printer name.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using BriveVik.Common.Printing;

namespace BriveVik.Easymap.Controls.Dialogs.PageSetup
{
    /// <summary>
    /// Printer choice for the page setup: picks one of the installed printers into
    /// <see cref="PhysicalPrinterSettings"/> (the object is changed in place, so the page that
    /// handed it over sees the choice) and shows that printer's default paper.
    /// </summary>
    public class CtrlPrinterSettings : UserControl
    {
        private Label lblPrinter;
        private ComboBox cmbPrinter;
        private Label lblPaper;
        private PrinterSettings m_physicalPrinterSettings;
        /// <summary>
        /// True only while FillPrinters rebuilds the items; the selection handler then ignores
        /// changes.
        /// </summary>
        private bool m_filling;

        public CtrlPrinterSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page settings of the printed page; kept for the dialog that shows this control.
        /// </summary>
        public DeviceIndependentPageSettings PhysicalPageSettings { get; set; }

        public PrinterSettings PhysicalPrinterSettings
        {
            get { return m_physicalPrinterSettings; }
            set
            {
                m_physicalPrinterSettings = value;
                FillPrinters();
            }
        }

        private void FillPrinters()
        {
            m_filling = true;
            try
            {
                cmbPrinter.Items.Clear();
                foreach (string name in InstalledPrinters.GetInstalledPrinters())
                    cmbPrinter.Items.Add(name);

                if (m_physicalPrinterSettings != null)
                    cmbPrinter.SelectedItem = m_physicalPrinterSettings.PrinterName;

                // Without settings or installed printers there is nothing to choose, so the box is
                // disabled.
                cmbPrinter.Enabled = m_physicalPrinterSettings != null && cmbPrinter.Items.Count > 0;
            }
            finally
            {
                m_filling = false;
            }
            // This runs after the flag is reset, so the label always reflects the settings as they
            // stand.
            UpdatePaperText();
        }

        private void cmbPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips refills, missing settings and a cleared selection, so PrinterName is never set
            // to null.
            if (m_filling || m_physicalPrinterSettings == null || cmbPrinter.SelectedItem == null)
                return;

            m_physicalPrinterSettings.PrinterName = (string)cmbPrinter.SelectedItem;
            UpdatePaperText();
        }

        private void UpdatePaperText()
        {
            string text = string.Empty;
            try
            {
                // Without settings or for an invalid printer, the label stays empty.
                if (m_physicalPrinterSettings != null && m_physicalPrinterSettings.IsValid)
                {
                    // A4 at 827 x 1169 gives 827 * 0.0254 = 21.0 and 1169 * 0.0254 = 29.7, shown
                    // as 21.0 x 29.7 cm.
                    PaperSize paper = m_physicalPrinterSettings.DefaultPageSettings.PaperSize;
                    // PaperSize is given in hundredths of an inch.
                    text = string.Format("Papier: {0} ({1:0.0} x {2:0.0} cm)", paper.PaperName, paper.Width * 0.0254, paper.Height * 0.0254);
                }
            }
            catch (InvalidPrinterException)
            {
            }
            // A printer that fails while its paper is being read also leaves the label empty.
            lblPaper.Text = text;
        }

        private void InitializeComponent()
        {
            this.lblPrinter = new System.Windows.Forms.Label();
            this.cmbPrinter = new System.Windows.Forms.ComboBox();
            this.lblPaper = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblPrinter
            // 
            this.lblPrinter.AutoSize = true;
            this.lblPrinter.Location = new System.Drawing.Point(8, 11);
            this.lblPrinter.Name = "lblPrinter";
            this.lblPrinter.Text = "Drucker:";
            // 
            // cmbPrinter
            // 
            this.cmbPrinter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinter.Location = new System.Drawing.Point(70, 8);
            this.cmbPrinter.Name = "cmbPrinter";
            this.cmbPrinter.Size = new System.Drawing.Size(260, 21);
            this.cmbPrinter.TabIndex = 0;
            this.cmbPrinter.SelectedIndexChanged += new System.EventHandler(this.cmbPrinter_SelectedIndexChanged);
            // 
            // lblPaper
            // 
            this.lblPaper.AutoSize = true;
            this.lblPaper.Location = new System.Drawing.Point(8, 40);
            this.lblPaper.Name = "lblPaper";
            // 
            // CtrlPrinterSettings
            // 
            this.Controls.Add(this.lblPrinter);
            this.Controls.Add(this.cmbPrinter);
            this.Controls.Add(this.lblPaper);
            this.Name = "CtrlPrinterSettings";
            this.Size = new System.Drawing.Size(340, 64);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
