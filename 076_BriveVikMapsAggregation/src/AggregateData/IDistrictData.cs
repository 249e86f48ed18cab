namespace BriveVik.Maps.Aggregation.AggregateData
{
    using System.ComponentModel;

    using BriveVik.Drawing;

    /// <summary>
    /// Aggregatedaten eines Distrikts.
    /// </summary>
    public interface IDistrictData
    {
        /// <summary>
        /// Schlüssel der Distrikt-Zuordnung.
        /// </summary>
        object Key { get; }

        /// <summary>
        /// Anzeigename.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Füllung.
        /// </summary>
        Brush Fill { get; set; }

        /// <summary>
        /// Zustand an/ausgeblendet/gesperrt.
        /// </summary>
        DistrictLockStates LockState { get; set; }

        /// <summary>
        /// Gewichtung.
        /// </summary>
        [Description("Gewichtung des Distrikts")]
        float Weight { get; set; }
    }
}
