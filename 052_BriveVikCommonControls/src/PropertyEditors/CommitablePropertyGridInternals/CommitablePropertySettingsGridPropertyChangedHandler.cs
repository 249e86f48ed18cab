/*
 * Internal callback signature for property-change notifications raised by the commitable settings
 * grid.
 */
namespace BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals
{
	internal delegate void CommitablePropertySettingsGridPropertyChangedHandler(object sender, CommitablePropertySettingsGridPropertyChangedArgs e);
}
