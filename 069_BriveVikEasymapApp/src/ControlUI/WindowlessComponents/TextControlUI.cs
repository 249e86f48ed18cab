using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.Scripting.Export;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a plain (scriptable) text element.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class TextControlUI : WindowlessComponentControlUI
	{
		/// <summary>
		/// A report's header evaluates its macros ("{Report.CurrentName}") in the document with the
		/// report of its frame as Report, so each produced page shows its own name.
		/// </summary>
		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			if (o is EMReportHeader header && Document != null)
			{
				var doc = Document;
				header.ScriptingContextProvider = new DefaultScriptingContextProvider(() => new ReportKartenexportScriptingContext(doc, header.Report));
			}
		}
	}
}
