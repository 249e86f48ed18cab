using System.Diagnostics;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Measures one action (Begin..End) and, at End, records it on ReportToMonitor. The monitor
    /// is often only known at the end, so it is set after Begin.
    /// </summary>
    public class PerformanceMonitorAction
    {
        private Stopwatch m_watch;

        public PerformanceMonitorAction(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public IPerformanceMonitor ReportToMonitor { get; set; }

        /// <summary>True while the action runs, i.e. End would record it.</summary>
        public bool WouldReport
        {
            get { return m_watch != null; }
        }

        public void Begin()
        {
            m_watch = Stopwatch.StartNew();
        }

        public void End()
        {
            if (m_watch == null)
            {
                return;
            }
            m_watch.Stop();
            int millis = (int)m_watch.ElapsedMilliseconds;
            m_watch = null;
            if (ReportToMonitor != null)
            {
                ReportToMonitor.InsertActionDirect(Name, millis, false);
            }
        }
    }
}
