/*
 * BeginAction and EndAction take the same action name, and EndAction can optionally rename it. A
 * source interface supplies a monitor, and a property interface holds that source.
 */
namespace BriveVik.Common.Logging
{
    /// <summary>
    /// interface to log performance in order to find performance bottlenecks
    /// </summary>
    public interface IPerformanceMonitor
    {
        void BeginAction(string name);
        void EndAction(string name, string renameAction = null);
        
        /// <summary>
        /// Records an already measured duration in milliseconds through a single call, with no
        /// Begin/End pair.
        /// </summary>
        void InsertActionDirect(
                            string name,
                            int millis,
                            bool insertAsRoot = false);

        bool UseAnonymousCaptions { get; }
    }

    public interface IPerformanceMonitorSource
    {
        IPerformanceMonitor GetPerformanceMonitor();
    }

    public interface IPerformanceMonitorSourceProperty
    {
        IPerformanceMonitorSource PerformanceMonitorSource { get; set; }
    }
}
