/*
 * A grid column for GenericCell-based cells. When its ValueType is set through this class, the
 * type is pushed to the cell template and to this column's cell in every existing row, so SetValue
 * and the editor lookup see it. Subclasses choose the required cell type through RequiredCellType,
 * which the CellTemplate setter checks.
 */
using BriveVik.Drawing.Winforms;
using System;
using System.Windows.Forms;
using static System.Windows.Forms.DataGridViewColumn;

namespace BriveVik.Common.Controls.DataGridView
{
    public class GenericColumn : System.Windows.Forms.DataGridViewColumn
    {
        protected GenericColumn(DataGridViewCell cellTemplate) : base(cellTemplate)
        {
        }
        public GenericColumn() : base(new GenericCell())
        {
        }

        #region Class Properties

        /// <summary>
        /// The property is declared with new, so the propagation runs only when it is set through a
        /// GenericColumn reference, not through a DataGridViewColumn one.
        /// </summary>
        new public Type ValueType
        {
            get => base.ValueType;
            set
            {
                base.ValueType = value;
                OnValueTypeCahnged();
            }
        }

        public object DefaultValue { get; set; }
        void OnValueTypeCahnged()
        {
            var baseCell = CellTemplate as GenericCell;
            baseCell.ValueType = ValueType;
            if (DataGridView != null)
                foreach (DataGridViewRow row in DataGridView.Rows)
                {
                    baseCell = row.Cells[Index] as GenericCell;
                    if (baseCell != null)
                        baseCell.ValueType = ValueType;
                }
        }
        /// <summary>
        /// Subclasses override this to change which cell type the CellTemplate setter checks
        /// against.
        /// </summary>
        protected virtual Type RequiredCellType()
        {
            return typeof(GenericCell);
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                if (value != null && !value.GetType().IsAssignableFrom(RequiredCellType()))
                {
                    throw new InvalidCastException("Must be a " + RequiredCellType().FullName);
                }
                base.CellTemplate = value;
            }
        }

        #endregion
    }
}
