/*
 * Asks the user for a target file path inside a wizard and keeps the wizard on the page until that
 * path can be used for saving. It uses a SaveFileDialog with its own existence and overwrite
 * checks switched off, because OnPageValidating performs them: it adds a missing default
 * extension, resolves the name, checks its characters, asks before replacing an existing file, and
 * offers to create a missing directory. Existence checks and directory creation go through
 * FileManager, with a progress service from the parent wizard when one is available. All message
 * texts come from LocalizedText components loaded from resources in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Wizard-Page zum Abfragen des Speicherpfads.
    /// </summary>
    public class FileSaveWizardPage : FileChooseWizardPage
    {
        /// <summary>
        /// Localized message texts. The error texts are format strings that receive the path as
        /// {0}, and the text for a failed directory creation also receives the exception message as
        /// {1}.
        /// </summary>
        private LocalizedText localizedTextErrInvalidFilename;
        private LocalizedText localizedTextErrSchonVorhandenErsetzen;
        private LocalizedText localizedTextSpeichernUnterBestaetigen;
        private LocalizedText localizedTextErrPfadExistiertNichtAnlegen;
        private LocalizedText localizedTextPfadKonnteNichtAngelegtWerden;
        private LocalizedText localizedTextFehler;
        private System.ComponentModel.IContainer components;

        #region Constructors / Destructors

        /// <summary>
        /// Konstruktor der WizardPage.
        /// </summary>
        public FileSaveWizardPage()
        {
            InitializeComponent();

            WarnIfFileExists = true;
            CheckDirectoryExists = true;

            ApplyAutoScaleModeFont(typeof(FileSaveWizardPage));
        }

        #endregion Constructors / Destructors

        #region Public methodes

        protected override FileDialog CreateFileDialog()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // The dialog must accept names of files that do not exist yet and must not ask about
            // overwriting. OnPageValidating asks instead when WarnIfFileExists is set, so
            // otherwise the user could be asked twice.
            dlg.CheckFileExists = false;
            dlg.OverwritePrompt = false;
            return dlg;

        }

        /// <summary>
        /// Sollte eine Warnung angezeigt werden, wenn die Datei bereits existiert?
        /// </summary>
        [DefaultValue(true)]
        public bool WarnIfFileExists { get; set; }

        /// <summary>
        /// Soll überprüft werden, oder das Verzeichnis existiert?
        /// </summary>
        [DefaultValue(true)]
        public bool CheckDirectoryExists { get; set; }

        /// <summary>
        /// Ist eine DefaultExtension gesetzt,
        /// dann wird die Dateierweiterung des Dateinamens durch sie ersetzt.
        /// </summary>
        public override string Filename
        {
            set
            {
                // Null or empty names pass through unchanged; otherwise the extension is replaced,
                // e.g. report.txt with DefaultExtension pdf becomes report.pdf.
                if (!string.IsNullOrEmpty(value))
                    if(!string.IsNullOrEmpty(DefaultExtension))
                    {
                        value = Path.ChangeExtension(value, DefaultExtension);
                    }
                base.Filename = value;
            }
            get
            {
                return base.Filename;
            }
        }
        #endregion Public methodes

        #region IWizardPage Members

        /// <summary>
        /// Splits the path with UrlPath and rejects invalid path characters in the directory part,
        /// and an empty last segment or invalid file name characters in it. It then recurses on the
        /// directory while that still has a last segment, so every segment is checked as a file
        /// name. Any exception from the splitting counts as invalid.
        /// </summary>
        private static bool IsValidFilename(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            try
            {
                string dir = UrlPath.GetDirectoryName(path);
                string file = UrlPath.GetFileName(path);

                if (!string.IsNullOrEmpty(dir) && dir.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    return false;

                if (string.IsNullOrEmpty(file) || file.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return false;

                if (!string.IsNullOrEmpty(dir) && !string.IsNullOrEmpty(UrlPath.GetFileName(dir)))
                    return IsValidFilename(dir);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prüft die Page auf Gültigkeit
        /// </summary>
        public bool ExtlCheckPageValid()
        {
            return ValidatePage(false);
        }

        /// <summary>
        /// Adds the separator only when it is missing: name with .csv or with csv both give
        /// name.csv.
        /// </summary>
        private static string AppendExtension(string path, string extension)
        {
            if (extension.StartsWith("."))
                return path + extension;
            return string.Format("{0}.{1}", path, extension);
        }
        /// <summary>
        /// Hook for derived pages to map the entered name to the path that is actually checked.
        /// Every check and message below uses the resolved path, while Filename keeps the entered
        /// value.
        /// </summary>
        protected virtual string GetResolvedFilename(string filename)
        {
            return filename;
        }
        protected override bool OnPageValidating()
        {
            if (!base.OnPageValidating())
                return false;

            // Null when the parent wizard is no IServiceProviderSite or offers no IProgress. The
            // using blocks below then hold null, which C# allows, so all checks still run without
            // progress.
            IProgress progress = (ParentWizard as IServiceProviderSite)?.ServiceProvider?.GetService<IProgress>();
            try
            {
                // Only a name without any extension gets DefaultExtension appended; assigning
                // Filename then also runs the overriding setter.
                if (!string.IsNullOrEmpty(this.Filename))
                    if (UrlPath.GetExtension(this.Filename).Length == 0)
                    {
                        this.Filename = AppendExtension(this.Filename, DefaultExtension);
                    }
                string resolvedFilename = GetResolvedFilename(Filename);

                // 1. Filename gültig?
                if (!IsValidFilename(resolvedFilename))
                {
                    string msg = string.Format(localizedTextErrInvalidFilename.Value, resolvedFilename);

                    MessageBox.Show(this,
                        msg,
                        localizedTextFehler.Value,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);

                    return false;
                }

                if (WarnIfFileExists)
                {
                    // 2. Datei existiert bereits
                    bool exists = false;
                    // A failed existence check is reported and keeps the wizard on this page.
                    using (IProgressOperation op2 = progress?.BeginOperation(resolvedFilename))
                    {
                        try
                        {
                            // The task result is read synchronously through Result so that
                            // validation can decide before it returns.
                            exists = FileManager.Instance.FileExistsAsync(new FileProviderArgs(resolvedFilename, this.ToIWindow())
                            { Progress = op2 })
                                .WaitModal().Result;

                        }
                        catch (Exception ex)
                        {
                            ex.TraceAndReportError();
                            return false;
                        }
                    }

                    if (exists)
                    {
                        string msg = string.Format(localizedTextErrSchonVorhandenErsetzen.Value, resolvedFilename);
                        DialogResult res = MessageBox.Show(this,
                            msg,
                            localizedTextSpeichernUnterBestaetigen.Value,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button2);

                        // No is the default button, so pressing Enter keeps the existing file and
                        // stays on the page.
                        if (res == DialogResult.No)
                            return false;
                    }
                }

                // 3. Pfad existiert nicht
                string dir = UrlPath.GetDirectoryName(resolvedFilename);
                // Unlike the file check, a failing directory check is only reported. exists stays
                // false, so the user is then offered to create the directory.
                if (CheckDirectoryExists)
                {
                    bool exists = false;
                    using (IProgressOperation op = progress?.BeginOperation(dir))
                    {
                        try
                        {
                            exists =
                            FileManager.Instance.DirectoryExistsAsync(new FileProviderArgs(dir, this.ToIWindow())
                            { Progress = op })
                                .WaitModal().Result;
                        }
                        catch (Exception ex)
                        {
                            ex.TraceAndReportError();
                        }
                    }
                    if (!exists)
                    {
                        string msg = string.Format(localizedTextErrPfadExistiertNichtAnlegen, dir);
                        DialogResult res = MessageBox.Show(this,
                            msg,
                            localizedTextSpeichernUnterBestaetigen.Value,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button2);

                        // Declining keeps the page; accepting creates the directory, and success
                        // falls through to true without checking again.
                        if (res == DialogResult.No)
                            return false;
                        try
                        {
                            using (IProgressOperation op = progress?.BeginOperation(dir))
                            {
                                FileManager.Instance.CreateDirectoryAsync(new FileProviderArgs(dir, this.ToIWindow())
                                { Progress = op })
                                    .WaitModal();
                            }
                        }
                        catch(Exception ex)
                        {
                            msg = string.Format(localizedTextPfadKonnteNichtAngelegtWerden.Value, dir, ex.Message);
                            TraceHelper.DisplayError(this.ToIWindow(), ex, msg, true);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, for example from the extension step or GetResolvedFilename,
                // is shown as an invalid file name using the unresolved Filename.
                string msg = string.Format(localizedTextErrInvalidFilename.Value, this.Filename);

                TraceHelper.DisplayError(this.ToIWindow(), ex, msg, true);
                return false;
            }
            return true;
        }
        protected override void OnFilenameChanged()
        {
            base.OnFilenameChanged();

        }
        #endregion IWizardPage Members

        #region Component Designer generated code

        /// <summary>
        /// Creates the LocalizedText components inside the components container and fills them from
        /// resources by name. errorProvider1 and panelFile are inherited, so only their init and
        /// layout calls are bracketed here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSaveWizardPage));
            this.localizedTextErrInvalidFilename = new LocalizedText(this.components);
            this.localizedTextErrSchonVorhandenErsetzen = new LocalizedText(this.components);
            this.localizedTextSpeichernUnterBestaetigen = new LocalizedText(this.components);
            this.localizedTextErrPfadExistiertNichtAnlegen = new LocalizedText(this.components);
            this.localizedTextPfadKonnteNichtAngelegtWerden = new LocalizedText(this.components);
            this.localizedTextFehler = new LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panelFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // localizedTexts
            // 
            resources.ApplyResources(this.localizedTextErrInvalidFilename, "localizedTextErrInvalidFilename");
            resources.ApplyResources(this.localizedTextErrSchonVorhandenErsetzen, "localizedTextErrSchonVorhandenErsetzen");
            resources.ApplyResources(this.localizedTextSpeichernUnterBestaetigen, "localizedTextSpeichernUnterBestaetigen");
            resources.ApplyResources(this.localizedTextErrPfadExistiertNichtAnlegen, "localizedTextErrPfadExistiertNichtAnlegen");
            resources.ApplyResources(this.localizedTextPfadKonnteNichtAngelegtWerden, "localizedTextPfadKonnteNichtAngelegtWerden");
            resources.ApplyResources(this.localizedTextFehler, "localizedTextFehler");
            // 
            // FileSaveWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FileSaveWizardPage";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panelFile.ResumeLayout(false);
            this.panelFile.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
