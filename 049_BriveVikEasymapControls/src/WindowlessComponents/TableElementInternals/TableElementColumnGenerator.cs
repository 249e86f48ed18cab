/*
 * Column generator whose three overloads each wrap the given column, DataColumn or property
 * descriptor in a TableElementColumn.
 */
using System.ComponentModel;
using System.Data;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    internal class TableElementColumnGenerator : ColumnGenerator
    {
        protected override Column CreateColumn(Column innerColumn)
        {
            return new TableElementColumn(innerColumn);
        }

        protected override Column CreateColumn(DataColumn innerColumn)
        {
            return new TableElementColumn(innerColumn);
        }

        protected override Column CreateColumn(PropertyDescriptor innerColumn)
        {
            return new TableElementColumn(innerColumn);
        }
    }
}
