using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Routing
{
    /// <summary>
    /// RouteResponseStates provides a list of valid statuses for a Route.
    /// </summary>
    [DataContract]
    public enum RouteResponseStates
    {
        /// <summary>
        /// NoResult is a value in RouteResponseStates returned if there are no
        /// routes with the given origin and destination.
        /// </summary>
        [EnumMember]
        NoResult,

        /// <summary>
        /// Result is a value in RouteResponseStates returned if the service
        /// is able to get a route from the origin to the destination.
        /// </summary>
        [EnumMember]
        Result,

        /// <summary>
        /// Error is a value in RouteResponseStates returned if there is a
        /// server error.
        /// </summary>
        [EnumMember]
        Error,

        /// <summary>
        /// Pending is a value in RouteResponseStates returned if the route
        /// request is long and destined to be buffered by a CDN. Call the API
        /// again with the MessageId for the response.
        /// </summary>
        [EnumMember]
        Pending
    }
}
