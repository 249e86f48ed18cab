namespace BriveVik.GeocoderService.Models.Routing
{
    /// <summary>Route detail options.</summary>
    public enum RouteDetails
    {
        /// <summary>
        /// Response contains summary and spatial details only. Must be provided if details has multiple values.
        /// </summary>
        Summary,

        /// <summary>
        /// all spatial information
        /// </summary>
        Geometry,
    }
}
