/*
 * Wraps a UITypeDescriptor in a new SkipTypeDescriptor built with the given skip count.
 */
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.UIElements;


namespace System
{
	public static class UIElementsExtensionMethods2
	{
		public static UITypeDescriptor SkipCategories(this UITypeDescriptor descriptor, int skip)
		{
			return new SkipTypeDescriptor(descriptor, skip);
		}
	}
}
