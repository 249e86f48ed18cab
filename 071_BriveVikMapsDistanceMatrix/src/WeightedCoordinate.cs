/*
 * Pairs a coordinate with a weight for centroids, where the unweighted GetCentroid overload uses
 * 1.0.
 */
namespace BriveVik.Maps.DistanceMatrix
{
    public class WeightedCoordinate
    {
        public double Weight { get; set; } = 1.0;
        public WeightedCoordinate(Coordinate c, double weight)
        {
            this.Coordinate = c;
            this.Weight = weight;
        }
        public Coordinate Coordinate { get; set; }
    }
}
