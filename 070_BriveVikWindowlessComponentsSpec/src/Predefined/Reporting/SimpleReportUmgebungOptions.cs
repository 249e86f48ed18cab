using System.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Whether surroundings are hidden, shown, or shown partially.
	/// </summary>
	[TypeConverter(typeof(SimpleReportUmgebungOptionsConverter))]
	public enum SimpleReportUmgebungOptions
	{
		Hide,
		Show,
		ShowPartial
	}
}
