/*
 * Collects deleted components and undoes or redoes their deletion by flipping each one's Deleted
 * flag in a fixed type order. On undo, plain components come back first, then controls, then
 * bindings. On redo, bindings go first and plain components last. The stored list can also be
 * enumerated in its current order.
 */
namespace BriveVik.Easymap.App.UndoItems
{

	using System;
	using BriveVik.Undo;
	using System.Collections.Generic;
	using System.Collections;
	using Common.ComponentModel;
	using DataBinding;
	using ControlUI;
	using System.Windows.Forms;
	using Doc;

	internal sealed class DeleteUndo: IUndo, IEnumerable<ILTComponent>
	{
		private EMDocument m_Document;
		private List<ILTComponent> m_Components = new List<ILTComponent>( );

		public DeleteUndo(EMDocument doc)
		{
			m_Document = doc;
		}

		public DeleteUndo(EMDocument doc, ILTComponent component): this(doc)
		{
			this.Add(component);
		}

		public void Add(ILTComponent component) {
			m_Components.Add(component);
		}

		#region IUndo Members

		public void DoUndo()
		{
			// Reversing in place flips the list order on every undo or redo call. After adding A,
			// B and C, undo visits C, B, A and the following redo visits A, B, C again.
			m_Components.Reverse();
			List <ILTComponent> children = new List<ILTComponent>( );
			List<ILTComponent> controls = new List<ILTComponent>( );
			List<ILTComponent> bindings = new List<ILTComponent>( );
			foreach(ILTComponent component in m_Components) {
				// The binding test comes first, so a component that is also a control is handled
				// as a binding.
				if(component is IDataBinding) {
					bindings.Add(component);
				} else if (component is IControlUI) {
					controls.Add(component);
				} else {
					children.Add(component);
				}
			}


			foreach(ILTComponent component in children) {
				component.Deleted = false;
			}
			foreach(ILTComponent component in controls) {
				component.Deleted = false;
			}
			foreach(ILTComponent component in bindings) {
				component.Deleted = false;
			}
		}

		public void DoRedo()
		{
			m_Components.Reverse();
			List <ILTComponent> children = new List<ILTComponent>( );
			List<ILTComponent> controls = new List<ILTComponent>( );
			List<ILTComponent> bindings = new List<ILTComponent>( );
			foreach(ILTComponent component in m_Components) {
				if(component is IDataBinding) {
					bindings.Add(component);
				} else if (component is IControlUI) {
					controls.Add(component);
				} else {
					children.Add(component);
				}
			}

			foreach(ILTComponent component in bindings) {
				component.Deleted = true;
			}
			foreach(ILTComponent component in controls) {
				component.Deleted = true;
			}
			foreach(ILTComponent component in children) {
				component.Deleted = true;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			m_Document = null;
			// The list is cleared, so a later undo, redo or enumeration sees no components.
			m_Components.Clear();
		}

		#endregion

		#region IEnumerable<ILTComponent> Members

		public IEnumerator<ILTComponent> GetEnumerator() {
			return m_Components.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion

	}
}
