/*
 * Takes whole-object XML snapshots of an IXmlSerializable and restores them to undo or redo. A
 * caller must call SaveUndoState before the change. DoUndo then snapshots the current state as the
 * redo state and restores the undo snapshot. DoRedo restores that redo snapshot, so it only works
 * after a DoUndo. Objects implementing ISerializationUndoSupport get Begin and End calls around
 * every save and restore. The End call runs in finally, so it happens even when serialization
 * fails.
 */
using BriveVik.Common.Xml;
using System;

namespace BriveVik.Undo
{
	// Manages Undo/Redo using XmlSerialization, for classes marked with SerializationundoAttribute
	public class SerializationUndo : IUndo, IDisposable
	{
		protected System.Xml.Serialization.IXmlSerializable Object;
		private string undoState;
		private string redoState;

		public SerializationUndo(System.Xml.Serialization.IXmlSerializable obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}
			Object = obj;
		}

		private string SaveState()
		{
			if (Object is ISerializationUndoSupport)
			{
				((ISerializationUndoSupport)Object).BeginSaveState();
			}
			try
			{

				var s = LTXmlWriterHelper.SerializeSerializableObject(Object, null);
				return s;
			}
			finally
			{
				if (Object is ISerializationUndoSupport)
				{
					((ISerializationUndoSupport)Object).EndSaveState();
				}
			}
		}

		private void RestoreState(string s)
		{
			// A snapshot that was never taken, such as DoRedo before any DoUndo, stays null and is
			// rejected here.
			if (string.IsNullOrEmpty(s))
			{
				throw new System.InvalidOperationException("Kein Status vorhanden");
			}
			if (Object is ISerializationUndoSupport)
			{
				((ISerializationUndoSupport)Object).BeginRestoreState();
			}
			try
			{
				LTXmlReaderHelper.DeserializeSerializableObject(Object, s, null);
			}
			finally
			{
				if (Object is ISerializationUndoSupport)
				{
					((ISerializationUndoSupport)Object).EndRestoreState();
				}
			}
		}

		public void SaveUndoState()
		{
			undoState = SaveState();
		}

		public void SaveRedoState()
		{
			redoState = SaveState();
		}

		public void RestoreUndoState()
		{
			RestoreState(undoState);
		}

		public void RestoreRedoState()
		{
			RestoreState(redoState);
		}

		#region IUndo Member

		public virtual void DoUndo()
		{
			// The order matters: the redo state must be captured before the undo state overwrites
			// the object's current contents.
			SaveRedoState();
			RestoreUndoState();
		}

		public virtual void DoRedo()
		{
			RestoreRedoState();
		}

		#endregion

		#region IDisposable Member

		public void Dispose()
		{
			Object = null;
			undoState = null;
			redoState = null;
		}

		#endregion
	}
}
