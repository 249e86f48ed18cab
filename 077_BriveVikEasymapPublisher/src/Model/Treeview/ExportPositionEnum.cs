/*
 * Export placement choices; NearSearch and HamburgerMenu follow None implicitly as one and two.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum ExportPositionEnum
    {
        None = 0,
        NearSearch,
        HamburgerMenu,
    }
}
