using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common.Controls.DragDrop.ShellStyle;
using BriveVik.Common.Controls.DragDrop.ShellStyle.Internal;

namespace DragDropLib
{
	/// <summary>
	/// Extensions for the <see cref="IDropTargetHelper"/> interface that do not work well in the 
	/// interface itself. See <see cref="Internal.IDropTargetHelper"/> remarks for details.
	/// </summary>
	public static class SwfDropTargetHelperExtensions
	{
		/// <summary>
		/// Notifies the DropTargetHelper that the cursor has just entered a candidate drop target.
		/// </summary>
		/// <param name="control">The control the user has dragged over.</param>
		/// <param name="data">The data to be dragged into the drop target.</param>
		/// <param name="cursorOffset">The current mouse position, relative to the top-left corner of the target window's client area</param>
		/// <param name="effect">The drag-and-drop operation to be initiated</param>
		[DebuggerNonUserCode]
		public static void DragEnter(this BriveVik.Common.Controls.DragDrop.ShellStyle.Internal.IDropTargetHelper dropHelper, Control control, IDataObject data, BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
		{
			// Failures in the shell drag-image helper are ignored, so a missing image never breaks
			// the drop itself.
			try
			{
				// A null control passes a zero window handle to the helper.
				IntPtr hwnd = IntPtr.Zero;
				if (control != null)
					hwnd = control.Handle;

				// The offset is converted to a Win32 point because the helper takes it by
				// reference.
				var point = cursorOffset.ToWin32Point();
				// The cast requires the data object to also implement the COM IDataObject. If it
				// does not, the exception is swallowed and no drag image is shown.
				dropHelper.DragEnter(
					hwnd, (System.Runtime.InteropServices.ComTypes.IDataObject)data, ref point, (int)effect);
			}
			catch (Exception)
			{
				// Ignore exceptions for the drag helper.
			}
		}

		/// <summary>
		/// Notifies the <see cref="IDropTargetHelper"/> that the cursor has just moved over the target.
		/// </summary>
		/// <param name="cursorOffset">The current mouse position, relative to the top-left corner of the target window's client area</param>
		/// <param name="effect">The drag-and-drop operation to be initiated</param>
		public static void DragOver(this BriveVik.Common.Controls.DragDrop.ShellStyle.Internal.IDropTargetHelper dropHelper, BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
		{
			try
			{
				var point = cursorOffset.ToWin32Point();
				dropHelper.DragOver(ref point, (int)effect);
			}
			catch (Exception)
			{
				// Ignore exceptions for the drag helper.
			}
		}


		/// <summary>
		/// Notifies the DropTargetHelper that a drop has occurred.
		/// </summary>
		/// <param name="data">
		/// The data to be dragged into the drop target. This parameter 
		/// should be the same as the parameter passed into <see cref="DragEnter"/>.
		/// </param>
		/// <param name="cursorOffset">The current mouse position, relative to the top-left corner of the target window's client area</param>
		/// <param name="effect">The drag-and-drop operation to be initiated</param>
		public static void Drop(this BriveVik.Common.Controls.DragDrop.ShellStyle.Internal.IDropTargetHelper dropHelper, IDataObject data, BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
		{
			// The same data object that was passed to DragEnter should be passed here, so the
			// helper can match the drop to the drag.
			try
			{
				var point = cursorOffset.ToWin32Point();
				dropHelper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)data, ref point, (int)effect);
			}
			catch (Exception)
			{
				// Ignore exceptions for the drag helper.
			}
		}

	}

}
