namespace BriveVik.Easymap.App.Doc.Docking
{
    /// <summary>
    /// The window layout the document was saved with. It is applied once when the document is
    /// opened and then replaced by an empty entry; unlike the named layouts it keeps the docking
    /// controls that no saved layout refers to.
    /// </summary>
    public class DefaultDockingConfigEntry : DockingConfigEntry
    {
    }
}
