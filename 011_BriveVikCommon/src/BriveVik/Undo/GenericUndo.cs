/*
 * Wraps two optional delegates as an undo entry. DoUndo and DoRedo invoke whichever is set.
 * Dispose clears both, so later calls do nothing.
 */
using System;

namespace BriveVik.Undo
{
	public class GenericUndo : IUndo, IDisposable
	{
		private Action m_undoAction;
		private Action m_redoAction;

		public GenericUndo(Action undoAction, Action redoAction)
		{
			m_undoAction = undoAction;
			m_redoAction = redoAction;
		}

		public void DoUndo()
		{
			if (m_undoAction != null)
			{
				m_undoAction();
			}
		}

		public void DoRedo()
		{
			if (m_redoAction != null)
			{
				m_redoAction();
			}
		}

		public void Dispose()
		{
			m_undoAction = null;
			m_redoAction = null;
		}
	}
}
