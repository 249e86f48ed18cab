/*
 * Queues background work that traces the configured Initializer setting, passes this assembly to
 * TypeEditorImplementations.RegisterAssembly, and creates the type named by that setting if it is
 * non-empty.
 */
namespace BriveVik.Maps.Providers.MELRANIA
{
    using System;
    using System.Reflection;
    using System.Threading;

    public static class ModuleInitializer
    {
        static ModuleInitializer()
        {
            // The static constructor, and so Run, returns before this work finishes.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    System.Diagnostics.Trace.TraceInformation("ModuleInitializer: BriveVik.Maps.Providers.MELRANIA: " + Properties.Settings.Default.Initializer);
                    Common.TypeEditors.TypeEditorImplementations.RegisterAssembly(System.Reflection.Assembly.GetExecutingAssembly(), true);

                    if (!string.IsNullOrEmpty(Properties.Settings.Default.Initializer))
                    {
                        // GetType with true throws if the name does not resolve; the second true
                        // permits a non-public parameterless constructor.
                        Activator.CreateInstance(Type.GetType(Properties.Settings.Default.Initializer, true), true);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are reported here instead of escaping the thread pool thread.
                    Common.Logging.TraceHelper.TraceAndReportError(ex);
                }
            });
        }

        public static void Run()
        {
            // do nothing. This is just a tool to run the static constructor above.
        }
    }
}
