/*
 * Hosts a borderless text box and a "..." button as the grid's editing control for a file name.
 * m_fileName keeps the raw name, while the text box may show it through Formatter. Typing into the
 * focused text box, or choosing a file through OnChooseFile or an OpenFileDialog, updates
 * m_fileName and marks the grid's current cell dirty. The grid attaches itself through
 * EditingControlDataGridView and loads the value through EditingControlFormattedValue. It reads
 * the value back as the raw name, not the displayed text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView.Internal
{
    /// <summary>
    /// Editing control of a <see cref="FileChooserCell"/>: a text box for the file name and a
    /// button that lets the user choose a file (through the column's handler, else an open
    /// dialog with the column's filter).
    /// </summary>
    [ToolboxItem(false)]
    public class FileChooserEditControl : UserControl, IDataGridViewEditingControl
    {
        private readonly TextBox textBox;
        private readonly Button button;
        private System.Windows.Forms.DataGridView dataGridView;
        private bool valueChanged;
        private int rowIndex;
        /// <summary>
        /// The FileName setter turns null into an empty string, so this field never holds null.
        /// </summary>
        private string m_fileName = string.Empty;

        public FileChooserEditControl()
        {
            textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
            button = new Button { Dock = DockStyle.Right, Width = 22, Text = "...", FlatStyle = FlatStyle.System };
            textBox.TextChanged += textBox_TextChanged;
            button.Click += button_Click;
            // The Fill text box is added first because WinForms docks controls from the end of the
            // collection. The button therefore takes its 22 pixels on the right, and the text box
            // fills what is left.
            Controls.Add(textBox);
            Controls.Add(button);
        }

        /// <summary>
        /// Filter of the open dialog, e.g. "CSV-Dateien (*.csv)|*.csv".
        /// </summary>
        public string FileFilter { get; set; }

        /// <summary>
        /// Handler of the column that chooses the file; null shows an open dialog.
        /// </summary>
        public FileChooserColumn.FileChooseHandler OnChooseFile { get; set; }

        /// <summary>
        /// Formats the file name for display, as the cell does.
        /// </summary>
        public Func<string, string> Formatter { get; set; }

        public string FileName
        {
            get { return m_fileName; }
            set
            {
                m_fileName = value ?? string.Empty;
                // Setting Text raises TextChanged, and textBox_TextChanged ignores it unless the
                // text box has focus. So while the box lacks focus, the formatted text does not
                // replace the raw name.
                textBox.Text = Formatter != null ? Formatter(m_fileName) : m_fileName;
                // This is cleared after the text is set, so an assigned value counts as unchanged.
                // This is why button_Click calls NotifyChanged afterwards.
                valueChanged = false;
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Only text changed while the box has focus counts as a user edit. The typed text is
            // stored as the raw name without the formatter.
            if (!textBox.Focused)
                return;
            m_fileName = textBox.Text;
            NotifyChanged();
        }

        private void NotifyChanged()
        {
            // Marks the current cell dirty so the grid treats the edit as pending. If no grid is
            // attached yet, only the flag is set.
            valueChanged = true;
            if (dataGridView != null)
                dataGridView.NotifyCurrentCellDirty(true);
        }

        private void button_Click(object sender, EventArgs e)
        {
            string newFile;
            if (OnChooseFile != null)
            {
                // The handler receives the current name and returns false to cancel, which leaves
                // the value and the flag untouched.
                if (!OnChooseFile(m_fileName, out newFile))
                    return;
            }
            else
            {
                using (var dlg = new OpenFileDialog())
                {
                    if (!string.IsNullOrEmpty(FileFilter))
                        dlg.Filter = FileFilter;
                    // The dialog opens with the current name preselected.
                    dlg.FileName = m_fileName;
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    newFile = dlg.FileName;
                }
            }
            // This setter applies the formatter and clears valueChanged, so NotifyChanged must
            // come after it for the choice to count as an edit.
            FileName = newFile;
            NotifyChanged();
        }

        #region IDataGridViewEditingControl Members

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            textBox.BackColor = dataGridViewCellStyle.BackColor;
            textBox.ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        public System.Windows.Forms.DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return m_fileName; }
            // A value that is not a string becomes null through the as cast, and the setter then
            // turns it into an empty name.
            set { FileName = value as string; }
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The caret keys and Delete always stay with the text box. Any other key is handled
            // here only when the grid does not want it itself.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.IBeam; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return m_fileName;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // With selectAll false, the caret and the current selection are left as they are.
            if (selectAll)
                textBox.SelectAll();
        }

        public bool RepositionEditingControlOnValueChange
        {
            // The control's size never depends on its value, so the grid does not need to
            // reposition it when the value changes.
            get { return false; }
        }

        #endregion
    }
}
