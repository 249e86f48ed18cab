namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
    /// <summary>
    /// Each value equals the geometric dimension d, so the numbers must not be renumbered.
    /// </summary>
    public enum ShapeOutputElementDimension
    {
        /// <summary>
        /// d = 0
        /// </summary>
        Punctiform = 0,
        /// <summary>
        /// d = 1 
        /// </summary>
        Linear = 1,
        /// <summary>
        /// d = 2
        /// </summary>
        Areal = 2,
    }
}
