/*
 * Two settable geocoder components for a record-based relational analysis.
 */
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Maps.Analysis.Recordbased
{
	public interface IRelationalRecordbasedAnalysis
	{
		IGeocoderComponent Geocoder {get;set;}
		IGeocoderComponent Geocoder2 {get;set;}
	}
}
