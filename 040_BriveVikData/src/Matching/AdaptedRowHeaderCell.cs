using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Matching
{
    /// <summary>
    /// Zeilenkopfformatierung für die <see cref="DataGridViewEx"/>:
    /// </summary>
    internal class AdaptedRowHeaderCell : DataGridViewRowHeaderCell
    {
        /// <summary>
        /// Standardkonstruktor für eine <see cref="AdaptedRowHeaderCell"/>-Instanz.
        /// </summary>
        public AdaptedRowHeaderCell() : base()
        {
        }

        /// <summary>
        /// Erzeugt ein Kopieexemplar von <em>this</em>.
        /// </summary>
        public override object Clone()
        {
            object o = base.Clone();
            return o;
        }

        /// <summary>
        /// Liefert, ob das Fehlersymbol verschoben gezeichnet wird (wenn der Zeiger der aktiven Zeile ausgeblendet ist).
        /// </summary>
        private bool UseMovedErrorIcon
        {
            get
            {
                // A cell in any other grid, or a cell not attached to a grid, behaves like the
                // standard cell.
                var dgv = this.DataGridView as DataGridViewEx;
                return !(dgv?.ShowActiveRowHeaderPointer ?? true);
            }
        }

        /// <summary>
        /// Overrides the <see cref="DataGridViewCell.Paint"/> method so we can ignore the ErrorState if necessary.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="clipBounds"></param>
        /// <param name="cellBounds"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellState"></param>
        /// <param name="value"></param>
        /// <param name="formattedValue"></param>
        /// <param name="errorText"></param>
        /// <param name="cellStyle"></param>
        /// <param name="advancedBorderStyle"></param>
        /// <param name="paintParts"></param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (!UseMovedErrorIcon)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // The request to paint the error icon is saved before it is removed from paintParts.
            // Content background and icon are then left out of the base paint, so the base does
            // not draw the icon in its usual place.
            bool isError = (paintParts & DataGridViewPaintParts.ErrorIcon) != 0;
            paintParts &= ~DataGridViewPaintParts.ContentBackground;
            paintParts &= ~DataGridViewPaintParts.ErrorIcon;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);

            if (!string.IsNullOrEmpty(errorText) & isError)
            {
                // The icon is drawn only when the error text is not empty and the icon was
                // requested.
                this.PaintErrorIcon(graphics, clipBounds, cellBounds, errorText);
            }
        }

        /// <summary>
        /// Overrides the <see cref="DataGridViewCell.GetErrorIconBounds"/> method to ensure the location of the error icon bounds.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        protected override Rectangle GetErrorIconBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            if (!UseMovedErrorIcon)
            {
                return base.GetErrorIconBounds(graphics, cellStyle, rowIndex);
            }
            // In moved mode, the icon area spans the whole header width and the template row
            // height, starting at the cell origin.
            var result = new Rectangle(0, 0, this.DataGridView.RowHeadersWidth, this.DataGridView.RowTemplate.Height);
            return result;
        }

        /// <summary>
        /// Ensures the ContentBounds are 0 wide (the content is the error icon).  
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            var contBnds = base.GetContentBounds(graphics, cellStyle, rowIndex);
            if (UseMovedErrorIcon)
            {
                // Zero width means the header content takes no space, so the icon alone fills the
                // cell.
                contBnds.Width = 0;
            }
            return contBnds;
        }
    }
}
