/*
 * Background-painting handler signature; it takes the same PaintEntryEventArgs as entry painting.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors {
	public delegate void PaintEntryBackgroundEventHandler(object sender, PaintEntryEventArgs e);
}
