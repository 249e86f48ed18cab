using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	/// <summary>
	/// Members carry explicit numbers, so renaming is possible but changing a number alters the
	/// serialized integer value.
	/// </summary>
	[DataContract]
	public enum LocationPrecision
	{
		/// <summary>
		/// Location is based on unknown GPS or internet location.
		/// </summary>
		[EnumMember]
		Undefined = 0,

		/// <summary>Location is an address.</summary>
		[EnumMember]
		Rooftop = 1,

		/// <summary>
		/// Location is the middle of a 100m square grid.
		/// </summary>
		[EnumMember]
		InspireGrid100m = 2
	}
}
