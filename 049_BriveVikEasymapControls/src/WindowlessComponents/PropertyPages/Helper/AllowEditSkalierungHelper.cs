/*
 * Reports whether scaling may be edited for a component, and answers false for any component.
 */
using BriveVik.Common;
using BriveVik.WindowlessComponents;


namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper
{
	public static class AllowEditSkalierungHelper
	{
		public static bool AllowEditSkalierung(WindowlessComponent wc)
		{
			return false;
		}
	}
}
