namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>
    /// Function has changed something in a coordinate array
    /// </summary>
    /// <param name="src">Input coordinates</param>
    /// <returns>Transformed coordinates</returns>
    public delegate Coordinate[] CoordinateTransformation(Coordinate[] src);
}
