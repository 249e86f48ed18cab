/*
 * A grid cell that holds a value of a configurable type and paints and edits it through the type
 * editor found for that type. The cell is its own ITypeDescriptorContext and IServiceProvider, so
 * the editor receives the cell and can ask it for a Windows Forms editor service placed at the
 * cell or at its editing control. While the cell is edited, a GenericCellEditControl forwards its
 * paint and edit events to the cell. Painting draws the value inside an inset rectangle, and
 * editing writes the editor's result straight into Value. SetValue converts incoming values to
 * ValueType or throws.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.DataGridView.Internal;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using Cell = System.Windows.Forms.DataGridViewCell;
using Rectangle = System.Drawing.Rectangle;

namespace BriveVik.Common.Controls.DataGridView
{
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	using TypeConverter = System.ComponentModel.TypeConverter;

    public class GenericCell : Cell, IDataGridViewEditingCell, IServiceProvider, ITypeDescriptorContext
    {
        #region Fields

        /// <summary>
        /// Caches the editor for ValueType once a lookup has found one.
        /// </summary>
        private LTTypeEditor m_typeEditor;
        /// <summary>
        /// EditCell sets this flag to whether the last edit produced a different value, and
        /// EditingCellValueChanged reports it.
        /// </summary>
        private bool m_bEditingCellValueChanged;

        #endregion

        #region Actice

        public GenericCell()
        { }
        #endregion

        #region Properties

        public override Type EditType => typeof(GenericCellEditControl);
        
        /// <summary>
        /// This is null when ColumnIndex is below zero, when the cell has no grid, or when its
        /// column is not a GenericColumn.
        /// </summary>
        public GenericColumn OwnerColumn =>
            ColumnIndex < 0 ? null :
            DataGridView?.Columns[ColumnIndex] as GenericColumn;

        #endregion
        #region Events Overrides

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // Only a GenericCellEditControl gets the handlers. Any other editing control stays as
            // the base set it up.
            if (!(DataGridView.EditingControl is GenericCellEditControl btn))
                return;

            // DetachEditingControl must remove these handlers. The grid can reuse one editing
            // control for other cells, and without the removal that control would keep painting
            // and editing this cell.
            btn.PaintContent += Btn_PaintContent;
            btn.Edit += Btn_Edit;
            var typeEditor = GetTypeEditor();
            // The button takes the editor's edit style. When no editor is found, the style stays
            // as it was.
            if (typeEditor != null)
                btn.EditStyle = (System.Drawing.Design.UITypeEditorEditStyle)typeEditor.GetEditStyle();
        }

        public override void DetachEditingControl()
        {
            if (DataGridView.EditingControl is GenericCellEditControl btn)
            {
                btn.PaintContent -= Btn_PaintContent;
                btn.Edit -= Btn_Edit;
            }
            base.DetachEditingControl();
        }

        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
        }

        public override Rectangle PositionEditingPanel(Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            return base.PositionEditingPanel(cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The formatted value and the stored value are the same object here, so the value
            // passes through unchanged. A trace assertion checks that the two types agree.
            TraceHelper.Assert(ValueType == FormattedValueType);
            return value;
        }
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            TraceHelper.Assert(ValueType == FormattedValueType);
            // The formatted value is ignored and the current Value is returned, because edits
            // reach Value directly through EditCell rather than through parsing.
            return Value;
        }

        /// <summary>
        /// A new row starts with the owning GenericColumn's DefaultValue, or with null when the
        /// cell has no such column.
        /// </summary>
        public override object DefaultNewRowValue =>
            OwnerColumn == null ? null : OwnerColumn.DefaultValue;

        #endregion

        #region Class Methods

        protected virtual LTTypeEditor GetTypeEditor()
        {
            // A null lookup result is not cached, so the TypeDescriptor lookup repeats on every
            // call until an editor is found.
            if (m_typeEditor != null) return m_typeEditor;
            if (ValueType == null) return null;
            var o = TypeDescriptor.GetEditor(ValueType, typeof(LTTypeEditor));
            m_typeEditor = o as LTTypeEditor;
            return m_typeEditor;
        }
        protected override void Paint(
            System.Drawing.Graphics graphics,
            System.Drawing.Rectangle clipBounds,
            System.Drawing.Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Mono's content painting reads the cell's own style without creating it; reading Style creates it.
            GC.KeepAlive(Style);
            // The base paints first, then DrawCellContent fills the background and draws the
            // value, and the border comes last so the fills cannot cover it.
            base.Paint(graphics, clipBounds, cellBounds,
                rowIndex, cellState, value, formattedValue,
                errorText, cellStyle,
                advancedBorderStyle, paintParts);
            DrawCellContent(graphics, cellBounds, value);
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle,
                      advancedBorderStyle);
        }

        private void DrawCellContent(
            System.Drawing.Graphics graphics,
            System.Drawing.Rectangle cellBounds)
        {
            DrawCellContent(graphics, cellBounds, Value);
        }

        private void DrawCellContent(
            System.Drawing.Graphics graphics,
            System.Drawing.Rectangle cellBounds,
            object value)
        {
            DataGridViewCellHelper.PaintCellBackground(this, graphics, cellBounds);

            var editor = GetTypeEditor();
            if (editor == null)
            {
                // With no editor for ValueType, PaintError gets the full cell bounds instead of
                // the inset area.
                EditorServiceHelper.PaintError(new PaintValueEventArgs(this, value,
                    graphics.FromGDI(), cellBounds.FromGDI()));
                return;
            }

            var orgInset = new BriveVik.Drawing.Size(1, 1);
            // Give Margin 2px top and bottom
            var orgHeight = cellBounds.Height;
            // The content height is capped at the row template height minus 2, and the leftover
            // space is split above and below. Example: a 40-pixel cell with a 22-pixel template
            // gives orgHeight 20 and extraInset 10. The area then starts 11 pixels down, is 17
            // pixels high and is Width minus 3 wide.
            if (DataGridView.RowTemplate != null)
                orgHeight = Math.Min(orgHeight, DataGridView.RowTemplate.Height - 2);
            var extraInset = (cellBounds.Height - orgHeight) / 2;
            var inset = new BriveVik.Drawing.Rectangle(
                cellBounds.X + orgInset.Width,
                cellBounds.Y + orgInset.Height + extraInset,
                cellBounds.Width - (2 * orgInset.Width) - 1,
                orgHeight - (2 * orgInset.Height) - 1); // One pixel for border
            var ppeArgs = new PaintValueEventArgs(this, value,
                graphics.FromGDI(), inset);
            editor.PaintValue(ppeArgs);
        }

        private void Btn_PaintContent(object sender, PaintEventArgs e)
        {
            if (!(sender is Control ctrl))
                return;

            // Draws the cell's current Value into the control's client area, so the editing
            // control looks like the cell.
            DrawCellContent(e.Graphics, ctrl.ClientRectangle);
        }

        /// <summary>
        /// The override is empty, so a double-click runs none of the base cell's double-click
        /// handling.
        /// </summary>
        protected override void OnMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
        }

        protected virtual bool EditCell()
        {
            var editor = GetTypeEditor();
            if (editor == null)
                return false;

            // The cell is passed as the editor's context, which lets the editor call GetService.
            // The comparison uses object.Equals, so equal boxed values count as unchanged, but
            // Value is assigned either way.
            var value = editor.EditValue(this, Value);
            m_bEditingCellValueChanged = !object.Equals(value, Value);
            Value = value;
            return m_bEditingCellValueChanged;
        }


        void Btn_Edit(object sender, EventArgs e)
        {
            EditCell();
        }

        #region IDataGridViewEditingCell Members

        /// <summary>
        /// The editing value is always the stored Value, and assignments to it are ignored, since
        /// EditCell has already written the edit.
        /// </summary>
        public object EditingCellFormattedValue { get { return Value; } set { } }
        public bool EditingCellValueChanged { get { return m_bEditingCellValueChanged; } set { m_bEditingCellValueChanged = value; } }
        public object GetEditingCellFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Value;
        }

        public void PrepareEditingCellForEdit(bool selectAll)
        {
        }

        #endregion

        #region IServiceProvider Members

        public Object GetService(Type serviceType)
        {
            // Only the editor service is offered. Every other service type gets null.
            if (serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
            {
                // The service is anchored to the cell's displayed rectangle. While a
                // GenericCellEditControl is active, it is anchored instead to that control's
                // drop-down alignment area, converted from control coordinates to screen
                // coordinates and then to grid client coordinates.
                Rectangle bounds = DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, true);
                Rectangle controlBounds = bounds;

                var editCtrl = DataGridView.EditingControl as GenericCellEditControl;
                if (editCtrl != null)
                    controlBounds = DataGridView.RectangleToClient(editCtrl.RectangleToScreen(editCtrl.GetDropDownAlign()));

                return new ControlBasedWindowsFormsEditorService(DataGridView, controlBounds);
            }

            return null;
        }

        public override object Clone()
        {
            // The copy gets the same ValueType, which SetValue and the editor lookup need.
            var rtn = (GenericCell)base.Clone();
            rtn.ValueType = ValueType;
            return rtn;
        }

        protected override bool SetValue(int rowIndex, Object value)
        {
            // A non-null value needs a ValueType to convert to. Null is accepted even when no type
            // is set.
            if (ValueType == null && value != null)
                throw new Exception($"9283683456: {GetType().FullName}\nVor der Verwendung von SetValue muss der Datentyp gesetzt werden.");

            // A value of a non-matching type goes through TryChangeType. If the conversion fails,
            // an ArgumentException is thrown before base.SetValue runs, so the stored value is
            // kept.
            if (value != null && !value.GetType().MatchType(ValueType))
            {
                bool s;
                var oValue = value.TryChangeType(ValueType, out s);
                if (!s)
                    throw new ArgumentException($"9283683457: Ungülter Wert vom Typ {value.GetType()}; Erwartet wird Typ {ValueType}");
                value = oValue;
            }
            return base.SetValue(rowIndex, value);
        }

        #endregion

        #region ITypeDescriptorContext Members

        /// <summary>
        /// The context supplies no container, instance or property descriptor, so editors get only
        /// the cell itself.
        /// </summary>
        public System.ComponentModel.IContainer Container
        {
            get { return null; }
        }

        public object Instance
        {
            get { return null; }
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return false;
        }

        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get { return null; }
        }

        #endregion
        #endregion
    }
}
