/*
 * Sets inverse-distance weights on the points surrounding c. Any point at zero distance gets
 * weight 1 and all others 0; otherwise each weight is 1/distance divided by the sum of these.
 * Example: distances 1 and 3 give 1 and 1/3, which sum to 4/3, so the weights are 0.75 and 0.25.
 * The sequence is enumerated three times.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal static class InverseDistanceWeighting
    {
        public static void CalcWeights(Coordinate c, IEnumerable<SurroundingCoordiante> surroundingCoordiantes)
        {
            bool hasExactMatch = false;
            foreach (var sc in surroundingCoordiantes)
            {
                sc.Weight = 0.0;

                if (c.SquareDistanceTo(sc.Coordinate) == 0.0)
                {
                    hasExactMatch = true;
                    sc.Weight = 1.0;
                }
            }

            if (hasExactMatch)
            {
                return;
            }

            double weightSum = 0.0;

            foreach (var sc in surroundingCoordiantes)
            {
                double dist = c.DistanceTo(sc.Coordinate);
                double weight = 1.0 / dist;
                sc.Weight = weight;
                weightSum += weight;
            }

            foreach (var sc in surroundingCoordiantes)
            {
                sc.Weight /= weightSum;
            }
        }
    }
}
