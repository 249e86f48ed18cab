/*
 * Cancelable event data that carries an UndoAction fixed at construction; handlers can set Cancel.
 */
using System.ComponentModel;

namespace BriveVik.Undo 
{
	public sealed class BeginUndoEventArgs : CancelEventArgs
	{
		public BeginUndoEventArgs(UndoAction action)
		{
			Action = action;
		}

		public UndoAction Action
		{
			get;
			private set;
		}
	}
}
