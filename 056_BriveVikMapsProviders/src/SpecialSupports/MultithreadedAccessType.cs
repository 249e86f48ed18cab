namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Kind of access that may run on several threads.
    /// </summary>
    public enum MultithreadedAccessType
    {
        None,
        GetElement,
        /// <summary>Reading the polygons of the areas (e.g. GetAreaFPolygon).</summary>
        PolygonAccess
    }
}
