/*
 * Holds a data source object and its DataColumnCollection, plus a Bind operation.
 */
using System.Data;

namespace BriveVik.Easymap.Controls.Interfaces
{
    public interface IDataSource
    {
        object DataSource { get; set; }

        DataColumnCollection DataColumns { get; set; }

        void Bind();
    }
}
