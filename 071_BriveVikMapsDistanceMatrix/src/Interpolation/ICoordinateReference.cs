/*
 * Pairs a coordinate with its integer position in a source point list.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Interpolation
{
    internal interface ICoordinateReference
    {
        int Index { get; }
        Coordinate Coordinate { get; }
    }
}
