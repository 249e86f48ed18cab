using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Export.Grafikexport;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting.Commands
{
	/// <summary>
	/// Produces a report: all its pages are exported as graphics files (one per page, or appended
	/// where the format allows it). For a report with data, the data tables of the pages are
	/// exported into the same folder through ExportReportDataFunc, which the data export plug-in
	/// sets.
	/// </summary>
	public class CommandReportProduzieren : XamlCommand
	{
		public static string DefaultName = "CommandReportProduzieren";

		/// <summary>The caption of the command without "...".</summary>
		public static string SolidCaption
		{
			get { return "Report produzieren"; }
		}

		/// <summary>What the data export of a report run gets.</summary>
		public class ExportReportDataSettings
		{
			/// <summary>The report whose data is exported.</summary>
			public ILTComponent Report { get; set; }

			/// <summary>The folder the report pages were written to.</summary>
			public string OutputDirectory { get; set; }
		}

		/// <summary>
		/// Exports the data of a report; set by the data export plug-in (null: no data export).
		/// </summary>
		public static Func<EMDocument, ExportReportDataSettings, WizardNavigationOptions> ExportReportDataFunc { get; set; }

		private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

		public CommandReportProduzieren()
			: base(SolidCaption)
		{
			this.Name = DefaultName;
			this.IconProvider = new XamlImageIconProvider(BlankXaml);
		}

		public CommandReportProduzieren(EMDocument doc)
			: this()
		{
			this.Document = doc;
		}

		#region Object Structure

		public EMDocument Document { get; set; }

		/// <summary>
		/// The report produced; null: the first report of the document.
		/// </summary>
		public EMReportWindowlessComponent ReportWc { get; set; }

		#endregion

		#region Verhalten

		public override bool Enabled
		{
			get { return this.GetReportWc() != null; }
		}

		#endregion

		protected EMReportWindowlessComponent GetReportWc()
		{
			if (this.ReportWc != null)
			{
				return this.ReportWc.Report != null ? this.ReportWc : null;
			}
			if (this.Document == null)
			{
				return null;
			}
			return this.Document.FindTypedObject(typeof(EMReportWindowlessComponent), false)
				.OfType<EMReportWindowlessComponent>()
				.FirstOrDefault(wc => wc.Report != null);
		}

		#region Execution

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			EMReportWindowlessComponent reportWc = this.GetReportWc();
			if (reportWc == null)
			{
				return;
			}

			List<BaseImageFormat> formats = GrafikExportProzess.CreateFormats(null);
			if (formats.Count == 0)
			{
				return;
			}

			IWin32Window owner = executeArgs == null ? null : executeArgs.ExecutionContext as IWin32Window;
			string filename;
			BaseImageFormat format;
			using (var dlg = new SaveFileDialog())
			{
				dlg.Filter = string.Join("|", formats.Select(f => f.Filter));
				dlg.AddExtension = true;
				dlg.OverwritePrompt = true;
				dlg.FileName = FileNameFor(reportWc);
				if (!string.IsNullOrEmpty(this.Document.DocExportPath))
				{
					dlg.InitialDirectory = this.Document.DocExportPath;
				}
				if (dlg.ShowDialog(owner) != DialogResult.OK)
				{
					return;
				}
				// FilterIndex is 1-based.
				format = formats[Math.Max(0, Math.Min(formats.Count - 1, dlg.FilterIndex - 1))];
				filename = dlg.FileName;
			}

			// Height 0: the page size in cm at 150 dpi.
			EMDocumentFunctionsHelper.Export(this.Document, filename, format, reportWc, 0, 150);

			if (ExportReportDataFunc != null && HasData(reportWc.Report))
			{
				ExportReportDataFunc(this.Document, new ExportReportDataSettings
				{
					Report = reportWc.Report,
					OutputDirectory = Path.GetDirectoryName(filename),
				});
			}
		}

		/// <summary>
		/// A map based report with a data source, or a report whose controller exports tables
		/// (filter or column report).
		/// </summary>
		private static bool HasData(IReport report)
		{
			if (report is IMapBasedReportWithData dataReport)
			{
				return dataReport.DataSource != null;
			}
			return report.ExportsTable();
		}

		private static string FileNameFor(EMReportWindowlessComponent reportWc)
		{
			string name = reportWc.Report.Caption;
			if (string.IsNullOrEmpty(name))
			{
				name = reportWc.Caption;
			}
			return string.IsNullOrEmpty(name) ? "" : string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
		}

		#endregion
	}

	/// <summary>
	/// Produces the given report (the command of a report on a sheet).
	/// </summary>
	public class CommandPresetReportProduzieren : CommandReportProduzieren
	{
		public CommandPresetReportProduzieren(EMDocument doc, EMReportWindowlessComponent reportWc)
			: base(doc)
		{
			this.Name = "CommandPresetReportProduzieren";
			this.ReportWc = reportWc;
		}
	}
}
