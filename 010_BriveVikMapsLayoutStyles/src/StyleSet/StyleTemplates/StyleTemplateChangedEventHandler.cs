/*
 * Delegate for events that pass the sender and a StyleTemplateChangedEventArgs.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
	public delegate void StyleTemplateChangedEventHandler(object sender, StyleTemplateChangedEventArgs e);
}
