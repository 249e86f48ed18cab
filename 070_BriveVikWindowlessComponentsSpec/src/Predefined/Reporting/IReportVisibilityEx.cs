/*
 * Adds one settable flag, ShowIfPartialReportUmgebung, to the report visibility settings.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IReportVisibilityEx
	{
		bool ShowIfPartialReportUmgebung { get; set; }
	}
}
