/*
 * Registers, once per process and on a thread-pool thread, this assembly's Winforms type editors,
 * a handler for creating a new Darstellung, and the Winforms-specific commands of the physical
 * map.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.MELRANIA.Winforms.Element.Helper;
using System;
using System.Reflection;
using System.Threading;
using System.Diagnostics;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms
{

    class Initializer
    {
        static Initializer()
        {
            // The work is queued, so the static constructor returns before registration has
            // finished.
            ThreadPool.QueueUserWorkItem(
                o =>
                {
                    try
                    {
                        Trace.TraceInformation("BriveVik.Maps.Providers.MELRANIA.Winforms.Initializer");

                        TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
                        UICreateNewDarstellungHandler.Register();
                        MelraniaPhysicalMap.AddTechSpecificCommands = WinformsSpecificCommands.AddTechSpecificCommands;
                        
                    }
                    catch (Exception ex)
                    {
                        // Catching here matters because an unhandled exception on a thread-pool
                        // thread would end the process.
                        TraceHelper.TraceAndReportError(ex, true, true);
                    }
                });

        }
        /// <summary>
        /// Empty: creating an instance to call it is what triggers the static constructor.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
