using System.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
	/// <summary>
	/// Context of the expressions a report generator evaluates for its pages (page filters): the
	/// document, and the report as "Report".
	/// </summary>
	public class ReportGeneratorScriptingContext : DocumentScriptingContext
	{
		public ReportGeneratorScriptingContext(EMDocument doc, EMReportComponent report)
			: base(doc)
		{
			Report = report;
			ReportElement = new ReportElementScriptingContext(this, report);
		}

		public ReportGeneratorScriptingContext(EMDocument doc, EMReportGenerator generator)
			: this(doc, generator?.Report as EMReportComponent)
		{
			Generator = generator;
		}

		/// <summary>
		/// The report whose pages are produced.
		/// </summary>
		[Browsable(false)]
		public EMReportComponent Report { get; private set; }

		[Browsable(false)]
		public EMReportGenerator Generator { get; private set; }

		/// <summary>
		/// The report in expressions ("Report.CurrentName").
		/// </summary>
		[BriveVik.Data.Common.Scripting.Syntax("Report")]
		[BriveVik.Data.Common.Scripting.SyntaxEn("Report")]
		public ReportElementScriptingContext ReportElement { get; private set; }

		public override void Dispose()
		{
			ReportElement?.Dispose();
			ReportElement = null;
			Generator = null;
			base.Dispose();
		}
	}
}
