namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    using global::BriveVik.Common.Logging;
    using global::BriveVik.Common.TypeEditors;

    internal static class ModuleInitializer
    {
        #region Constructors

        /// <summary>
        /// Runs once per AppDomain, on first access to the class; registration then finishes
        /// asynchronously, so editors may not be registered yet when Run returns.
        /// </summary>
        static ModuleInitializer()
        {
            // use the thread pool to defer the initialization of this class and thus reduce startup time
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    Trace.TraceInformation("ModuleInitializer: BriveVik.WindowlessComponents.Special.GeoTiff");
                    TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
                }
                catch (Exception e)
                {
                    // Exceptions are caught here because an unhandled exception on a thread-pool
                    // thread terminates the process.
                    TraceHelper.TraceAndReportError(e);
                    // should not throw as this is running on the thread pool
                }
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty on purpose: calling it forces the static constructor to run once, which queues the
        /// editor registration.
        /// </summary>
        public static void Run()
        {
        }

        #endregion
    }


}
