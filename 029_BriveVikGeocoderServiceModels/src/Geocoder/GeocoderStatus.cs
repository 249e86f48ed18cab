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

		// Further names the callers use for the values above (no data members of their own).
		None = NoResult,
		Success = Result,
		Ok = Result,
		Failed = Error,
		Busy = Pending,
	}
}
