/*
 * Column alignment choices; Left is implicitly zero, so value one is unused.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.DataColumns
{
    public enum ColumnsAlignmentEnum
    {
        Left,
        Right = 2,
        Automatic = 3,
    }
}
