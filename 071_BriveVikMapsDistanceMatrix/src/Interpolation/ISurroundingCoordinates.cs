/*
 * Contract for a chosen set of surrounding points that can check a coordinate, compute weights for
 * it and return its points.
 */
namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal interface ISurroundingCoordinates
    {
        bool CanUseFor(Coordinate c);
        void CalcWeights(Coordinate c);
        bool CanUseWeightsOnly();
        SurroundingCoordiante[] GetSurroundingCoordiantes();
    }
}
