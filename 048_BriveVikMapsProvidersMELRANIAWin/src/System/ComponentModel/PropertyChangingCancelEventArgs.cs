/*
 * Handler signature for cancelable property-changing notifications, declared in the
 * System.ComponentModel namespace.
 */
namespace System.ComponentModel
{
	internal delegate void PropertyChangingCancelEventHandler(object sender, PropertyChangingCancelEventArgs e);
}
