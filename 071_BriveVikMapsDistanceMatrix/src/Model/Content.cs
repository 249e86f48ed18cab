namespace BriveVik.Maps.DistanceMatrix.Model
{
    /// <summary>
    /// Valuetype der Ergebnismatrix
    /// </summary>
    public enum Content
    {
        /// <summary>
        /// Distanzmatrix
        /// </summary>
        Distance,

        /// <summary>
        /// Zeitmatrix (Zeit zum Punkt 2)
        /// </summary>
        Duration,
    }
}
