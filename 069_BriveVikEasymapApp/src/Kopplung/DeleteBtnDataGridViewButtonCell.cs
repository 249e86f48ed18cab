using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Kopplung
{
    /// <summary>
    /// Button cell of the delete column: every row shows a small delete button ("X") whatever the
    /// cell's value.
    /// </summary>
    class DeleteBtnDataGridViewButtonCell : DataGridViewButtonCell
    {
        private const string DeleteText = "X";

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, DeleteText, errorText,
                cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
