/*
 * Layer switcher tab states; the values skip four, and NotVisible is ninety-nine.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum ViewLayerSwitcherStateEnum
    {
        None = 0,
        TabLayer = 1,
        TabLegend = 2,
        TabSearch = 3,
        TabInfo = 5,
        NotVisible = 99,
    }
}
