namespace BriveVik.Maps.DistanceMatrix.Model
{
    /// <summary>
    /// Einheit, nach der zwischen zwei Punkten das gegenseitige Maß errechnet wird
    /// </summary>
    public enum MeasurementUnit
    {
        /// <summary>
        /// Distanz in Metern
        /// </summary>
        Meters,

        /// <summary>
        /// Zeit in Sekunden
        /// </summary>
        Seconds,
    }
}
