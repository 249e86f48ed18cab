/*
 * Sets up the geometry library at construction: exceptions from finalizers are traced and
 * reported, and parallel computing follows the global parallelism setting.
 */
using BriveVik.Common.Logging;
using BriveVik.Geometry;
using System;

namespace BriveVik.Easymap.App.Initialization
{
    class GeometryInitializer
    {
        public GeometryInitializer()
        {
            FinalizerExceptionHandling.Handler = delegate (Exception e)
            {
                TraceHelper.TraceAndReportError(e, true, true);
            };
            Config.UseParallelComputing = GlobalSettings.Current.UseElleMexParallelism;
        }
    }
}
