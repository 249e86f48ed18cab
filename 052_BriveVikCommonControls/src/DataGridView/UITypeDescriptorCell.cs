/*
 * A grid cell whose value is an arbitrary object, shown and edited as is, with no text conversion.
 * Formatting and parsing pass the object through unchanged. Paint asks the owning column for the
 * row's descriptor, gets a type description of the value, and draws either its caption only or the
 * whole description, depending on the column's DrawStyle. When editing starts, a
 * UITypeDescriptorCellEditControl receives the row's descriptor, the column's data source for that
 * row and CanDeleteValue, and the value is loaded last. Without a UITypeDescriptorColumn owner,
 * UITypeDescriptor.Default is used and there is no data source.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Cell of a <see cref="UITypeDescriptorColumn"/>: its value is any object, drawn through the
    /// column's descriptor and chosen in a <see cref="UITypeDescriptorCellEditControl"/>.
    /// </summary>
    public class UITypeDescriptorCell : DataGridViewCell
    {
        public override Type EditType
        {
            get { return typeof(UITypeDescriptorCellEditControl); }
        }

        public override Type ValueType
        {
            get { return typeof(object); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(object); }
        }

        public override object DefaultNewRowValue
        {
            get { return null; }
        }

        private UITypeDescriptorColumn DescriptorColumn
        {
            // Null for a cell whose owner is not a UITypeDescriptorColumn, such as a cell not yet
            // in a column.
            get { return OwningColumn as UITypeDescriptorColumn; }
        }

        private UITypeDescriptor GetDescriptor(int rowIndex)
        {
            UITypeDescriptorColumn column = DescriptorColumn;
            // Asks the column on every call, so a UITypeDescriptorRequested handler can supply a
            // different descriptor per row.
            return column != null ? column.GetDescriptor(rowIndex) : UITypeDescriptor.Default;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            UITypeDescriptorCellEditControl ctl = DataGridView.EditingControl as UITypeDescriptorCellEditControl;
            // If the grid hosts a different editing control, only the base initialisation is done.
            if (ctl == null)
                return;
            // The grid can reuse one editing control for several cells, so it is reset before the
            // new row's settings are applied.
            ctl.Reset();
            ctl.Descriptor = GetDescriptor(rowIndex);
            UITypeDescriptorColumn column = DescriptorColumn;
            // GetDataSource may raise the column's DataSourceRequested event for this row.
            ctl.DataSource = column != null ? column.GetDataSource(rowIndex) : null;
            ctl.CanDeleteValue = column != null && column.CanDeleteValue;
            ((IDataGridViewEditingControl)ctl).EditingControlFormattedValue = GetValue(rowIndex);
            ((IDataGridViewEditingControl)ctl).EditingControlValueChanged = false;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The value itself is the formatted value; the descriptor draws it.
            return value;
        }

        /// <summary>
        /// Mirrors GetFormattedValue: the object chosen in the editor becomes the cell value as it
        /// is, and no converter is used.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            return formattedValue;
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A selected cell uses the selection colours for both the background fill and the
            // content.
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            System.Drawing.Color back = selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            System.Drawing.Color fore = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
            // Each part is painted only when the grid requests it in paintParts.
            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
                using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(back))
                    graphics.FillRectangle(b, cellBounds);
            }
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            // A null value leaves only the background and the border.
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0 || value == null)
                return;

            // The content sits inside the borders, with 2 pixels of margin on the left and the
            // right. For example, a 100 by 20 cell with 1-pixel borders gives x + 3, width 100 - 1
            // - 1 - 4 = 94 and height 18.
            System.Drawing.Rectangle borders = BorderWidths(advancedBorderStyle);
            System.Drawing.Rectangle content = new System.Drawing.Rectangle(cellBounds.X + borders.Left + 2, cellBounds.Y + borders.Top,
                cellBounds.Width - borders.Left - borders.Right - 4, cellBounds.Height - borders.Top - borders.Bottom);
            // A cell narrower than its borders plus the margin gets no content.
            if (content.Width <= 0 || content.Height <= 0)
                return;
            TypeDescription td = GetDescriptor(rowIndex).GetTypeDescription(value, null, default(BriveVik.Drawing.Size), false);
            // If the descriptor returns no description for the value, the content stays empty.
            if (td == null)
                return;
            UITypeDescriptorColumn column = OwningColumn as UITypeDescriptorColumn;
            // Only an owning column set to None draws the caption alone. Without such a column,
            // the full description is drawn.
            if (column != null && column.DrawStyle == UITypeDescriptorColumn.DrawStyles.None)
            {
                // The caption is left-aligned and vertically centred, and it is cut off with an
                // ellipsis when it is too long.
                TextRenderer.DrawText(graphics, td.Caption, cellStyle.Font, content, fore,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                return;
            }
            DrawTypeDescriptionArgs dra = new DrawTypeDescriptionArgs();
            // The GDI+ graphics, font, colours and bounds are converted to the BriveVik.Drawing
            // types that Draw takes. The foreground colour is passed as a solid brush.
            dra.Graphics = graphics.FromGDI();
            dra.Font = cellStyle.Font.FromGDI();
            dra.Brush = new BriveVik.Drawing.SolidBrush(fore.FromGDI());
            dra.Bounds = content.FromGDI();
            dra.BackColor = back.FromGDI();
            td.Draw(dra);
        }
    }
}
