namespace BriveVik.Maps.Providers.Resources
{
    /// <summary>
    /// resource root class
    /// </summary>
    internal class Resources
    {
    }
}
