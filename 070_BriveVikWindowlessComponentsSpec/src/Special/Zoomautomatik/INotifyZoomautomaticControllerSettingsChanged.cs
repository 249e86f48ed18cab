/*
 * Declares a single callback reporting that zoom automatic controller settings changed.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public interface INotifyZoomautomaticControllerSettingsChanged 
	{
		void NotifyZoomautomaticControllerSettingsChanged();
	}
}
