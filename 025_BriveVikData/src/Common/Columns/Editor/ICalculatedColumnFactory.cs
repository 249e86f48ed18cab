/*
 * An icon-bearing factory with a settable caption that reports whether it is available and creates
 * and inserts a column into an IDataSource, returning success as a bool.
 */
using BriveVik.Common.Graphics;

namespace BriveVik.Data.Common.Columns.Editor
{
    public interface ICalculatedColumnFactory : IIconProvider
    {
        string Caption { get; set; }
        bool CreateAndInsert(IDataSource dataSource);
        bool IsAvailable { get; }
    }
}
