/*
 * Handler signature for tooltip requests about values, carrying TooltipForValueRequestedEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors {
	public delegate void TooltipForValueRequestedEventHandler(object sender, TooltipForValueRequestedEventArgs e);
}
