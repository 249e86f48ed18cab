using System;

namespace BriveVik.Projection
{
    /// <summary>
    ///     Hilfsfunktionen zur UTM-Projektion (Universal Transverse Mercator).
    /// </summary>
    public static class UTMProjectionHelper
    {
        /// <summary>
        ///     Liefert die UTM-Zone (1..60) zur geografischen Länge <paramref name="longitude"/> in Grad. Jede Zone ist
        ///     6° breit, Zone 1 beginnt bei -180°.
        /// </summary>
        public static int GetUTMZone(double longitude)
        {
            // Längen außerhalb von -180..180 auf diesen Bereich zurückführen.
            double lon = longitude - 360.0 * Math.Floor((longitude + 180.0) / 360.0);
            int zone = (int)Math.Floor((lon + 180.0) / 6.0) + 1;
            return Math.Max(1, Math.Min(60, zone));
        }
    }
}
