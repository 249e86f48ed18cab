/*
 * Says whether display settings are defined by the description or by the layout.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal
{
	public enum DisplayDefinitionModes
	{
		DescriptionDefined,
		LayoutDefined,
	}

}
