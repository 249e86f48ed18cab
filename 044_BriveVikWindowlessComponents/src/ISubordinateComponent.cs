namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Kennzeichnet eine Komponente, die nur als Teil einer übergeordneten Komponente existiert
    /// (z.B. Beschriftungen einer Legende, Zellen einer Tabelle). Sie wird nicht eigenständig
    /// bearbeitet.
    /// </summary>
    public interface ISubordinateComponent
    {
    }
}
