/*
 * Runs startup steps that need no window: Zoomautomatik initialization, then the maximum element
 * count for automatic projection.
 */
namespace BriveVik.Easymap.App.Initialization
{
    class WindowlessComponentsInitializer
    {
        public WindowlessComponentsInitializer()
        {
            EMApplication.InitZoomautomatik();
            GlobalSettings.Current.ApplyMaxElementsForAutoProjection();
        }
    }
}
