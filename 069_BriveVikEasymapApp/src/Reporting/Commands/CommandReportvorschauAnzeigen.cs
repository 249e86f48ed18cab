/*
 * Shows a report's pages in the preview dialog: a page generator is set up with the document and
 * report, started, handed to the dialog, then ended and disposed.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.UI;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting.Commands
{
	/// <summary>
	/// Shows the pages of a report in the preview dialog.
	/// </summary>
	internal class CommandReportvorschauAnzeigen : XamlCommand
	{
		public static string DefaultName = "CommandReportvorschauAnzeigen";

		private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

		public CommandReportvorschauAnzeigen()
			: base("Reportvorschau anzeigen")
		{
			this.Name = DefaultName;
			this.IconProvider = new XamlImageIconProvider(BlankXaml);
		}

		#region Object Structure

		public EMDocument Document { get; set; }

		public EMReportWindowlessComponent ReportWc { get; set; }

		#endregion

		#region Verhalten

		/// <summary>
		/// Matches the guard in OnExecute, so the command is enabled only when a document and a
		/// report are both set.
		/// </summary>
		public override bool Enabled
		{
			get { return this.Document != null && this.ReportWc?.Report != null; }
		}

		#endregion

		#region Execution

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (this.Document == null || this.ReportWc?.Report == null)
				return;

			// Null when there are no arguments or the context is not a window; the dialog then has
			// no explicit owner.
			IWin32Window owner = executeArgs == null ? null : executeArgs.ExecutionContext as IWin32Window;

			// The nested finally blocks mean End runs only after Start has returned, while Dispose
			// runs even if setup or Start throws.
			var gen = new EMReportGenerator();
			try
			{
				gen.Document = this.Document;
				gen.Report = (IReport)this.ReportWc.Report;
				gen.Start();
				try
				{
					using (var dlg = new DlgReportVorschau())
					{
						dlg.ReportGenerator = gen;
						dlg.ShowDialog(owner);
					}
				}
				finally
				{
					gen.End();
				}
			}
			finally
			{
				gen.Dispose();
			}
		}

		#endregion
	}
}
