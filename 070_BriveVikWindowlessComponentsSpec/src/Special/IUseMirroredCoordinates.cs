namespace BriveVik.WindowlessComponents.Special
{
    /// <summary>
    /// Kennzeichnet Elemente, deren Koordinaten Kartenkoordinaten sind (y wächst nach Norden). Ein
    /// geographisches Gebiet zeichnet sie ohne zusätzliche Spiegelung.
    /// </summary>
    public interface IUseMirroredCoordinates
    {
    }
}
