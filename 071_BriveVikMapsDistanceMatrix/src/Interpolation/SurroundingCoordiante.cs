/*
 * One matrix point near a query coordinate, with its index, a distance value and the interpolation
 * weight that the weighting code writes into it.
 */
using System.Diagnostics;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    [DebuggerDisplay("Distance={Distance}, Weight={Weight}, Coordinate={Coordinate}, PointIndex={PointIndex}")]
    internal class SurroundingCoordiante
    {
        public int PointIndex { get; set; }

        public double Distance { get; set; }

        public Coordinate Coordinate { get; set; }

        /// <summary>Die Gewichtung durch die Inverse Distance Weighting-Funktion.</summary>
        public double Weight { get; set; }
    }
}
