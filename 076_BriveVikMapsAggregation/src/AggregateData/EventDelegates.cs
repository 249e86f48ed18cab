/*
 * Declares delegate signatures for district-data requests and key-list change events.
 */
namespace BriveVik.Maps.Aggregation.AggregateData
{
	internal delegate void DistrictDataRequested(object sender, IDistrictData dd);

	public delegate void KeyListChangedEventHandler(object sender, KeyListChangedEventArgs e);
}
