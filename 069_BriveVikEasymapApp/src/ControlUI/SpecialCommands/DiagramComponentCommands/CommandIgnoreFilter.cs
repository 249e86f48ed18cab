/*
 * Check-style command that makes an EM data-source-bound diagram ignore the filtered view. The
 * checked state means the filter is ignored, so it is the inverse of UseFilteredView. OnUpdate
 * mirrors the diagram's flag into the check state, and OnExecute flips it and records an undo.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Undo;
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.DiagramComponentCommands
{
	[CommandOrdinal(30)]
	class CommandIgnoreFilter : Command
	{
		public static string CommandName = typeof(CommandIgnoreFilter).ToString();

		public CommandIgnoreFilter(EMDocument doc, BaseDiagramComponent diagramm)
			: base(CommandName, WindowlessComponents.ControlUI_WindowlessComponents_Resources.IgnoreFilter)
		{
			// A null document or diagram is rejected here, so Document starts out non-null for the
			// undo call in OnExecute.
			if (doc == null)
			{
				throw new ArgumentNullException();
			}
			if (diagramm == null)
			{
				throw new ArgumentNullException();
			}
			Name = CommandName;
			Diagramm = diagramm;
			Document = doc;
		}

		public EMDocument Document
		{
			get;
			set;
		}

		public BaseDiagramComponent Diagramm
		{
			get;
			internal set;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			// Diagrams that are DataSourceBoundDiagramComponent but not the EM variant stay hidden
			// and disabled.
			if (!(Diagramm is DataSourceBoundDiagramComponent))
			{
				Visible = false;
				return;
			}
			if (Diagramm is EMDataSourceBoundDiagramComponent diag)
			{
				Visible = true;
				Enabled = true;
				CheckState = diag.UseFilteredView ? CheckState.Unchecked : CheckState.Checked;
			}
			else
			{
				Visible = false;
				Enabled = false;
			}
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			EMDataSourceBoundDiagramComponent dbcl = Diagramm as EMDataSourceBoundDiagramComponent;
			if (dbcl == null)
			{
				return;
			}
			// Example: with UseFilteredView true the state is Unchecked; executing sets Checked,
			// writes false and records an undo from true to false.
			if (CheckState == CheckState.Checked)
			{
				CheckState = CheckState.Unchecked;
			}
			else
			{
				CheckState = CheckState.Checked;
			}
			bool useFilteredView = CheckState != CheckState.Checked;
			dbcl.UseFilteredView = useFilteredView;
			Document.UndoManager.AddUndo(ControlUI_AnalyseLayer_Resources.IgnoreFilter, new PropertyChangeUndo(dbcl, "UseFilteredView", !useFilteredView, useFilteredView));
		}
	}
}
