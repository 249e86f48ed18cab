using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public enum GeocoderStatus
	{
		/// <summary>
		/// Zero, so a Status that was never set reads as NoResult.
		/// </summary>
		NoResult = 0,

		Result,

		Error,

		Pending,

		ErrorLicense,
	}
}
