/*
 * Binds an object to a System.Data DataTable through one read/write property.
 */
using System.Data;

namespace BriveVik.Common.Interfaces
{
    public interface IDataTableBound
    {
        DataTable Table { get; set; }
    }
}
