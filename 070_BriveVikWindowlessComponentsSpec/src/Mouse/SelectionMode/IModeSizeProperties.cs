namespace BriveVik.WindowlessComponents.Special.Mouse.SelectionMode
{
    /// <summary>
    /// How the client area behaves while sizing.
    /// </summary>
    public enum SizeModeProperties
    {
        ClientAreaNormal,
        ClientAreaMoveable
    }
    public interface ISizeModeProperties
    {
        SizeModeProperties GetSizeModeProperties();
    }
}
