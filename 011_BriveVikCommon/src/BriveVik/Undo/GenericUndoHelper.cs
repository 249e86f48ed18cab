using System;

namespace BriveVik.Undo
{
	public static class GenericUndoHelper
	{
		public static void ChangePropertyWithUndo<T>(Action<T> changeAction, T oldValue, T newValue, UndoManager undoManager)
		{
			// Prepare Undo/Redo actions.
			var undo = new Action(() => changeAction(oldValue));
			var redo = new Action(() => changeAction(newValue));

			// The undo is only recorded; changeAction is not run here, so the caller must already
			// have set newValue.
			undoManager?.AddUndoDirect(new GenericUndo(undo, redo));
		}
	}
}
