using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer
{
	/// <summary>
	/// Control UI of an analysis layer: while bound, the layer carries the analysis commands
	/// (result table, data basis, filter, legends, Inseldarstellung) of an AnalyseCommandsManager,
	/// and editing its properties edits the analysis.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMAnalysisLayerControlUI : WindowlessComponentControlUI
	{
		private AnalyseCommandsManager m_CommandsManager;

		public override void Bind(ILTComponent o)
		{
			DisposeCommandsManager();
			base.Bind(o);
			if (WindowlessComponent != null)
			{
				m_CommandsManager = new AnalyseCommandsManager(WindowlessComponent, Document);
				m_CommandsManager.Attach();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				DisposeCommandsManager();
			base.Dispose(disposing);
		}

		private void DisposeCommandsManager()
		{
			if (m_CommandsManager != null)
			{
				m_CommandsManager.Dispose();
				m_CommandsManager = null;
			}
		}
	}
}
