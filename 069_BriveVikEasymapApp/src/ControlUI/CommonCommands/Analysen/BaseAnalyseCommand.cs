using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{
	/// <summary>
	/// Base of the commands offered on an analysis or its analysis layer: the bound instance is
	/// the analysis itself or a layer standing for it; the command is enabled while that analysis
	/// exists and runs DoCommand on it.
	/// </summary>
	public abstract class BaseAnalyseCommand : XamlCommand
	{
		protected BaseAnalyseCommand(EMDocument doc, string text, object boundInstance)
			: base(text)
		{
			Document = doc;
			BoundInstance = boundInstance;
		}

		public EMDocument Document { get; set; }

		/// <summary>
		/// The analysis or analysis layer the command is offered on.
		/// </summary>
		public object BoundInstance { get; private set; }

		/// <summary>
		/// The analysis the command acts on; null when the bound instance gives none.
		/// </summary>
		protected Analysis Analyse
		{
			get
			{
				if (BoundInstance is Analysis a)
					return a;
				return (BoundInstance as IAnalysisLayer)?.Analysis;
			}
		}

		protected abstract void DoCommand(Analysis a, IExecutionContext executionContext);

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			Enabled = Document != null && Analyse != null;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			Analysis a = Analyse;
			if (a == null || Document == null)
				return;
			DoCommand(a, executeArgs?.ExecutionContext);
		}
	}
}
