/*
 * Actions that open a data view, with None as zero and the default.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum DataViewActionEnum
    {
        None = 0,
        Click = 1,
        MouseOver = 2,
        Link = 3,
        ClickHighlight = 4
    }
}
