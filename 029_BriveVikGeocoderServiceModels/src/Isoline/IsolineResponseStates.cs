using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Isoline
{
	/// <summary>
	/// IsolineResponseStates describes a list of valid statuses for an
	/// isoline response.
	/// </summary>
	[DataContract]
	public enum IsolineResponseStates
	{
		/// <summary>
		/// NoResult returned if there are no isolines with the given
		/// parmaters.
		/// </summary>
		[EnumMember]
		NoResult,

		/// <summary>
		/// Result is returned with the requested isolines.
		/// </summary>
		[EnumMember]
		Result,

		/// <summary>
		/// Error is return if there is an error with the server.
		/// </summary>
		[EnumMember]
		Error,

		/// <summary>
		/// Pending is a response for long requests. The request may no be
		/// buffered by a CDN. Please call the server with the MessageID to
		/// retrevie the final result.
		/// </summary>
		[EnumMember]
		Pending
	}
}
