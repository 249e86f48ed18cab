/*
 * Extends IWindowsFormsEditorService with a drop-down call that takes a size, plus a read-only
 * drop-down width.
 */
using System.Drawing;

namespace System.Windows.Forms.Design {
	using Size = System.Drawing.Size;

	public interface IDropDownWindowsFormsEditorService : IWindowsFormsEditorService
	{
		void DropDownControl(Control control, Size size);
		int DropDownWidth { get; }
	}
}
