/*
 * Undoes the deletion of a data binding by clearing its Deleted flag, and redoes it by setting the
 * flag again.
 */
namespace BriveVik.Easymap.App.UndoItems
{

	using System;

	using BriveVik.Undo;
	using DataBinding;

	/// <summary>
	/// Undo behaviour for DataBindings, can be used for every IDataBindings
	/// </summary>
	internal class DeleteBindingUndo: IUndo
	{
		public DeleteBindingUndo (IDataBinding binding) {
			this.Binding = binding;
		}

		public IDataBinding Binding {
			get;
			private set;
		}

#		region IUndo Members

		public void DoUndo () {
			DoUndo (this.Binding);
		}

		public void DoRedo () {
			DoRedo (this.Binding);
		}

#		endregion

		/// <summary>
		/// The static forms let callers toggle a binding's flag without creating an undo item.
		/// </summary>
		internal static void DoUndo (IDataBinding binding) {
			binding.Deleted = false;
		}

		internal static void DoRedo (IDataBinding binding) {
			binding.Deleted = true;
		}

#		region IDisposable Members

		public void Dispose () {
			this.Binding = null;
		}

#		endregion
	}
}
