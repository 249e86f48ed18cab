using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents
{
	/// <summary>
	/// The report in macros ("{Report.CurrentName}"): the iterated entity and the name and key of
	/// the page being produced (the page the report's iteration controller prepared last).
	/// </summary>
	[DefaultResourceClass("BriveVik.Easymap.App.Scripting.Resources")]
	public class ReportElementScriptingContext : LTComponentScriptingContext
	{
		public ReportElementScriptingContext(IScriptingContext context, EMReportComponent report)
			: base(context, report)
		{
			ReportComponent = report;
		}

		/// <summary>
		/// The default text of a new report header: the name of the current page.
		/// </summary>
		public static string GetDefaultReportHeaderContent(EMReportComponent report)
		{
			return "{Report.CurrentName}";
		}

		[Browsable(false)]
		public EMReportComponent ReportComponent { get; private set; }

		private IIterationController Controller => ReportComponent?.IterationController;

		private int CurrentPageIndex => Controller?.LastPreparedPageIndex ?? -1;

		/// <summary>
		/// What the report iterates over (the report's caption).
		/// </summary>
		[LTProperty("Elementbezeichnung")]
		[Syntax("Elementbezeichnung")]
		[SyntaxEn("EntityName")]
		public string Elementbezeichnung => ReportComponent?.Caption ?? string.Empty;

		///<inheritdoc cref="Elementbezeichnung"/>
		public string EntityName => Elementbezeichnung;

		/// <summary>
		/// The key (number) of the current page's element, empty outside a produced page.
		/// </summary>
		[LTProperty("Aktuelle Nummer")]
		[Syntax("AktuelleNummer")]
		[SyntaxEn("CurrentKey")]
		public string AktuelleNummer
		{
			get
			{
				int n = CurrentPageIndex;
				return n < 0 ? string.Empty : Controller.GetPageTag(n) ?? string.Empty;
			}
		}

		///<inheritdoc cref="AktuelleNummer"/>
		public string CurrentKey => AktuelleNummer;

		/// <summary>
		/// The name of the current page, empty outside a produced page.
		/// </summary>
		[LTProperty("Aktueller Name")]
		[Syntax("AktuellerName")]
		[SyntaxEn("CurrentName")]
		public string AktuellerName
		{
			get
			{
				int n = CurrentPageIndex;
				return n < 0 ? string.Empty : Controller.GetPageCaption(n) ?? string.Empty;
			}
		}

		///<inheritdoc cref="AktuellerName"/>
		public string CurrentName => AktuellerName;
	}
}
