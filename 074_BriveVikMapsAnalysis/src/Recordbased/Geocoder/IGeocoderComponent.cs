namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
	public interface IGeocoderComponent
	{
	}
}
