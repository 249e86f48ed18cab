/*
 * Arguments for preparing one page: they carry the page index and resolve the report that belongs
 * to a given controller. The simple variant serves a single report and answers only for that
 * report's own controller.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public abstract class PreparePageArgs
	{
		protected abstract IReport GetReportForController(IIterationController controller);

		public PreparePageArgs(int pageIndex)
		{
			PageIndex = pageIndex;
		}
		public int PageIndex { get; private set; }
		public IReport GetReport(IIterationController controller)
		{
			return GetReportForController(controller);
		}
	}
	public class SimplePreparePageArgs : PreparePageArgs
	{
		public SimplePreparePageArgs(IReport report, int pageIndex)
			: base(pageIndex)
		{
			Report = report;
		}
		public IReport Report { get; private set; }
		protected override IReport GetReportForController(IIterationController controller)
		{
			// This is a reference comparison, so any other controller gets null and fails the
			// assertion below; with a null Report the result is null as well.
			var result = (controller == Report?.IterationController) ? Report : null;
			BriveVik.Common.Logging.TraceHelper.Assert(result != null, "Hier ist ein Controller im Spiel, der zu einem anderen Report gehört. Dann darf man keine SimplePreparePageArgs verwenden!");
			return result;
		}
	}
}
