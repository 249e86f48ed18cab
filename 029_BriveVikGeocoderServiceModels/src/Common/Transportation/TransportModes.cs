namespace BriveVik.GeocoderService.Models.Common.Transportation
{
    /// <summary>Transport modes to be used to determine route.</summary>
    public enum TransportModes
    {
        /// <summary>
        /// Car is the transport type for private car routing.
        /// </summary>
        Car,

        /// <summary>
        /// Pedestrian is the transport type for routing by walking.
        /// </summary>
        Pedestrian,

        /// <summary>
        /// PublicTransport is the transport type for routing information of
        /// public transport (which provides trip details for the individual
        /// trips along a route).
        /// </summary>
        PublicTransport,

        /// <summary>
        /// Bicycle is the transport type for routing by bicycle.
        /// </summary>
        Bicyle,

        /// <summary>
        /// Truck is the transport type for truck routing.
        /// </summary>
        Truck,
    }

    /// <summary>Constants for the type of transport available.</summary>
    public static class TransportType
    {
        /// <summary>Defines a bicycle transport type.</summary>
        public const string Bicycle = "Bicycle";

        /// <summary>Defines a car transport type.</summary>
        public const string Car = "Car";

        /// <summary>Defines a pedestrian transport type.</summary>
        public const string Pedestrian = "Pedestrian";

        /// <summary>
        /// Defines a public transport type. Public transport information is
        /// given a special response.
        /// </summary>
        public const string PublicTransport = "Publictransport";

        /// <summary>Defines a truck and transport type.</summary>
        public const string Truck = "Truck";
    }
}
