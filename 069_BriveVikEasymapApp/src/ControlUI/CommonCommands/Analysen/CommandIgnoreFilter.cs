using System.Linq;
using BriveVik.Common.UIElements;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{
	/// <summary>
	/// Toggle that lets an analysis ignore the filter of its table; checked means unfiltered. The
	/// setting is UseFilteredView of the analysis's data source binding.
	/// </summary>
	[CommandOrdinal(30)]
	class CommandIgnoreFilter : BaseAnalyseCommand
	{
		public static string CommandName = typeof(CommandIgnoreFilter).ToString();

		public CommandIgnoreFilter(EMDocument doc, object boundInstance)
			: base(doc, ControlUI_AnalyseLayer_Resources.IgnoreFilter, boundInstance)
		{
			Name = CommandName;
		}

		/// <summary>
		/// The data source binding of the analysis (null if it has none).
		/// </summary>
		private AnalysisDataSourceBinding GetBinding(Analysis a)
		{
			if (a == null || Document?.DataBindingManager == null)
				return null;
			return Document.DataBindingManager.DataBindings
				.OfType<AnalysisDataSourceBinding>()
				.FirstOrDefault(_b => !_b.Deleted && _b.BindTo == a.Name);
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			var binding = GetBinding(Analyse);
			Visible = binding != null;
			Enabled = Enabled && binding != null;
			if (binding != null)
				CheckState = binding.UseFilteredView ? CheckState.Unchecked : CheckState.Checked;
		}

		protected override void DoCommand(Analysis a, IExecutionContext executionContext)
		{
			var binding = GetBinding(a);
			if (binding == null)
				return;
			bool useFilteredView = !binding.UseFilteredView;
			binding.UseFilteredView = useFilteredView;
			CheckState = useFilteredView ? CheckState.Unchecked : CheckState.Checked;
			Document.UndoManager?.AddUndo(ControlUI_AnalyseLayer_Resources.IgnoreFilter,
				new PropertyChangeUndo(binding, "UseFilteredView", !useFilteredView, useFilteredView));
		}
	}
}
