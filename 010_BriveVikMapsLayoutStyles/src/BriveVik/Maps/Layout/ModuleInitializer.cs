/*
 * Starts this module's setup in the background. Its static constructor queues one thread-pool work
 * item, which traces the configured initializer name, registers the executing assembly with
 * TypeEditorImplementations, and creates the type named by that setting, if any. Failures are
 * reported rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using BriveVik.Maps.Layout.Properties;

namespace BriveVik.Maps.Layout
{
    public static class ModuleInitializer
    {
        /// <summary>
        /// A static constructor runs once, on first access to a static member such as Run. The
        /// queued work may still be running, or not yet started, when that access returns.
        /// </summary>
        static ModuleInitializer() => ThreadPool.QueueUserWorkItem(o =>
                                                                   {
                                                                       try
                                                                       {
                                                                           Trace.TraceInformation(
                                                                               "ModuleInitializer: " +
                                                                               "BriveVik.Maps.Layout: " +
                                                                               Settings.Default.Initializer);
                                                                           // Registration comes before the setting is checked,
                                                                           // so it happens even when no initializer type is
                                                                           // configured.
                                                                           TypeEditorImplementations
                                                                               .RegisterAssembly(
                                                                                   Assembly
                                                                                       .GetExecutingAssembly(),
                                                                                   true);
                                                                           // An empty setting skips creation. Type.GetType with
                                                                           // true throws on an unknown name, and the true
                                                                           // passed to Activator allows a non-public
                                                                           // parameterless constructor.
                                                                           if (!string.IsNullOrEmpty(
                                                                               Settings.Default.Initializer))
                                                                               Activator.CreateInstance(
                                                                                   Type.GetType(
                                                                                       Settings.Default.Initializer,
                                                                                       true),
                                                                                   true);
                                                                       }
                                                                       catch (Exception ex)
                                                                       {
                                                                           // Catches failures from registration, type lookup or
                                                                           // construction, because an exception escaping a
                                                                           // thread-pool work item ends the process.
                                                                           ex.TraceAndReportError();
                                                                       }
                                                                   });

        /// <summary>
        /// The empty body exists only so callers can trigger the static constructor.
        /// </summary>
        public static void Run()
        {
        }
    }
}
