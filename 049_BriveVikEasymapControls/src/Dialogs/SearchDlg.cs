/*
 * Collects a search pattern and two options and passes them back through callbacks and events; it
 * does no searching itself. Typing in the pattern box first asks AutoCompleteRequested for
 * suggestions, then raises Changed, while toggling either checkbox raises only Changed. The
 * search-further button invokes SearchFurtherEventHandler. The cancel button invokes
 * CancelEventHandler when one is set, and otherwise closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Dialogs
{
    /// <summary>
    /// Nichtmodaler Suchdialog der Kartenansicht: Suchmuster, ganzes Wort, Groß-/Kleinschreibung,
    /// Weitersuchen und Abbrechen. Die Suche selbst führt der Besitzer (StdSearch) aus.
    /// </summary>
    public class SearchDlg : Form
    {
        /// <summary>
        /// Anfrage nach Vorschlägen für die Autovervollständigung des Suchmusters.
        /// </summary>
        public class AutoCompleteEventArgs : EventArgs
        {
            public AutoCompleteEventArgs(string prefix)
            {
                Prefix = prefix;
                // Starts as an empty list, so a handler can add suggestions without creating a
                // list first.
                AvailableItems = new List<string>();
            }

            /// <summary>Bisher eingegebener Text.</summary>
            public string Prefix { get; private set; }

            /// <summary>Vom Handler zu füllende Vorschläge.</summary>
            public List<string> AvailableItems { get; set; }

            /// <summary>true, wenn der Handler die Vorschläge geliefert hat.</summary>
            public bool Handled { get; set; }
        }

        private readonly Label labelSearchIn;
        private readonly TextBox textBoxPattern;
        private readonly CheckBox checkBoxWholeWord;
        private readonly CheckBox checkBoxIgnoreCase;
        private readonly Button buttonSearchFurther;
        private readonly Button buttonCancel;
        /// <summary>
        /// Text of the last autocomplete request. It is null until the first request and prevents
        /// the same text from being requested twice in a row.
        /// </summary>
        private string m_lastAutoCompletePrefix;

        public SearchDlg()
        {
            Text = "Suchen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 130);

            labelSearchIn = new Label { Left = 10, Top = 10, Width = 340, AutoEllipsis = true };
            textBoxPattern = new TextBox { Left = 10, Top = 32, Width = 250 };
            textBoxPattern.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBoxPattern.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBoxPattern.TextChanged += TextBoxPattern_TextChanged;
            checkBoxWholeWord = new CheckBox { Left = 10, Top = 62, Width = 250, Text = "Nur ganzes Wort" };
            // Option changes raise Changed but never request suggestions.
            checkBoxWholeWord.CheckedChanged += (s, e) => OnChanged();
            checkBoxIgnoreCase = new CheckBox { Left = 10, Top = 88, Width = 250, Text = "Groß-/Kleinschreibung ignorieren", Checked = true };
            checkBoxIgnoreCase.CheckedChanged += (s, e) => OnChanged();
            buttonSearchFurther = new Button { Left = 270, Top = 30, Width = 80, Text = "Weitersuchen" };
            buttonSearchFurther.Click += (s, e) => SearchFurtherEventHandler?.Invoke(this, EventArgs.Empty);
            buttonCancel = new Button { Left = 270, Top = 60, Width = 80, Text = "Abbrechen" };
            // When CancelEventHandler is set, the form is not closed here, and closing is left to
            // that handler.
            buttonCancel.Click += (s, e) =>
            {
                if (CancelEventHandler != null)
                    CancelEventHandler(this, EventArgs.Empty);
                else
                    Close();
            };

            Controls.AddRange(new Control[] { labelSearchIn, textBoxPattern, checkBoxWholeWord, checkBoxIgnoreCase, buttonSearchFurther, buttonCancel });
            // Enter clicks the search-further button and Escape clicks the cancel button, so the
            // keys take the same paths as the buttons.
            AcceptButton = buttonSearchFurther;
            CancelButton = buttonCancel;
        }

        /// <summary>Bezeichnung des durchsuchten Bereichs.</summary>
        public string SearchInText
        {
            get { return labelSearchIn.Text; }
            set { labelSearchIn.Text = value; }
        }

        public string SearchPattern
        {
            get { return textBoxPattern.Text; }
            set { textBoxPattern.Text = value; }
        }

        public bool WholeWord
        {
            get { return checkBoxWholeWord.Checked; }
            set { checkBoxWholeWord.Checked = value; }
        }

        public bool IgnoreCase
        {
            get { return checkBoxIgnoreCase.Checked; }
            set { checkBoxIgnoreCase.Checked = value; }
        }

        /// <summary>Wird bei "Weitersuchen" aufgerufen.</summary>
        public EventHandler SearchFurtherEventHandler { get; set; }

        /// <summary>Wird bei "Abbrechen" aufgerufen.</summary>
        public EventHandler CancelEventHandler { get; set; }

        /// <summary>Suchmuster oder Optionen haben sich geändert.</summary>
        public event EventHandler Changed;

        public event EventHandler<AutoCompleteEventArgs> AutoCompleteRequested;

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void TextBoxPattern_TextChanged(object sender, EventArgs e)
        {
            // Suggestions are refreshed before Changed listeners run.
            RequestAutoComplete();
            OnChanged();
        }

        private void RequestAutoComplete()
        {
            var prefix = textBoxPattern.Text;
            // Empty text is skipped without updating the stored prefix. Typing "Be", clearing the
            // box, then typing "Be" again sends no second request, because "Be" still equals
            // m_lastAutoCompletePrefix.
            if (AutoCompleteRequested == null || string.IsNullOrEmpty(prefix) || prefix == m_lastAutoCompletePrefix)
                return;
            // This is stored before the handler runs, so a request the handler leaves unhandled is
            // also not repeated for the same text.
            m_lastAutoCompletePrefix = prefix;
            var args = new AutoCompleteEventArgs(prefix);
            AutoCompleteRequested(this, args);
            // If the request is not handled, the previous custom source stays in place.
            if (!args.Handled)
                return;
            // The new collection replaces the old suggestions completely rather than adding to
            // them.
            var source = new AutoCompleteStringCollection();
            source.AddRange(args.AvailableItems.ToArray());
            textBoxPattern.AutoCompleteCustomSource = source;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // This runs after base.OnFormClosed, so FormClosed handlers still see None. Afterwards
            // a caller reads Cancel unless some other result was set.
            if (DialogResult == DialogResult.None)
                DialogResult = DialogResult.Cancel;
        }
    }
}
