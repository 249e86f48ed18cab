using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.UI
{
	/// <summary>
	/// Undo step for a change of an analysis: the saved AnalysisState swaps the analysis with its
	/// snapshot on undo and again on redo, without result tables: a table window keeps the one it shows.
	/// </summary>
	internal class UndoAnalysis : IUndo
	{
		private EMDocument m_Document;
		private AnalysisState m_State;

		public UndoAnalysis(EMDocument doc, AnalysisState state)
		{
			m_Document = doc;
			m_State = state;
		}

		public void DoUndo()
		{
			PropertyViewControlUI.WithoutResultTables(() => m_State?.Undo(m_Document));
		}

		public void DoRedo()
		{
			PropertyViewControlUI.WithoutResultTables(() => m_State?.Redo(m_Document));
		}

		public void Dispose()
		{
			m_State = null;
			m_Document = null;
		}
	}
}
