/*
 * Registers the executing assembly with TypeEditorImplementations on a thread-pool thread, once,
 * the first time the ModuleInitializer class is used.
 */
namespace BriveVik.Easymap.Aggregation
{
    using BriveVik.Common.Logging;
    using BriveVik.Common.TypeEditors;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    internal static class ModuleInitializer
    {
        /// <summary>
        /// The runtime runs this static constructor at most once, before the class is first used.
        /// It only queues the work, so the caller does not wait, and registration may still be
        /// running after Run returns.
        /// </summary>
        static ModuleInitializer()
        {
            ThreadPool.QueueUserWorkItem((o) =>
                                         {
                                             try
                                             {
                                                 Trace.TraceInformation("ModuleInitializer: BriveVik.EasyMap.Aggregation");
                                                 TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
                                             }
                                             catch (Exception ex)
                                             {
                                                 // The catch keeps the failure on this thread,
                                                 // because an unhandled exception on a thread-pool
                                                 // thread would end the process.
                                                 ex.TraceAndReportError();
                                             }
                                         });
        }

        /// <summary>
        /// The body is empty. The first call to Run still triggers the static constructor.
        /// </summary>
        public static void Run()
        { }
    }
}
