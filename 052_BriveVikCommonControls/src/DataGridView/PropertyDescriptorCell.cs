/*
 * Grid cell that shows a property value either as text or, when the column's type editor can paint
 * values, as an editor-drawn preview. The cell also acts as the ITypeDescriptorContext handed to
 * that editor, giving it the row's object from the data source and the column's property
 * descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DataGridView
{
	using Graphics = System.Drawing.Graphics;

    public class PropertyDescriptorCell : ConvertedTextBoxCell, ITypeDescriptorContext
    {
        private PropertyDescriptorColumn Column => this.DataGridView.Columns[this.ColumnIndex] as PropertyDescriptorColumn;
        public LTTypeEditor TypeEditor
        {
            get { return Column.TypeEditor; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Ordinary text painting is used when the column has no editor or the editor cannot
            // paint values.
            if (TypeEditor == null || !TypeEditor.GetPaintValueSupported())
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
            }
            else
            {
                try
                {
                    // Shrinking by one keeps the right and bottom edges drawn by DrawRectangle
                    // inside the cell; a 100x20 cell becomes 99x19, and the value area below is
                    // then 95x15 at an offset of 2.
                    cellBounds.Width -= 1;
                    cellBounds.Height -= 1;
                    graphics.FillRectangle(this.Selected ? SystemBrushes.ActiveCaption : SystemBrushes.Window, cellBounds);
                    using (var gridPen = new Pen(DataGridView.GridColor))
                        graphics.DrawRectangle(gridPen, cellBounds);
                    Drawing.Rectangle r = new Drawing.Rectangle(cellBounds.X+2, cellBounds.Y+2, cellBounds.Width-4, cellBounds.Height-4);
                    var pe = new PaintValueEventArgs(this, value, graphics.FromGDI(),r);
                    TypeEditor.PaintValue(pe);
                }
                catch
                {
                    // Any failure while painting leaves a red cross over the cell instead of
                    // letting an exception escape the paint pass.
                    graphics.DrawLine(Pens.Red, cellBounds.Left, cellBounds.Top, cellBounds.Left+cellBounds.Width, cellBounds.Top+cellBounds.Height);
                    graphics.DrawLine(Pens.Red, cellBounds.Left, cellBounds.Top + cellBounds.Height, cellBounds.Left + cellBounds.Width, cellBounds.Top);
                }
            }
        }
        #region ITypeDescriptorContext implementation

        IContainer ITypeDescriptorContext.Container
        {
            get {return null ;}
        }
        object ITypeDescriptorContext.Instance
        {
            get 
            {
                // The row's bound object is returned only when the data source is an IList with an
                // entry at this row index; otherwise the result is null.
                var list = this.DataGridView.DataSource as System.Collections.IList;
                if (list != null)
                {
                    if (list.Count>this.RowIndex)
                    {
                        return list[this.RowIndex];
                    }
                }
                return null;
            }
        }
        void ITypeDescriptorContext.OnComponentChanged()
        {
        }
        /// <summary>
        /// Returning false tells callers that the component may not be changed through this
        /// context.
        /// </summary>
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            return false;
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return Column.Descriptor; }
        }
        /// <summary>
        /// No services are offered, so editors get null for every service request.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }
        #endregion
   }    
}
