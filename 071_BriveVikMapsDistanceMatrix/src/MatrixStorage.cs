namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>
    /// Not really the way we store matrices, but hey, naming is hard
    /// </summary>
    public enum MatrixStorage
    {
        /// <summary>
        /// Full size
        /// </summary>
        Full,

        /// <summary>
        /// Half size (Only Upper Right triangle)
        /// </summary>
        Half,
    }
}
