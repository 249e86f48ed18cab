namespace Easymap.AddIn.Mapping
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The mouse mode of a sheet; values as in MapView.CurrentModeEnum, to which Sheet casts.
    /// </summary>
    [ComVisible(true)]
    public enum SheetCurrentMode
    {
        Select,
        SelectMulti,
        Rectangle,
        Radius,
        Polygon,
        Pan,
        Zoom,
        Other
    }
}
