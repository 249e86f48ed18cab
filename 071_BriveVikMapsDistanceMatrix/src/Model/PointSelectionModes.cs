namespace BriveVik.Maps.DistanceMatrix.Model
{
    /// <summary>
    /// Algorithm to split from/to coordinates into chuncks
    /// so they don't break api restrictions on maximum request sizes.
    /// </summary>
    public enum PointSelectionModes
    {
        /// <summary>
        /// Create an invisible grid to split the coordinate list into sets
        /// </summary>
        Raster,

        /// <summary>
        /// Grow a point set around the first element in source and destination point list.
        /// Remove used points from the lists and repeat until all listed points
        /// are in some set.
        /// </summary>
        PointSet,
    }
}
