/*
 * A generic cell and column for multi-cell editing. After an edit that changes the value, the cell
 * passes the new value, its grid and its column index to DataGridViewMultiSelectHelper.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    [DataGridViewMultiSelectEditableAttribute]
    public class GenericMultiselectCell : GenericCell
    {
        protected override bool EditCell()
        {
            bool rtn = base.EditCell();
            // The helper is skipped when the edit left the value unchanged. Otherwise its result
            // is returned.
            if (rtn)
                rtn = DataGridViewMultiSelectHelper.ApplyValueToSelected(DataGridView, ColumnIndex, Value);
            return rtn;
        }
    }
    public class GenericMultiselectColumn : GenericColumn
    {
        public GenericMultiselectColumn() : base(new GenericMultiselectCell()) { }

        protected GenericMultiselectColumn(DataGridViewCell cellTemplate) : base(cellTemplate)
        {
        }

        protected override Type RequiredCellType()
        {
            return typeof(GenericMultiselectCell);
        }
    }
}
