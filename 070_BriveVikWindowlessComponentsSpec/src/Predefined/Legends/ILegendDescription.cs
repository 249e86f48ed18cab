/*
 * Base shape of a legend description: its type plus a bag of extra properties.
 */
using BriveVik.Common.Collections;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public interface ILegendDescription
	{
		DescriptionType DescriptionType { get; }
		PropertyBag ExtendedProperties { get; }
	}
}
