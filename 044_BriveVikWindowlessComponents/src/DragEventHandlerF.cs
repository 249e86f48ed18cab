/*
 * Declares a handler signature: an object sender plus a DragEventArgsF.
 */
using BriveVik.Drawing;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents {
	public delegate void DragEventHandlerF( object sender, DragEventArgsF e );
}
