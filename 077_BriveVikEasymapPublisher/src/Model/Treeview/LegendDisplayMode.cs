namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum LegendDisplayMode
    {
        LegendenTab = 0,
        RightTop = 1,
        LeftTop = 2,
        ContentTab = 3,
    }
}
