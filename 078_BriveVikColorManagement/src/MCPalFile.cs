namespace BriveVik.ColorManagement
{
    /// <summary>
    /// Declared here with no members.
    /// </summary>
    public partial class MCPalFile
    {
    }
}
