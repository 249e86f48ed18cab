/*
 * Event handler signature in the sender-plus-args pattern, carrying ConversionErrorEventArgs.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors
{
	public delegate void ConversionErrorEventHandler(object sender, ConversionErrorEventArgs e);
}
