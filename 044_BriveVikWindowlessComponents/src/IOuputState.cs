namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Zustand, den ein Iterations-Controller beim Vorbereiten einer Seite zurückgibt und der beim
    /// Wiederherstellen der Seite wieder übergeben wird.
    /// </summary>
    public interface IOuputState
    {
    }
}
