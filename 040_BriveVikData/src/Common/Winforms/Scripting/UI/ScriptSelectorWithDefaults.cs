/*
 * Lets the user pick a script value from a list of fixed default entries, optionally plus one
 * user-defined entry whose text comes from the scripting text field docked below the list.
 * UserDefinedOption decides how the user-defined entry behaves. With ShowInDropDown the text field
 * is visible and edited in place; with OpenDialog, choosing the entry opens DlgEditScriptedText.
 * Selecting an ordinary default raises CloseRequested, and so do the text field's own close
 * request and an accepted dialog, so a hosting drop-down can close. Value reads the current
 * selection, and setting it selects a matching default or falls back to the user-defined text or a
 * newly inserted entry.
 */
using FontHelper = System.FontHelper;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.UI;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public partial class ScriptSelectorWithDefaults : UserControl
    {
        UserDefinedOptions _userDefinedOption;

        public ScriptSelectorWithDefaults()
        {
            InitializeComponent();
            // List entries are _DefaultEntry objects, and the list shows their Caption property.
            listBox1.DisplayMember = "Caption";
            // A close request from the text field is passed on as this control's CloseRequested.
            this.scriptingMultilineTextfield1.CloseRequested += ScriptingMultilineTextfield1_CloseRequested;
        }

        private void ScriptingMultilineTextfield1_CloseRequested(object? sender, EventArgs e)
        {
            RaiseCloseRequested();
        }

        public UserDefinedOptions UserDefinedOption
        {
            get { return _userDefinedOption; }
            set
            {
                // Skips the visibility update when the mode is unchanged.
                if (UserDefinedOption == value)
                {
                    return;
                }

                _userDefinedOption = value;

                // Only ShowInDropDown shows the text field; every other mode hides it.
                switch (UserDefinedOption)
                {
                    case UserDefinedOptions.ShowInDropDown:
                        this.scriptingMultilineTextfield1.Visible = true;
                        break;
                    default:
                        this.scriptingMultilineTextfield1.Visible = false;
                        break;
                }
            }
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            // Starts from the children's preferred size; the scroll-free minimum below is used
            // only for the height.
            var listsize = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
            var listsizemin = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);

            switch (UserDefinedOption)
            {
                case UserDefinedOptions.ShowInDropDown:
                    // In ShowInDropDown mode the width is at least 400 pixels scaled for DPI,
                    // which leaves room for the text field.
                    listsize.Width = Math.Max(listsize.Width, this.GetDpiAware(400));
                    break;
                default:
                    break;
            }

            listsize.Height = Math.Max(listsize.Height, listsizemin.Height);
            // The result is never narrower than the proposed width, e.g. a proposed 250 with
            // children needing 180 gives 250.
            listsize.Width = Math.Max(listsize.Width, proposedSize.Width);
            return listsize;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Keeps script text readable: a 9 pt control font gives the text field a 12 pt copy of
            // it, while 12 pt or more is passed through unchanged.
            if (this.Font.SizeInPoints < 12.0f)
            {
                this.scriptingMultilineTextfield1.TextBoxFont = FontHelper.GetWithNewSize(this.Font.FromGDI(), 12.0f, Drawing.GraphicsUnit.Point).ToGDI(true);
            }
            else
            {
                this.scriptingMultilineTextfield1.TextBoxFont = this.Font;
            }
        }

        public event EventHandler? CloseRequested;

        private void RaiseCloseRequested()
        {
            if (CloseRequested != null)
            {
                CloseRequested(this, EventArgs.Empty);
            }
        }

        public bool Cancelled
        {
            get { return this.scriptingMultilineTextfield1.Cancelled; }
        }

        public IScriptingContextProvider ScriptingContextProvider
        {
            get { return this.scriptingMultilineTextfield1.ScriptingContextProvider; }
            set { this.scriptingMultilineTextfield1.ScriptingContextProvider = value; }
        }

        /// <summary>
        /// One list row. Value is the script text returned when the row is selected, Caption is
        /// what the list shows, and IsUserdefinedEntry marks the row whose value comes from the
        /// text field.
        /// </summary>
        class _DefaultEntry
        {
            public string Value { get; set; }
            public string Caption { get; set; }
            public bool IsUserdefinedEntry { get; set; }
        }

        public void AddDefault(string value, string description)
        {
            var defaultEntry = new _DefaultEntry { Value = value, Caption = description };
            this.listBox1.Items.Add(defaultEntry);
        }

        public void AddUserdefined()
        {
            // The caption depends on UserDefinedOption at the time of this call, so set the option
            // first.
            var defaultEntry = new _DefaultEntry { Caption = "(Benutzerdefiniert)", IsUserdefinedEntry = true };
            if (UserDefinedOption == UserDefinedOptions.OpenDialog)
            {
                defaultEntry.Caption = "Erweitert...";
            }
            this.listBox1.Items.Add(defaultEntry);
        }

        /// <summary>
        /// Maps the selection to a value: no selection gives null, a default gives its Value, and
        /// the user-defined entry gives the text field's text.
        /// </summary>
        private string? InternalGetCurrentValueFromControls()
        {
            if (!(this.listBox1.SelectedItem is _DefaultEntry defaultEntry))
            {
                return null;
            }
            else if (defaultEntry.IsUserdefinedEntry == false)
            {
                return defaultEntry.Value;
            }
            else
            {
                return this.scriptingMultilineTextfield1.Text;
            }
        }

        private void UpdateCurrentValue()
        {
            _currentValue = InternalGetCurrentValueFromControls();
        }

        /// <summary>
        /// Cached value that is reloaded into the text field whenever the selection changes.
        /// </summary>
        string? _currentValue = null;

        public string? Value
        {
            get
            {
                // Reads the selection live, the same way as InternalGetCurrentValueFromControls,
                // rather than the cached _currentValue.
                if (!(this.listBox1.SelectedItem is _DefaultEntry defaultEntry))
                {
                    return null;
                }
                else if (defaultEntry.IsUserdefinedEntry == false)
                {
                    return defaultEntry.Value;
                }
                else
                {
                    return this.scriptingMultilineTextfield1.Text;
                }
            }
            set
            {
                _DefaultEntry useridefinedEntry = null;
                // The typed loop variable casts every list item, so the list must hold only
                // _DefaultEntry objects.
                foreach (_DefaultEntry entry in this.listBox1.Items)
                {
                    // A matching default wins. Selecting it fires listBox1_SelectedIndexChanged,
                    // which raises CloseRequested for a non-user-defined entry.
                    if (object.Equals(entry.Value, value) && (entry.IsUserdefinedEntry == false))
                    {
                        this.listBox1.SelectedItem = entry;
                        return;
                    }
                    else if (entry.IsUserdefinedEntry == true)
                    {
                        // Remembers the user-defined entry as the fallback target when no default
                        // matches.
                        useridefinedEntry = entry;
                    }
                }

                // Cached before the selection changes, so the selection handler loads this value
                // into the text field.
                this._currentValue = value;
                switch (UserDefinedOption)
                {
                    case UserDefinedOptions.ShowInDropDown:
                        {
                            this.scriptingMultilineTextfield1.Text = value;
                            break;
                        }
                    default:
                        {
                            // In other modes an unmatched value gets its own entry at the top,
                            // with the value as caption. For example, setting "x" when no default
                            // holds "x" adds a row "x" and selects it.
                            var defaultEntry = new _DefaultEntry { Value = value, Caption = value };
                            this.listBox1.Items.Insert(0, defaultEntry);
                            this.listBox1.SelectedItem = defaultEntry;
                            return;
                        }
                }

                if (useridefinedEntry != null)
                {
                    // In ShowInDropDown mode the user-defined entry, if one was added, is selected
                    // so that Value returns the text field's content.
                    listBox1.SelectedItem = useridefinedEntry;
                }
                UpdateCurrentValue();
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            _DefaultEntry? entry = listBox1.SelectedItem as _DefaultEntry;

            var visible = this.scriptingMultilineTextfield1.Visible;
            if (entry != null)
            {
                // Loads the cached value before recomputing it, and enables the text field only
                // for the user-defined entry.
                this.scriptingMultilineTextfield1.Text = this._currentValue;
                this.scriptingMultilineTextfield1.Enabled = entry.IsUserdefinedEntry;
            }

            this.UpdateCurrentValue();
            // True only for a non-null ordinary default; a null selection counts like the
            // user-defined entry and can open the dialog in OpenDialog mode.
            if (!(entry?.IsUserdefinedEntry ?? true))
            {
                RaiseCloseRequested();
            }
            else if (UserDefinedOption == UserDefinedOptions.OpenDialog)
            {
                ShowDialog();
            }
        }

        public string? DialogCaption { get; set; }
        public string? DialogDescription { get; set; }
        internal IWin32Window? DialogOwner { get; set; }

        /// <summary>
        /// Opens the script editor pre-filled with the current Value. On OK the edited text goes
        /// through the Value setter, which may select a default or insert a new entry.
        /// </summary>
        public DialogResult ShowDialogCore(IWin32Window? parent)
        {
            using var dlg = new DlgEditScriptedText
            {
                Caption = this.DialogCaption,
                Description = DialogDescription,
                Title = DialogCaption,
                ScriptingContextProvider = ScriptingContextProvider,
                Text = this.Value
            };

            DialogResult result = dlg.ShowDialog(parent);
            if (result != DialogResult.OK)
            {
                return result;
            }
            this.Value = dlg.Text;
            return result;
        }

        private void ShowDialog()
        {
            // Focus and selection are captured before the modal dialog so that focus can be
            // returned afterwards.
            var focused = this.ContainsFocus;
            var selected = this.listBox1.SelectedItem;
            var result = this.ShowDialogCore(DialogOwner);
            if (focused)
            {
                this.Focus();
            }
            // CloseRequested is raised here only for OK with the selection unchanged; when the
            // Value setter moved the selection, the selection handler has already run for the new
            // entry.
            if (result != DialogResult.OK || this.listBox1.SelectedItem != selected)
            {
                return;
            }
            RaiseCloseRequested();
        }
    }
}
