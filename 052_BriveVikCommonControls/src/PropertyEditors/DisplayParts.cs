/*
 * Two-value choice between the property-name part and the property-value part.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors
{
	public enum DisplayParts
	{
		PropertyNames,
		PropertyValues
	}
}
