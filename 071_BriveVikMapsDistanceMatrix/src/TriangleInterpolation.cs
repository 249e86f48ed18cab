/*
 * Computes barycentric weights of a point against a triangle, with Lon as X and Lat as Y.
 */
namespace BriveVik.Maps.DistanceMatrix
{
    public class TriangleInterpolation
    {
        public static TriangleWeights GetWeights(Coordinate p, Coordinate a, Coordinate b, Coordinate c)
        {
            // The denominator is zero for collinear corners.
            var denominator = (b.Lat - c.Lat) * (a.Lon - c.Lon) + (c.Lon - b.Lon) * (a.Lat - c.Lat);
            var nominator1 = (b.Lat - c.Lat) * (p.Lon - c.Lon) + (c.Lon - b.Lon) * (p.Lat - c.Lat);
            var nominator2 = (c.Lat - a.Lat) * (p.Lon - c.Lon) + (a.Lon - c.Lon) * (p.Lat - c.Lat);
            // For example, a=(0,0), b=(1,0), c=(0,1) as (Lon, Lat) and p=(0.25,0.25) give
            // denominator 1, WeightA 0.5, WeightB 0.25 and WeightC 0.25.
            var result = new TriangleWeights
            {
                WeightA = nominator1 / denominator,
                WeightB = nominator2 / denominator
            };
            result.WeightC = 1 - result.WeightA - result.WeightB;
            return result;
        }
    }

    public struct TriangleWeights
    {
        public double WeightA;
        public double WeightB;
        public double WeightC;

        /// <summary>
        /// Points on an edge count as inside.
        /// </summary>
        public bool IsPointInside()
        {
            return WeightA >= 0 && WeightB >= 0 && WeightC >= 0;
        }
    }
}
