namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum LegendDisplayMode
    {
        LegendenTab = 0,
        RightTop = 1,
        LeftTop = 2,
        ContentTab = 3,
        // Names used when the legend models are built: shown in the legends tab, or only in the content view.
        LegendBased = LegendenTab,
        ContentView = ContentTab,
        None = -1,
    }
}
