using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Text cell of <see cref="TextBoxColumnEx"/>; starting an edit selects the whole text, so
    /// typing replaces it.
    /// </summary>
    public class TextBoxCellEx : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var textBox = DataGridView != null ? DataGridView.EditingControl as TextBox : null;
            if (textBox != null)
                textBox.SelectAll();
        }
    }
}
