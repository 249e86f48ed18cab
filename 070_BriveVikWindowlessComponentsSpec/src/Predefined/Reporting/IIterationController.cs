/*
 * Drives page iteration for a report. It checks validity and page count, prepares and restores
 * single pages, tracks the last prepared index, and supplies captions and tags for each page.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IIterationController
	{
		bool IsValid { get; }
		int Count { get; }

		bool IsPageDisplayable(int n);

		IOuputState PreparePage(PreparePageArgs args);
		void RestorePage(RestorePageArgs args);
		int LastPreparedPageIndex { get; }

		string GetPageCaption(int n);
		string GetPageTag(int n);
	}
}
