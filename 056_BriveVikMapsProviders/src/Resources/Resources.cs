namespace BriveVik.Maps.Providers.Properties
{
    /// <summary>
    /// resource root class
    /// </summary>
    internal partial class Resources
    {
    }
}
