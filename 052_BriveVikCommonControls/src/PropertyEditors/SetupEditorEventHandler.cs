/*
 * Handler signature for editor setup events, passing the sender and SetupEditorEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public delegate void SetupEditorEventHandler(object sender, SetupEditorEventArgs e);
}
