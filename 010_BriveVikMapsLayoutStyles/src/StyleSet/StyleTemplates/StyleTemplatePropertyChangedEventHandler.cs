/*
 * Delegate type of IEditSupport.StyleTemplatePropertyChanged, receiving
 * StyleTemplatePropertyChangedEventArgs.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
	public delegate void StyleTemplatePropertyChangedEventHandler(object sender, StyleTemplatePropertyChangedEventArgs e);
}
