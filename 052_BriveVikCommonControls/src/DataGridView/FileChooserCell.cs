/*
 * A text-box cell whose values are strings and whose editing control is a FileChooserEditControl.
 * When editing starts, the cell gives the control the owning column's file filter and choose
 * handler, its own formatter and the current Value as the file name. When editing ends, the chosen
 * name is written back to Value before the base detach runs.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.DataGridView.Internal;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.DataGridView
{
    public class FileChooserCell : System.Windows.Forms.DataGridViewTextBoxCell
    {
        #region Class Methods

        #region Property Overriedes

        /// <summary>
        /// Gets the type of the formatted value associated with the cell.
        /// </summary>
        /// <value><see cref="Type.Missing"/>The type of the formatted value.</value>
        public override System.Type ValueType
        {
            get
            {
                // A string value type matches what DetachEditingControl stores, which is the
                // editing control's FileName.
                return typeof(string);
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(FileChooserEditControl);
            }
        }

        #endregion Property Overriedes

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            var editCtrl = DataGridView.EditingControl as FileChooserEditControl;
            var col = DataGridView.Columns[ColumnIndex] as FileChooserColumn;
            // The column settings are copied only when both the control and the column have the
            // expected types. A cell in another column type still gets its formatter and file
            // name.
            if (editCtrl != null && col != null)
            {
                editCtrl.FileFilter = col.FileFilter;
                editCtrl.OnChooseFile = col.OnChooseFile;
            }

            // Set Values
            if (editCtrl != null)
            {
                editCtrl.Formatter = FormatOutput;
                // A null Value becomes an empty file name instead of a null one.
                editCtrl.FileName = Value?.ToString() ?? string.Empty;
            }
        }

        public override void DetachEditingControl()
        {
            var editCtrl = DataGridView.EditingControl as FileChooserEditControl;
            if (editCtrl != null)
            {
                // The control's file name becomes the cell value here, before the base detach
                // releases the control.
                Value = editCtrl.FileName;
            }
            base.DetachEditingControl();
        }

        /// <summary>
        /// Runs a string through this cell's own formatting with its Style and no type converters,
        /// so the control can show a name the way the cell would. A null formatted result becomes
        /// an empty string.
        /// </summary>
        protected string FormatOutput(string s)
        {
            var style = Style;
            var sFinal = GetFormattedValue(s,
                RowIndex,
                ref style,
                null,
                null,
                DataGridViewDataErrorContexts.Formatting);
            if (sFinal != null)
                return sFinal.ToString();
            return string.Empty;
        }
        #endregion Class Methods

    }
}
