/*
 * One legend entry: a label, a drawable sample whose preferred width is asked for a given height,
 * and extra properties.
 */
using BriveVik.Common.Collections;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public interface ILegendListEntry
	{
		string Label { get; }

		void DrawSample(DrawSampleArgs e);
		float GetPreferredSampleWidth(float height);
		PropertyBag ExtendedProperties { get; }
	}
}
