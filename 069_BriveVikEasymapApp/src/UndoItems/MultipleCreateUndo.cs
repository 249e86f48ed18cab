namespace BriveVik.Easymap.App.UndoItems {

	using System;

	using Common.ComponentModel;
	using Doc;

	using WindowlessComponents;
	using System.Collections.Generic;

	using BriveVik.Undo;

	/// <summary>
	/// used for the insertion of multiple Components that can not be determined in advance easily.
	/// This class stores the containers childs before the insertion and compares the childs after the
	/// insertion.
	/// </summary>
	public class MultipleCreateUndo : IUndo {
		public MultipleCreateUndo (EMDocument doc, WindowlessContainer container) {
			// A snapshot of the container's children is taken here; anything not in it counts as
			// newly inserted.
			m_oldChilds = (LTComponentCollection)container.Items.Clone ();
			m_doc = doc;
			m_container = container;
		}

		/// <summary>
		/// compares childs of identifiyed container to stored Items. Now you only
		/// need to call DoUndo(), DoRedo() and when finished disposing() to use this
		/// UndoItem.
		/// </summary>
		public void FinishInsertion () {
			// The snapshot is cleared at the end, so a second call throws; FinishInsertion must
			// run before DoUndo or DoRedo.
			if (m_oldChilds == null) {
				throw new Exception ("Called FinishInsertion multiple times");
			}

			m_createUndos = new List<CreateUndo> ();
			// Only direct children of this container are compared; insertions nested deeper are
			// not recorded.
			foreach (WindowlessComponent inserted in m_container.Items) {
				if (!m_oldChilds.Contains (inserted)) {
					// Each new child becomes a plain create step, which deletes it on undo and
					// restores it on redo.
					m_createUndos.Add (new CreateUndo (m_doc, inserted, (ILTContainer)inserted.Parent, false));
				}
			}
			m_oldChilds.Clear ();
		}

		private LTComponentCollection m_oldChilds;
		private WindowlessContainer m_container;
		private List<CreateUndo> m_createUndos;
		private EMDocument m_doc;

#		region IUndo Members

		public void DoUndo () {
			// Creations are undone in reverse order, the last inserted first, and redone in
			// original order.
			for (int idx = m_createUndos.Count ; idx - 1 >= 0 ; --idx)
				m_createUndos[idx - 1].DoUndo ();
		}

		public void DoRedo () {
			for (int idx = 0 ; idx < m_createUndos.Count ; ++idx)
				m_createUndos[idx].DoRedo ();
		}

#		endregion

#		region IDisposable Members

		public void Dispose () {
			m_doc = null;
			m_container = null;
			m_createUndos.Clear ();
			m_oldChilds.Clear ();
		}

#		endregion
	}
}
