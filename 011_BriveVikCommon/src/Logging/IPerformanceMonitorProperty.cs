/*
 * Lets an object be assigned, and report, the PerformanceMonitor it uses.
 */
namespace BriveVik.Common.Logging {
    public interface IPerformanceMonitorProperty {
        PerformanceMonitor PerformanceMonitor
        {
            get;
            set;
        }
    }
}
