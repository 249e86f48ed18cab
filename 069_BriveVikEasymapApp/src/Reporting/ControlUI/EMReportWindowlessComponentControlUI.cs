/*
 * Binds a report windowless component to its UI. Binding clears the component's commands, runs the
 * base bind, then attaches an async edit handler plus preview, preset-report and add-header
 * commands. Editing is passed on to the EMReportComponentControlUI whose ControlName equals the
 * report's name, looked up among the document's control UIs on every call.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.Common.CommandSupport;

using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;

using BriveVik.Easymap.App.Reporting.Commands;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.Controls.Commands;

namespace BriveVik.Easymap.App.Reporting.ControlUI
{
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	internal class EMReportWindowlessComponentControlUI : WindowlessComponentControlUI
	{
		private EMReportComponent Report
		{
			get
			{
				EMReportWindowlessComponent wc = this.Control as EMReportWindowlessComponent;
				return wc?.Report;
			}
		}

		/// <summary>
		/// Linear search over all report control UIs; returns null when none has the report's name.
		/// When Report is null the name is null and only a UI with a null ControlName would match.
		/// </summary>
		private EMReportComponentControlUI ReportsControlUI
		{
			get
			{
				string name = Report?.Name;

				foreach(EMReportComponentControlUI ui in this.Document.ControlUIManager.FindByType<EMReportComponentControlUI>(true))
				{
					if (ui.ControlName == name)
						return ui;
				}

				return null;
			}
		}

		#region ILTBindable Members

		public override void Bind(ILTComponent o)
		{
			EMReportWindowlessComponent reportWc = o as EMReportWindowlessComponent;
			if (reportWc != null)
			{
				// Cleared before binding, so commands attached by an earlier Bind of the same
				// component are not added a second time.
				reportWc.Commands.Clear();
			}

			base.Bind(o);

			if (!(o is EMReportWindowlessComponent rep))
				return;

			// The handler awaits the edit, so the edit runs through the matching report control UI
			// rather than this one.
			rep.EditPropertiesHandler = async delegate (object s, EventArgs e)
			{ 
				await DoEditAsync(s, e); 
			};

			// Diverse Commands an den Container hängen.

			CommandReportvorschauAnzeigen commandPreview = new CommandReportvorschauAnzeigen { Document = this.Document, ReportWc = rep };
			rep.Commands.Add(commandPreview);

			CommandPresetReportProduzieren commandTableOfContent = new CommandPresetReportProduzieren(this.Document, rep);
			rep.Commands.Add(commandTableOfContent);

			CommandAddReportHeader commandAddReportHeader = new CommandAddReportHeader(this.Document, rep);
			rep.Commands.Add(commandAddReportHeader);
		}

		#endregion  

		/// <summary>
		/// Resolves the report control UI anew on each call and returns its task unchanged.
		/// </summary>
		public System.Threading.Tasks.Task DoEditAsync(object src, EventArgs e)
		{
			return this.ReportsControlUI.DoEditAsync(src, e);
		}
	}
}
