/*
 * Shows a modal property grid with a document's file data and description fields, and writes the
 * edited description back only when the dialog ends with OK. DocInfo copies every value from the
 * document when it is built, and the grid edits only that copy, so Cancel or the close box leave
 * the document untouched. Apply writes just the six description fields; the file fields are
 * read-only in the grid and are never written. For a read-only document the OK button is disabled,
 * so nothing can be written back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.DocInfo
{
    /// <summary>
    /// The document information dialog (File / Properties): shows file, version and author data of
    /// the document and lets the user edit title, subject, keywords, category, status and
    /// comments. The edited values are written back only with OK.
    /// </summary>
    public static class DocInfoHelper
    {
        public static DialogResult ShowDocInfoDialog(IWin32Window owner, EMDocument doc)
        {
            if (doc == null)
            {
                // A null document is rejected before any window is made.
                throw new ArgumentNullException(nameof(doc));
            }
            // The snapshot is taken once, before the dialog opens; the grid edits it, not the
            // document.
            DocInfo info = new DocInfo(doc);
            using (Form dlg = new Form())
            {
                dlg.Text = "Eigenschaften der Kartenmappe";
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowInTaskbar = false;
                dlg.MinimizeBox = false;
                dlg.MaximizeBox = false;
                dlg.ClientSize = new System.Drawing.Size(480, 420);

                PropertyGrid grid = new PropertyGrid
                {
                    Dock = DockStyle.Fill,
                    ToolbarVisible = false,
                    PropertySort = PropertySort.Categorized,
                    SelectedObject = info
                };
                // The grid is added before the bottom-docked button row. WinForms docks in reverse
                // order of the control collection, so the row takes its height first and the grid
                // fills the rest.
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6) };
                Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, AutoSize = true };
                // With OK disabled, a read-only document's edits can only be dropped.
                Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true, Enabled = !doc.ReadOnly };
                buttons.Controls.Add(btnCancel);
                buttons.Controls.Add(btnOK);
                dlg.Controls.Add(grid);
                dlg.Controls.Add(buttons);
                // OK carries DialogResult.OK, so a click closes the dialog with that result;
                // Escape maps to Cancel.
                dlg.AcceptButton = btnOK;
                dlg.CancelButton = btnCancel;

                DialogResult result = dlg.ShowDialog(owner);
                // Cancel, Escape and the close box give other results, and the edited copy is
                // simply discarded.
                if (result == DialogResult.OK)
                {
                    info.Apply(doc);
                }
                // The result is passed on so the caller can tell whether the description was
                // written.
                return result;
            }
        }

        /// <summary>
        /// What the dialog shows; the editable values are copies until Apply.
        /// </summary>
        private sealed class DocInfo
        {
            /// <summary>
            /// Copies every shown value from the document; later edits go to these properties only.
            /// </summary>
            public DocInfo(EMDocument doc)
            {
                Datei = doc.Filename;
                // A missing DocVersion shows as an empty field instead of throwing.
                Dokumentversion = doc.DocVersion?.ToString();
                ErstelltVon = doc.CreatedBy;
                ErstelltAm = doc.CreateDate;
                ErstelltMitVersion = doc.CreateAppVersion;
                ZuletztGespeichertVon = doc.LastSavedBy;
                ZuletztGespeichertAm = doc.LastSavedDate;
                Titel = doc.DocTitle;
                Thema = doc.DocSubject;
                Stichwoerter = doc.DocKeywords;
                Kategorie = doc.DocCategory;
                Status = doc.DocStatus;
                Kommentare = doc.DocComments;
            }

            /// <summary>
            /// All six fields are assigned whether or not they were changed, so unchanged ones get
            /// their earlier values back.
            /// </summary>
            public void Apply(EMDocument doc)
            {
                doc.DocTitle = Titel;
                doc.DocSubject = Thema;
                doc.DocKeywords = Stichwoerter;
                doc.DocCategory = Kategorie;
                doc.DocStatus = Status;
                doc.DocComments = Kommentare;
            }

            /// <summary>
            /// ReadOnly(true) makes the grid show the file fields without letting them be edited;
            /// they have getters only, and Apply does not touch them.
            /// </summary>
            [Category("Datei"), ReadOnly(true)]
            public string Datei { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Dokumentversion")]
            public string Dokumentversion { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Erstellt von")]
            public string ErstelltVon { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Erstellt am")]
            public DateTime ErstelltAm { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Erstellt mit Version")]
            public string ErstelltMitVersion { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Zuletzt gespeichert von")]
            public string ZuletztGespeichertVon { get; }

            [Category("Datei"), ReadOnly(true), DisplayName("Zuletzt gespeichert am")]
            public DateTime ZuletztGespeichertAm { get; }

            /// <summary>
            /// The description fields are settable so the grid can write them, and the categorized
            /// sort groups them under their category.
            /// </summary>
            [Category("Beschreibung")]
            public string Titel { get; set; }

            [Category("Beschreibung")]
            public string Thema { get; set; }

            [Category("Beschreibung"), DisplayName("Stichwörter")]
            public string Stichwoerter { get; set; }

            [Category("Beschreibung")]
            public string Kategorie { get; set; }

            [Category("Beschreibung")]
            public string Status { get; set; }

            /// <summary>
            /// The multiline editor lets comments span several lines; the grid resolves it from the
            /// type name.
            /// </summary>
            [Category("Beschreibung"), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
            public string Kommentare { get; set; }
        }
    }
}
