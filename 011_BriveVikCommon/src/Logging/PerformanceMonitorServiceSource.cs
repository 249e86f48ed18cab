/*
 * Supplies the performance monitor held by an injected service provider; a null provider yields
 * null.
 */
using System;

namespace BriveVik.Common.Logging
{
    public class PerformanceMonitorServiceSource : IPerformanceMonitorSource
    {
        private IServiceProvider _sp;

        public PerformanceMonitorServiceSource(IServiceProvider serviceProvider) => _sp = serviceProvider;

        public IPerformanceMonitor GetPerformanceMonitor() => _sp?.GetService<IPerformanceMonitor>();
    }
}
