using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.Reporting.UI;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.Reporting.ControlUI
{
	/// <summary>
	/// Control UI of a report (EMReportComponent, held by the document's ReportsManager): edits the
	/// report in a wizard with the pages of its iteration controller. An edit (wizard or property
	/// pages, BeginEditReport...EndEditReport) is one undo step.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMReportComponentControlUI : BaseControlUI
	{
		/// <summary>
		/// Arguments of an edit: UseWizard shows the pages one after the other (new report),
		/// otherwise as tabs; Result tells whether the edit was confirmed.
		/// </summary>
		public class ReportEditEventArgs : EventArgs
		{
			public bool UseWizard { get; set; }

			public bool Result { get; set; }
		}

		private readonly Dictionary<EMReportComponent, int> m_EditCounts = new Dictionary<EMReportComponent, int>();

		private readonly Dictionary<EMReportComponent, Tuple<PropertyChangeAdapter, UndoContainer, Action>> m_EditSteps = new Dictionary<EMReportComponent, Tuple<PropertyChangeAdapter, UndoContainer, Action>>();

		public EMReportComponentControlUI()
		{
		}

		/// <summary>
		/// Reports are found in the document's ReportsManager.
		/// </summary>
		protected override ILTContainer ComponentSearchRoot
		{
			get
			{
				ThrowIfDocumentNull();
				return Document.ReportsManager;
			}
		}

		private EMReportComponent Report => Control as EMReportComponent;

		/// <summary>
		/// Starts an edit of the report: the changes up to EndEditReport form one undo step.
		/// Nested calls for the same report are counted.
		/// </summary>
		public void BeginEditReport(EMReportComponent report)
		{
			if (report == null || Document == null)
			{
				return;
			}
			int count;
			m_EditCounts.TryGetValue(report, out count);
			m_EditCounts[report] = count + 1;
			if (count == 0)
			{
				string caption = string.Format("Report \"{0}\" bearbeiten", report.Caption);
				Document.UndoManager.BeginContainer(caption);
				// The settings pages write to the report's iteration controller, whose changes nothing else records: they are
				// collected here and recorded at the end (the main window closes an operation still open when a dialog shows).
				var steps = new UndoContainer(Document.UndoManager, null, caption);
				var recorder = new PropertyChangeAdapter(report.IterationController);
				recorder.PropertyChanged += (s, a) =>
				{
					if (!Equals(a.OldValue, a.NewValue))
					{
						steps.Push(new PropertyChangeUndo(s, a.PropertyName, a.OldValue, a.NewValue));
					}
				};
				// The Daten page rewrites the table collection in place (old and new value are the same object): its entries
				// before and after the edit are compared at the end and recorded when they differ.
				FilteredTablesCollection tables = (report.IterationController as InseldarstellungIterationController)?.FilteredTablesCollection;
				List<FilteredTableEntry> before = tables?.ToList();
				Action recordTables = () =>
				{
					List<FilteredTableEntry> after = tables?.ToList();
					if (after != null && !after.Select(t => Tuple.Create(t.DataSource, t.FilterColumnName)).SequenceEqual(before.Select(t => Tuple.Create(t.DataSource, t.FilterColumnName))))
					{
						steps.Push(new GenericUndo(() => SetTables(tables, before), () => SetTables(tables, after)));
					}
				};
				m_EditSteps[report] = Tuple.Create(recorder, steps, recordTables);
			}
		}

		/// <summary>
		/// Ends the edit begun by BeginEditReport; the outermost call closes the undo step and
		/// reports the document as changed. A cancelled edit takes back what it changed.
		/// </summary>
		public void EndEditReport(EMReportComponent report, bool cancelled = false)
		{
			int count;
			if (report == null || Document == null || !m_EditCounts.TryGetValue(report, out count))
			{
				return;
			}
			if (count > 1)
			{
				m_EditCounts[report] = count - 1;
				return;
			}
			m_EditCounts.Remove(report);
			Tuple<PropertyChangeAdapter, UndoContainer, Action> edit = m_EditSteps[report];
			m_EditSteps.Remove(report);
			edit.Item1.Dispose();
			edit.Item3();
			Document.UndoManager.EndContainer();
			if (!cancelled && edit.Item2.Count > 0)
			{
				Document.UndoManager.AddUndo(edit.Item2.Name, edit.Item2);
			}
			else
			{
				if (cancelled)
				{
					edit.Item2.Undo();
				}
				edit.Item2.Dispose();
			}
			Document.FireDocumentChanged();
		}

		private static void SetTables(FilteredTablesCollection tables, IEnumerable<FilteredTableEntry> entries)
		{
			tables.Clear();
			foreach (FilteredTableEntry entry in entries)
			{
				tables.Add(entry.DataSource, entry.FilterColumnName);
			}
		}

		/// <summary>
		/// Shows the report's settings (the pages of its iteration controller; they apply their
		/// settings on OK). e may be a ReportEditEventArgs, which receives the result.
		/// </summary>
		public async Task DoEditAsync(object src, EventArgs e)
		{
			EMReportComponent report = Report;
			ReportEditEventArgs args = e as ReportEditEventArgs;
			if (report == null || Document == null)
			{
				if (args != null)
				{
					args.Result = false;
				}
				return;
			}

			// A new report (edited in the wizard; ReportComponent starts it as a region report): its kind (region,
			// filter, column or combined report) is chosen first.
			if (report.IterationController == null || (args != null && args.UseWizard))
			{
				IIterationController chosen = ChooseIterationController(src as IWin32Window ?? Document.Form);
				if (chosen != null)
				{
					report.IterationController = chosen;
				}
				else
				{
					if (args != null)
					{
						args.Result = false;
					}
					return;
				}
			}

			bool result = false;
			BeginEditReport(report);
			try
			{
				using (WizardDialog wizard = new WizardDialog())
				{
					wizard.WizardMode = (args != null && args.UseWizard) ? WizardModes.Wizard : WizardModes.Tabbed;
					wizard.Caption = report.Caption;
					wizard.Title = report.Caption;
					foreach (WizardPage page in UI.Editors.EMReportComponentEditor.CreateReportPages(report, Document))
					{
						wizard.Pages.Add(page);
					}
					IWin32Window owner = src as IWin32Window ?? Document.Form;
					result = wizard.ShowDialog(owner) == DialogResult.OK;
				}
			}
			finally
			{
				EndEditReport(report, !result);
			}
			if (args != null)
			{
				args.Result = result;
			}
		}

		/// <summary>
		/// The report types the program produces, each with its name and hint (IEditingMetaDescription), the
		/// region report preselected; null when cancelled.
		/// </summary>
		private static IIterationController ChooseIterationController(IWin32Window owner)
		{
			IIterationController[] kinds = { new EMInseldarstellungIterationController(), new EMDataFilterIterationController(), new EMColumnIterationController(), new EMCombinedIterationController() };
			var page = new WizardPage { Caption = Reporting_ControlUI_Resources.Reporttyp, CanFinish = true };
			var choices = new List<RadioButton>();
			foreach (IIterationController kind in kinds)
			{
				var meta = (IEditingMetaDescription)kind;
				var choice = new RadioButton { Name = kind.GetType().Name, Text = meta.ObjectDescription, Tag = kind, Checked = choices.Count == 0, AutoSize = true, Location = new System.Drawing.Point(8, 8 + 50 * choices.Count) };
				page.Controls.Add(choice);
				page.Controls.Add(new Label { Text = meta.EditHints, AutoSize = true, Location = new System.Drawing.Point(26, 30 + 50 * choices.Count) });
				choices.Add(choice);
			}
			using (var dlg = new SimpleDialog(page))
			{
				dlg.Title = Reporting_ControlUI_Resources.Reporttyp;
				dlg.Caption = Reporting_ControlUI_Resources.Reporttyp;
				if (dlg.ShowDialog(owner) != DialogResult.OK)
				{
					return null;
				}
			}
			return (IIterationController)choices.Find(c => c.Checked).Tag;
		}
	}
}
