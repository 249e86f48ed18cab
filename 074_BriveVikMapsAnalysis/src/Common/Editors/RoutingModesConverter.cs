/*
 * Maps the three routing modes Linear, Shortest and Fastest to resource display texts, pairing
 * each value with the text at the same position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	/// <summary>Plain-text names of the routing modes.</summary>
	public class RoutingModesConverter : KlartextTypeConverter
	{
		public RoutingModesConverter()
			: base(new object[] { RoutingModes.Linear, RoutingModes.Shortest, RoutingModes.Fastest },
				   new[] { Editors_Resources.RoutingModes_Linear, Editors_Resources.RoutingModes_Shortest, Editors_Resources.RoutingModes_Fastest })
		{
		}
	}
}
