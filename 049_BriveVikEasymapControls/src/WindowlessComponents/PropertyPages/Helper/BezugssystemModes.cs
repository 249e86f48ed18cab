namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper
{
    /// <summary>
    /// Two modes: Layout (0, the default value) and Karte (1).
    /// </summary>
    public enum BezugssystemModes :int
    {
        Layout,
        Karte
    }
}
