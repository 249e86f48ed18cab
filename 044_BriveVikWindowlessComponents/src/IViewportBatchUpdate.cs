/*
 * Declares a Begin/End pair of calls that bracket viewport changes.
 */
namespace BriveVik.WindowlessComponents
{
    public interface IViewportBatchUpdate
    {
        void BeginChangeViewport();
        void EndChangeViewport();
    }
}
