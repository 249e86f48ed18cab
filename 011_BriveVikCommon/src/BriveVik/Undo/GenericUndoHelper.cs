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

			// Set newValue, then record the undo.
			changeAction(newValue);
			undoManager?.AddUndoDirect(new GenericUndo(undo, redo));
		}
	}
}
