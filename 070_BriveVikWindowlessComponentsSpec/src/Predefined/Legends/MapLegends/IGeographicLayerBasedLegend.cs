/*
 * Legend built on a geographic layer, which it exposes through a read-only property.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends
{
	public interface IGeographicLayerBasedLegend
	{
		GeographicLayer GeographicLayer { get; }
	}
}
