/*
 * Supplies the report generator with a caption for each page and with the text of equality
 * filters. For a caption it builds a temporary header inside a throwaway container. That header
 * copies the macro text and scripting context of the headers found in the report master, and its
 * macros are then expanded for the area key of page i. If the header text is already empty before
 * expansion, the base caption is used. A filter expression wraps the column name and the value, as
 * a string, in a WeakEquals call.
 */
using System;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Maps.Providers;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.App.Reporting
{
	public class EMDataReportGenerator : DataReportGenerator
	{
		protected override string GetCaption(int i)
		{
			var container = new EMSimpleReportWC();
			EMReportHeader wc = new BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportHeader();
			container.AddChild (wc, new ParallelogramF (new BriveVik.Drawing.RectangleF (0, 0, 1, 1)));
			container.Report = Report as EMSimpleReport;
			// If the master holds several headers, each pass overwrites the previous one, so the
			// last header found supplies the values.
			foreach (EMReportHeader header in Report.Master.FindByType<EMReportHeader>(false))	{
				wc.MacroText = header.MacroText;
				wc.ScriptingContextProvider = header.ScriptingContextProvider;
			}

			// This is checked before macro expansion, so an empty header text never reaches
			// ExpandMacros and page i keeps the base caption.
			if (String.IsNullOrEmpty(wc.Text))
			{
				return base.GetCaption(i);
			}

			wc.ExpandMacros(Report.IterationController, GetAreaKeyOfPage(i));

			return wc.Text;
		}



		protected override string GetEqualsFilterExpression(string columnName, object equalsValue)
		{
			// A null value and a value whose string form is empty both become an empty string, so
			// the expression compares the column with "".
			if (equalsValue == null || String.IsNullOrEmpty(equalsValue.ToString()))
			{
				equalsValue = String.Empty;
			}
			// Example: column "Kreis" and value 5 give WeakEquals([Kreis],"5"). Quotes inside the
			// value are doubled, and so are backslashes, as the filter's string literals expect.
			return string.Format("WeakEquals([{0}],\"{1}\")", columnName, BriveVik.Data.Common.FilterRow.EscapeStringLiteral(equalsValue.ToString().Replace("\\", "\\\\")));
		}
	}
}
