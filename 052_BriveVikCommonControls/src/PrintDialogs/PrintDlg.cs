/*
 * Edits a PrinterSettings object, normally the one belonging to the assigned PrintDocument,
 * through a printer list and a copies box. OnLoad fills the controls from the settings. User
 * changes enable the apply button, and Apply writes the printer name and copy count back and
 * records that settings were applied. Print applies and closes with OK, and preview applies and
 * opens a standard preview of the document. Close returns Yes if Apply ever ran and Cancel
 * otherwise. Derived dialogs override the four virtual hooks and share m_printerSettings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PrintDialogs
{
    /// <summary>
    /// Print dialog of the program: printer, number of copies, preview, apply and print. Works
    /// on the printer settings of <see cref="Document"/>; derived dialogs add their own options
    /// and take part through <see cref="InitControlsFromPrinterSettings"/>, <see cref="Apply"/>,
    /// <see cref="EnableApply"/> and <see cref="OnShowPagePreview"/>.
    /// Results: OK = print, Yes = settings applied without printing, Cancel = nothing applied.
    /// </summary>
    public class PrintDlg : Form
    {
        protected PrinterSettings m_printerSettings;
        private PrintDocument m_document;
        /// <summary>
        /// Set by every Apply and never cleared; it decides between Yes and Cancel when the dialog
        /// is closed.
        /// </summary>
        private bool m_applied;

        protected GroupBox groupBox1;
        protected GroupBox groupBox3;
        protected ComboBox cbPrinter;
        protected Label labelPrinter;
        protected Label label1;
        protected NumericUpDown editCopies;
        protected Panel panel1;
        protected Button btnPreview;
        protected Button btnPrint;
        protected Button btnApply;
        protected Button button2;

        public PrintDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The document to print; the dialog works on its printer settings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrintDocument Document
        {
            get { return m_document; }
            set
            {
                m_document = value;
                // Replaces any settings given earlier. A null document leaves them null until the
                // PrinterSettings getter or OnLoad creates new ones.
                m_printerSettings = value?.PrinterSettings;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrinterSettings PrinterSettings
        {
            // Never returns null: default settings are created on first read if none were set.
            get
            {
                if (m_printerSettings == null)
                    m_printerSettings = new PrinterSettings();
                return m_printerSettings;
            }
            set { m_printerSettings = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (m_printerSettings == null)
                m_printerSettings = m_document?.PrinterSettings ?? new PrinterSettings();
            InitControlsFromPrinterSettings(true);
            // Filling the controls fires their change handlers, which enable the apply button. It
            // is disabled afterwards so that it reflects only user changes.
            btnApply.Enabled = false;
            base.OnLoad(e);
        }

        /// <summary>
        /// Fills the controls from the printer settings. With <paramref name="bComplete"/> the
        /// list of printers is filled as well.
        /// </summary>
        protected virtual void InitControlsFromPrinterSettings(bool bComplete)
        {
            if (m_printerSettings == null)
                return;
            if (bComplete)
            {
                cbPrinter.Items.Clear();
                foreach (string printer in PrinterSettings.InstalledPrinters)
                    cbPrinter.Items.Add(printer);
            }
            // A printer that is not installed is still added, so the current name stays selected.
            // An empty name leaves the index at -1, which clears the selection.
            int index = cbPrinter.Items.IndexOf(m_printerSettings.PrinterName);
            if (index < 0 && !string.IsNullOrEmpty(m_printerSettings.PrinterName))
                index = cbPrinter.Items.Add(m_printerSettings.PrinterName);
            cbPrinter.SelectedIndex = index;

            // Copies are clamped into the box's range, so 0 shows as 1 and 1500 shows as 999.
            decimal copies = Math.Max(1, (int)m_printerSettings.Copies);
            editCopies.Value = Math.Min(editCopies.Maximum, copies);
        }

        /// <summary>
        /// Marks the settings as changed by the user.
        /// </summary>
        protected virtual void EnableApply()
        {
            btnApply.Enabled = true;
        }

        /// <summary>
        /// Writes the controls into the printer settings.
        /// </summary>
        protected virtual void Apply()
        {
            if (m_printerSettings == null)
                return;
            string printer = cbPrinter.SelectedItem as string;
            if (!string.IsNullOrEmpty(printer) && printer != m_printerSettings.PrinterName)
                m_printerSettings.PrinterName = printer;
            // The box allows only 1 to 999, so the cast to short cannot overflow.
            m_printerSettings.Copies = (short)editCopies.Value;
            m_applied = true;
            btnApply.Enabled = false;
        }

        /// <summary>
        /// Shows the preview of the document with the settings in the dialog.
        /// </summary>
        protected virtual void OnShowPagePreview()
        {
            if (m_document == null)
                return;
            // Applying first makes the preview use what the dialog shows, and it also counts as
            // applied when the dialog is closed.
            Apply();
            using (var dlg = new PrintPreviewDialog())
            {
                dlg.Document = m_document;
                dlg.ShowDialog(this);
            }
        }

        private void cbPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            string printer = cbPrinter.SelectedItem as string;
            // Only a different, non-empty name changes the settings. Reselecting the printer
            // already set, as the initial fill does, just enables apply.
            if (m_printerSettings != null && !string.IsNullOrEmpty(printer) && printer != m_printerSettings.PrinterName)
            {
                // A new printer brings its own paper sizes: the controls are filled anew.
                m_printerSettings.PrinterName = printer;
                InitControlsFromPrinterSettings(false);
            }
            EnableApply();
        }

        private void editCopies_ValueChanged(object sender, EventArgs e)
        {
            EnableApply();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            OnShowPagePreview();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The settings are written before setting DialogResult closes the form.
            Apply();
            DialogResult = DialogResult.OK;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Also reached by Escape, since this is the CancelButton; the form closes with
            // whichever result is set here.
            DialogResult = m_applied ? DialogResult.Yes : DialogResult.Cancel;
        }

        /// <summary>
        /// Builds the fixed layout. The copies range of 1 to 999 set here is what the clamping and
        /// the short cast rely on. editCopies gets its initial value before its ValueChanged
        /// handler is attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.labelPrinter = new Label();
            this.cbPrinter = new ComboBox();
            this.groupBox3 = new GroupBox();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.editCopies = new NumericUpDown();
            this.btnPreview = new Button();
            this.btnPrint = new Button();
            this.btnApply = new Button();
            this.button2 = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)(this.editCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelPrinter);
            this.groupBox1.Controls.Add(this.cbPrinter);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(460, 60);
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Drucker";
            // 
            // labelPrinter
            // 
            this.labelPrinter.AutoSize = true;
            this.labelPrinter.Location = new Point(10, 26);
            this.labelPrinter.Name = "labelPrinter";
            this.labelPrinter.Text = "Name:";
            // 
            // cbPrinter
            // 
            this.cbPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPrinter.Location = new Point(80, 22);
            this.cbPrinter.Name = "cbPrinter";
            this.cbPrinter.Size = new Size(365, 21);
            this.cbPrinter.SelectedIndexChanged += new EventHandler(this.cbPrinter_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.editCopies);
            this.groupBox3.Location = new Point(12, 80);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(460, 60);
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Papier: {0}";
            // 
            // panel1
            // 
            this.panel1.Location = new Point(220, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(230, 36);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 26);
            this.label1.Name = "label1";
            this.label1.Text = "Exemplare:";
            // 
            // editCopies
            // 
            this.editCopies.Location = new Point(80, 22);
            this.editCopies.Minimum = 1;
            this.editCopies.Maximum = 999;
            this.editCopies.Value = 1;
            this.editCopies.Name = "editCopies";
            this.editCopies.Size = new Size(60, 20);
            this.editCopies.ValueChanged += new EventHandler(this.editCopies_ValueChanged);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new Point(12, 150);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(90, 23);
            this.btnPreview.Text = "Vorschau";
            this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new Point(200, 150);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new Size(90, 23);
            this.btnPrint.Text = "Drucken";
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new Point(296, 150);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(90, 23);
            this.btnApply.Text = "Übernehmen";
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(392, 150);
            this.button2.Name = "button2";
            this.button2.Size = new Size(80, 23);
            this.button2.Text = "Schließen";
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // PrintDlg
            // 
            this.AcceptButton = this.btnPrint;
            this.CancelButton = this.button2;
            this.ClientSize = new Size(484, 185);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Drucken";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize)(this.editCopies)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
