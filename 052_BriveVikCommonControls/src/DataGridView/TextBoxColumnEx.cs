/*
 * Text box column whose cells are created from a TextBoxCellEx template.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    public class TextBoxColumnEx : DataGridViewTextBoxColumn
    {
        public TextBoxColumnEx()
        {
            this.CellTemplate = new TextBoxCellEx();
        }
    }
}
