/*
 * Collects one file path, whose value is simply the combo box text. The button opens a file dialog
 * preset from that text and writes the chosen path back. Every text change clears the error mark
 * and calls FireChanged, and validation keeps the wizard on the page while the text is empty or
 * whitespace only. The dialog is created once in the constructor through the overridable
 * CreateFileDialog, so Filter and DefaultExtension act on whatever dialog a subclass returns.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Wizard-Page zum Auswählen einer Datei: Eingabefeld mit Schaltfläche für den Dateidialog,
    /// darunter ein Hinweistext.
    /// </summary>
    public class FileChooseWizardPage : WizardPage
    {
        protected Panel panelSpacerTop;
        protected Label lblTitle;
        protected Panel panelFile;
        protected ComboBox filecomboBox;
        protected Panel panelSpacerFolderButton;
        protected Button btnFolder;
        protected Panel panelSpacerFileBottom;
        protected RichTextBox richTextBoxHinweise;
        protected ErrorProvider errorProvider1;

        /// <summary>
        /// Der Dialog hinter <see cref="btnFolder"/>; kommt aus <see cref="CreateFileDialog"/>.
        /// </summary>
        protected FileDialog fileDialog;

        /// <summary>
        /// Keeps the extension exactly as given, with or without its dot, while the dialog gets it
        /// without the dot.
        /// </summary>
        private string m_defaultExtension;

        #region Constructors / Destructors

        public FileChooseWizardPage()
        {
            InitializeComponent();
            // CreateFileDialog is a virtual call made from this constructor, so an override runs
            // before the subclass's own constructor body and cannot use fields set there; Filter
            // and DefaultExtension need this assignment to have run.
            fileDialog = CreateFileDialog();
        }

        #endregion Constructors / Destructors

        #region Public methodes

        /// <summary>
        /// Erzeugt den Dateidialog; Unterklassen liefern z.B. einen SaveFileDialog.
        /// </summary>
        protected virtual FileDialog CreateFileDialog()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // The default dialog accepts only files that already exist.
            dlg.CheckFileExists = true;
            return dlg;
        }

        /// <summary>
        /// Der gewählte Dateiname (mit Pfad).
        /// </summary>
        public virtual string Filename
        {
            get { return filecomboBox.Text; }
            // Assigning null stores an empty text.
            set { filecomboBox.Text = value ?? ""; }
        }

        /// <summary>
        /// Filter des Dateidialogs, z.B. "Textdateien (*.txt)|*.txt".
        /// </summary>
        public string Filter
        {
            get { return fileDialog.Filter; }
            set { fileDialog.Filter = value ?? ""; }
        }

        /// <summary>
        /// Dateierweiterung, die fehlenden Dateinamen angehängt wird (mit oder ohne Punkt).
        /// </summary>
        [DefaultValue(null)]
        public string DefaultExtension
        {
            get { return m_defaultExtension; }
            set
            {
                m_defaultExtension = value;
                // Example: ".csv" is stored as ".csv" and the dialog gets "csv"; null gives the
                // dialog an empty extension.
                fileDialog.DefaultExt = value == null ? "" : value.TrimStart('.');
            }
        }

        /// <summary>
        /// Makes a file name from a free text: characters not allowed in file names become '_',
        /// and the extension is appended, e.g. ("Umsatz 3/2024", "xlsx") gives "Umsatz 3_2024.xlsx".
        /// </summary>
        public static string CreateFilename(string name, string extension)
        {
            StringBuilder sb = new StringBuilder(name ?? "");
            // Each invalid character is replaced on its own; the result is trimmed only
            // afterwards, so blanks produced at the ends are removed too.
            foreach (char c in Path.GetInvalidFileNameChars())
                sb.Replace(c, '_');
            string filename = sb.ToString().Trim();

            if (string.IsNullOrEmpty(extension))
                return filename;
            // Example: ("Bericht.txt", ".TXT") keeps "Bericht.txt", because the ending is compared
            // case-insensitively; (null, "pdf") gives ".pdf".
            if (!extension.StartsWith("."))
                extension = "." + extension;
            if (filename.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return filename;
            return filename + extension;
        }

        #endregion Public methodes

        #region IWizardPage Members

        /// <summary>
        /// Wird gerufen, wenn der Dateiname geändert wurde.
        /// </summary>
        protected virtual void OnFilenameChanged()
        {
            // Clearing the mark here makes an error from a failed validation vanish as soon as the
            // user types.
            errorProvider1.SetError(filecomboBox, "");
            FireChanged();
        }

        /// <summary>
        /// Ohne Dateinamen bleibt der Assistent auf der Seite.
        /// </summary>
        protected override bool OnPageValidating()
        {
            // When the base refuses, the page returns without setting or clearing its own error
            // mark.
            if (!base.OnPageValidating())
                return false;

            // Whitespace-only text counts as missing.
            if (string.IsNullOrEmpty(Filename) || Filename.Trim().Length == 0)
            {
                errorProvider1.SetError(filecomboBox, "Bitte einen Dateinamen angeben.");
                return false;
            }
            errorProvider1.SetError(filecomboBox, "");
            return true;
        }

        #endregion IWizardPage Members

        private void filecomboBox_TextChanged(object sender, EventArgs e)
        {
            OnFilenameChanged();
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            // Path methods throw ArgumentException on some invalid input; the catch then opens the
            // dialog without a preset name.
            string current = Filename;
            try
            {
                if (!string.IsNullOrEmpty(current))
                {
                    // A bare file name yields an empty directory, and a directory that does not
                    // exist is not used, so the dialog keeps its previous initial directory.
                    string dir = Path.GetDirectoryName(current);
                    if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                        fileDialog.InitialDirectory = dir;
                    fileDialog.FileName = Path.GetFileName(current);
                }
            }
            catch (ArgumentException)
            {
                // An entered name with invalid characters just opens the dialog without preset.
                fileDialog.FileName = "";
            }

            // Only OK writes back, and the new text then reaches OnFilenameChanged through
            // TextChanged.
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
                Filename = fileDialog.FileName;
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.errorProvider1 = new ErrorProvider();
            this.panelSpacerTop = new Panel();
            this.lblTitle = new Label();
            this.panelFile = new Panel();
            this.filecomboBox = new ComboBox();
            this.panelSpacerFolderButton = new Panel();
            this.btnFolder = new Button();
            this.panelSpacerFileBottom = new Panel();
            this.richTextBoxHinweise = new RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panelSpacerTop.SuspendLayout();
            this.panelFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // panelSpacerTop
            // 
            this.panelSpacerTop.Controls.Add(this.lblTitle);
            this.panelSpacerTop.Dock = DockStyle.Top;
            this.panelSpacerTop.Height = 24;
            this.panelSpacerTop.Name = "panelSpacerTop";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(0, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Dateiname:";
            // 
            // panelFile
            // 
            this.panelFile.Controls.Add(this.panelSpacerFolderButton);
            this.panelFile.Controls.Add(this.btnFolder);
            this.panelFile.Dock = DockStyle.Top;
            this.panelFile.Height = 24;
            this.panelFile.Name = "panelFile";
            // 
            // filecomboBox
            // 
            // A child of the page itself (pages derived in the designer order it among the page's
            // controls), laid over the row of the folder button.
            this.filecomboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.filecomboBox.Location = new System.Drawing.Point(12, 36);
            this.filecomboBox.Width = 340;
            this.filecomboBox.Name = "filecomboBox";
            this.filecomboBox.TabIndex = 0;
            this.filecomboBox.TextChanged += new EventHandler(this.filecomboBox_TextChanged);
            // 
            // panelSpacerFolderButton
            // 
            this.panelSpacerFolderButton.Dock = DockStyle.Right;
            this.panelSpacerFolderButton.Name = "panelSpacerFolderButton";
            this.panelSpacerFolderButton.Width = 6;
            // 
            // btnFolder
            // 
            this.btnFolder.Dock = DockStyle.Right;
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(30, 23);
            this.btnFolder.TabIndex = 1;
            this.btnFolder.Text = "...";
            this.btnFolder.Click += new EventHandler(this.btnFolder_Click);
            // 
            // panelSpacerFileBottom
            // 
            this.panelSpacerFileBottom.Dock = DockStyle.Top;
            this.panelSpacerFileBottom.Height = 12;
            this.panelSpacerFileBottom.Name = "panelSpacerFileBottom";
            // 
            // richTextBoxHinweise
            // 
            this.richTextBoxHinweise.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxHinweise.BorderStyle = BorderStyle.None;
            this.richTextBoxHinweise.Dock = DockStyle.Fill;
            this.richTextBoxHinweise.Name = "richTextBoxHinweise";
            this.richTextBoxHinweise.ReadOnly = true;
            this.richTextBoxHinweise.TabIndex = 2;
            this.richTextBoxHinweise.TabStop = false;
            // 
            // FileChooseWizardPage
            // 
            this.Controls.Add(this.filecomboBox);
            this.Controls.Add(this.richTextBoxHinweise);
            this.Controls.Add(this.panelSpacerFileBottom);
            this.Controls.Add(this.panelFile);
            this.Controls.Add(this.panelSpacerTop);
            this.Name = "FileChooseWizardPage";
            this.Padding = new Padding(12);
            this.Size = new System.Drawing.Size(400, 200);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panelSpacerTop.ResumeLayout(false);
            this.panelSpacerTop.PerformLayout();
            this.panelFile.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
