namespace BriveVik.WindowlessComponents.Special.Mouse.SelectionMode
{
    /// <summary>
    /// How the client area behaves while sizing.
    /// </summary>
    public enum SizeModeProperties
    {
        ClientAreaNormal,
        ClientAreaMoveable,
        // Other names the callers use for the values above.
        Link = ClientAreaNormal,
        Independent = ClientAreaMoveable,
        TranslateOnly = ClientAreaMoveable
    }
    public interface ISizeModeProperties
    {
        SizeModeProperties GetSizeModeProperties();
    }
}
