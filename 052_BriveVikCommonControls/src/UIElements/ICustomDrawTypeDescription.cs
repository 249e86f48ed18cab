/*
 * Custom-drawing hook given item data, a TypeDescription and draw args, returning a bool.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.UIElements {
	public interface ICustomDrawTypeDescription {
		bool DrawTypeDescription(object itemData, TypeDescription desc, DrawTypeDescriptionArgs args);
	}
}
