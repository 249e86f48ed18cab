/*
 * Holds the U and V parameters that invBilinear returns.
 */
namespace BriveVik.Maps.DistanceMatrix
{
    public struct RelativePosition
    {
        public double U;
        public double V;
    }
}
