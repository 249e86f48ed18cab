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
		ShowPartial,
		// Other names the callers use for the values above.
		NoInseldarstellung = Show,
		Inseldarstellung = Hide,
		EinzelneInseln = Hide,
		EinheitlichesGebiet = ShowPartial
	}
}
