/*
 * Wraps a report and hands out its pages by index, with start, end and page-release calls around
 * them.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IReportGenerator
	{
		IReport Report { get; set; }

		int PageCount { get; }
		void Start();
		WindowlessComponent GetPage(int i);
		void ReleasePage(WindowlessComponent wc);
		void End();
	}
}
