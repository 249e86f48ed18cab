/*
 * A fixed-size modal dialog that asks for one name and enables OK only while the trimmed text is
 * non-empty and has no invalid file-name characters. `PickNewName` presets the text, shows the
 * dialog and returns the trimmed name on OK, or null otherwise. The text box re-checks the OK
 * state on every change, and on first display it selects the preset text so typing replaces it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    /// <summary>
    /// Small dialog asking for a name (a new folder, a new view...). OK is only possible with a
    /// name that is valid as file name.
    /// </summary>
    public class EnterFolderName : Form
    {
        private readonly Label labelName;
        private readonly TextBox textBoxName;
        private readonly Button buttonOk;
        private readonly Button buttonCancel;

        public EnterFolderName()
        {
            labelName = new Label { Text = "Name:", AutoSize = true, Location = new Point(12, 15) };
            textBoxName = new TextBox { Location = new Point(12, 35), Width = 300, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 70), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            buttonCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(237, 70), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            textBoxName.TextChanged += (s, e) => UpdateOk();

            Text = "Neuer Ordner";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(324, 105);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            // With the empty text at this point, OK starts disabled. Setting `FolderName` later
            // triggers `TextChanged` and re-evaluates it.
            UpdateOk();
        }

        public string FolderName
        {
            // Leading and trailing blanks are dropped for both the check and the result. Example:
            // "  Bilder " yields "Bilder", and blanks alone yield an empty name.
            get { return textBoxName.Text.Trim(); }
            set { textBoxName.Text = value; }
        }

        private void UpdateOk()
        {
            string name = FolderName;
            // Example: "a/b" contains '/', which is invalid in file names, so OK is disabled.
            // "Neu" enables it.
            buttonOk.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Selecting all on show lets the first keystroke replace the preset name.
            textBoxName.SelectAll();
            textBoxName.Focus();
        }

        /// <summary>
        /// Asks for a name; caption replaces the window title, defaultName is preset.
        /// </summary>
        public static (DialogResult result, string name) PickNewName(IWin32Window owner, string defaultName = null, string caption = null)
        {
            using (var dlg = new EnterFolderName())
            {
                if (!string.IsNullOrEmpty(caption))
                    dlg.Text = caption;
                dlg.FolderName = defaultName ?? "Neuer Ordner";
                var result = dlg.ShowDialog(owner);
                // The name is read before `using` disposes the dialog, and is only reported on OK.
                return (result, result == DialogResult.OK ? dlg.FolderName : null);
            }
        }
    }
}
