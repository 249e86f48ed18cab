using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Maps.Services
{
	/// <summary>
	/// One combination of transport mode and range type that the routing service can calculate.
	/// </summary>
	public class SupportedTransportation
	{
		public string TransportMode { get; set; }

		public RangeTypes RangeType { get; set; }
	}
}
