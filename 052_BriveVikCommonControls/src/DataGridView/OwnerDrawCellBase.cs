/*
 * A cell base class with a helper that paints the standard parts beneath a cell's own content: the
 * normal background, the selection background for selected cells, and the border. Each part is
 * painted only when its flag is set in paintParts. The matching after-content helper has an empty
 * body. Neither helper is an override, so they run only when a subclass calls them from its own
 * Paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
	using Graphics = System.Drawing.Graphics;

    public class OwnerDrawCellBase : DataGridViewCell
    {
        #region Class Methods

        #region overrides

        protected void BeforePaintContent(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {


            #region Paints standard background.
            // The steps run in this order so the selection colour covers the normal fill and the
            // border is drawn over both. Example: a selected cell painted with Background,
            // SelectionBackground and Border gets BackColor, then SelectionBackColor, then the
            // border. Without the SelectionBackground flag, the cell keeps BackColor.
            if ((paintParts & DataGridViewPaintParts.Background) ==
                DataGridViewPaintParts.Background)
            {
                SolidBrush cellBackground =
                    new SolidBrush(cellStyle.BackColor);
                graphics.FillRectangle(cellBackground, cellBounds);
                // Each brush is disposed right after its single fill, which releases its GDI
                // resources.
                cellBackground.Dispose();
            }
            #endregion

            #region Paints the selection background.
            // The selection colour is tied to the SelectionBackground paint part,
            // and is drawn over the normal background.
            if ((paintParts & DataGridViewPaintParts.SelectionBackground) ==
                DataGridViewPaintParts.SelectionBackground &&
                (cellState & DataGridViewElementStates.Selected) ==
                DataGridViewElementStates.Selected)
            {
                SolidBrush cellSelectionBackground =
                    new SolidBrush(cellStyle.SelectionBackColor);
                graphics.FillRectangle(cellSelectionBackground, cellBounds);
                cellSelectionBackground.Dispose();
            }
            #endregion

            #region Paints Cell Border.
            if ((paintParts & DataGridViewPaintParts.Border) ==
                DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle,
                    advancedBorderStyle);
            }
            #endregion

        }
        protected void AfterPaintContent(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
        }
        #endregion

        #endregion  Class Methods
    }
}
