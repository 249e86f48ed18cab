namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Kennzeichnet eine Komponente, die nur zur Laufzeit erzeugt und nicht gespeichert wird.
    /// Sie kann nicht direkt durch den Bearbeiter eingefügt oder gelöscht werden.
    /// </summary>
    public interface ITemporaryComponent
    {
    }
}
