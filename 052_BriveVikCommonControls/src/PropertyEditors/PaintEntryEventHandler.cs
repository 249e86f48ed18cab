/*
 * Entry-painting handler signature; it takes the same PaintEntryEventArgs as background painting.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors {
	public delegate void PaintEntryEventHandler(object sender, PaintEntryEventArgs e);
}
