/*
 * Handler signature for property value apply errors, carrying PropertyValueApplyErrorEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors {
	public delegate void PropertyValueApplyErrorEventHandler(object sender, PropertyValueApplyErrorEventArgs e);
}
