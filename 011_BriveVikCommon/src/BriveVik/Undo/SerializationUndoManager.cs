/*
 * Turns the update brackets of an IUpdateSupport into undo containers on an UndoManager. Each
 * BeginUpdate from a qualifying sender opens a container named after the update's action. The
 * matching EndUpdate closes it. A sender qualifies if its own type carries
 * SerializationUndoAttribute (IsDefined with inherit false) or it implements IUndoSupport. At the
 * start of an update, an attributed IXmlSerializable sender gets a SerializationUndo snapshot
 * pushed into the open container. Otherwise an IUndoSupport sender records its own state. Attach
 * and Detach may each be called only once in turn. Dispose detaches if still attached.
 */
using BriveVik.Common.Hierarchy;
using System;

namespace BriveVik.Undo
{
	public class SerializationUndoManager : IDisposable
	{
		private UndoManager undoManager;
		private IUpdateSupport updateSupport;

		public SerializationUndoManager(UndoManager UndoManager)
		{
			undoManager = UndoManager;
		}
		public void Attach(IUpdateSupport us)
		{
			if (updateSupport != null)
			{
				throw new System.InvalidOperationException("SerializationUndoManager ist schon Attached");
			}
			updateSupport = us;
			updateSupport.BeginUpdate += updateSupport_BeginUpdate;
			updateSupport.EndUpdate += updateSupport_EndUpdate;
		}

		public void Detach()
		{
			if (updateSupport == null)
			{
				throw new System.InvalidOperationException("SerializationUndoManager ist schon Detached");
			}
			updateSupport.BeginUpdate -= updateSupport_BeginUpdate;
			updateSupport.EndUpdate -= updateSupport_EndUpdate;
			updateSupport = null;
		}

		private void updateSupport_EndUpdate(object sender, EventArgs e)
		{
			// This uses the same filter as BeginUpdate, so every EndContainer pairs with a
			// BeginContainer that was opened for the same sender.
			if (!(sender.GetType().IsDefined(typeof(SerializationUndoAttribute), false) || sender is IUndoSupport))
			{
				return;
			}
			undoManager.EndContainer();
		}

		private void updateSupport_BeginUpdate(object sender, BeginUpdateEventArgs e)
		{
			// Prüfe ob das Objekt das Attribut SerializationUndo
			// hat, dann speicher seinen Zustand mit SerializationUndo.SaveState();
			bool setAttribute = sender.GetType().IsDefined(typeof(SerializationUndoAttribute), false);
			bool isSerializable = sender is System.Xml.Serialization.IXmlSerializable;
			bool isUndoSupport = sender is IUndoSupport;
			if (!(setAttribute || isUndoSupport))
			{
				return;
			}
			// The container is opened even when the manager is disabled, which keeps EndUpdate's
			// EndContainer balanced; only the state recording is skipped.
			undoManager.BeginContainer(e.ActionName, null);
			if (!undoManager.Enabled)
			{
				return;
			}
			// An attributed type that is not IXmlSerializable falls through to the IUndoSupport
			// branch. If it is neither, only the empty container is recorded.
			if (setAttribute&&isSerializable)
			{
				var undo = new SerializationUndo(sender as System.Xml.Serialization.IXmlSerializable);
				undo.SaveUndoState();
				undoManager.CurrentUndoContainer.Push(undo);
			}
			else if (isUndoSupport)
			{
				IUndoSupport uns = sender as IUndoSupport;
				uns.SaveUndoState(undoManager);
			}
		}

		#region IDisposable Member

		public void Dispose()
		{
			if (updateSupport != null)
			{
				Detach();
			}
		}

		#endregion
	}
}
