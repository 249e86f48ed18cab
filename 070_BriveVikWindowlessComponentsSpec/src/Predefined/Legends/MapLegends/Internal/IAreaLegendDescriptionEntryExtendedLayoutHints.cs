/*
 * Internal hook through which an area legend description entry is given a SampleValueStyle for its
 * layout.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal
{
	internal interface IAreaLegendDescriptionEntryExtendedLayoutHints
	{
		void SetSampleValueStyle(global::BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders.SampleValueStyle svs);
	}
}
