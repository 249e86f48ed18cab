/*
 * Declares one parameterless notification method, NotifyOutputMeasurementChanged.
 */
namespace BriveVik.WindowlessComponents
{
    public interface INotifyOutputMeasurementChanged
    {
        void NotifyOutputMeasurementChanged();
    }
}
