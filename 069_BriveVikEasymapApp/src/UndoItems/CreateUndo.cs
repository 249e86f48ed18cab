/*
 * Reverses the creation of a component in a document. Undo deletes the component inside its own
 * undo container and keeps an undo item for redo. Redo either replays that item or, when the
 * component already existed, moves it back into the recorded container. For a new component,
 * DoUndo must run before DoRedo, because only DoUndo fills the replay list.
 */
namespace BriveVik.Easymap.App.UndoItems {
	using System;
	using System.Collections.Generic;
	using Doc;
	using Common.ComponentModel;
	using System.Windows.Forms;
	using Undo;
	using WindowlessComponents;

	internal sealed class CreateUndo: IUndo
	{
		private EMDocument m_Document;
		private ILTComponent m_ComponentCreated;
		/// <summary>
		/// Child position used when redo reinserts the component; -1 means append.
		/// </summary>
		private int m_insertIndex = -1;
		private ILTContainer m_ComponentContainer;
		private List<IUndo> m_RedoItems;
		/// <summary>
		/// When true, undo leaves the component alone and redo only re-parents it.
		/// </summary>
		private bool m_bObjectExistedBefore;

		public CreateUndo(EMDocument doc, ILTComponent componentCreated, ILTContainer componentContainer, bool objectExistedBefore, int nInsertIndex)
			: this(doc, componentCreated, componentContainer, objectExistedBefore) {

			// Set after the chained constructor, because that constructor resets the index to -1.
			m_insertIndex = nInsertIndex;
		}

		public CreateUndo(EMDocument doc, ILTComponent componentCreated, ILTContainer componentContainer, bool objectExistedBefore)
		{
			m_Document = doc;
			m_ComponentCreated = componentCreated;
			m_ComponentContainer = componentContainer;

			m_bObjectExistedBefore = objectExistedBefore;
			m_insertIndex = -1;
		}

		public ILTContainer NewContainer {
			get {
				return m_ComponentContainer;
			}
		}

		#region IUndo Members

		public void DoUndo()
		{
			if (m_bObjectExistedBefore) {
				return;
			}
			m_Document.UndoManager.BeginContainer("CreateUndo.DeleteComponent", null);
			try {
				DocumentHelper.DeleteComponent(m_Document, m_ComponentCreated);
			} finally {
				m_Document.UndoManager.EndContainer();
			}

			// The top item of the current container's undo stack is popped and kept for redo; with
			// no current container the list stays empty.
			UndoContainer undoContainer = m_Document.UndoManager.CurrentUndoContainer;
			m_RedoItems = new List<IUndo>();
			if(undoContainer != null) {
				IUndo redo = undoContainer.UndoStack.Pop();
				m_RedoItems.Add(redo);
			}
		}

		public void DoRedo()
		{
			WindowlessComponent windowlessComponent = m_ComponentCreated as WindowlessComponent;
			WindowlessContainer container = m_ComponentContainer as WindowlessContainer;
			if (m_bObjectExistedBefore && container != null && windowlessComponent != null) {
				if(windowlessComponent.Parent != null) {
					windowlessComponent.Parent.RemoveChild(windowlessComponent);
				}
				if (m_insertIndex < 0) {
					container.AddChild(windowlessComponent);
				} else {
					container.InsertChild(m_insertIndex, windowlessComponent, windowlessComponent.Location);
				}
				return;
			}

			if(m_RedoItems == null) {
				return;
			}
			foreach( IUndo undo in m_RedoItems) {
				undo.DoUndo();
			}
			// Cleared so that a second redo with no undo in between does nothing.
			m_RedoItems = null;

		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			m_Document = null;
			m_ComponentContainer = null;
			m_ComponentCreated = null;
			m_RedoItems = null;
		}

		#endregion
	}
}
