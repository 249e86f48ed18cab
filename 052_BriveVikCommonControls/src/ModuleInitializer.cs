/*
 * Registers Winforms implementations of the message box, property editor and file chooser
 * services, plus the service colors, the first time Run is called.
 */
using System;
using System.Threading;
using BriveVik.Common.Controls.CommonImplementations;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.Logging;
using BriveVik.Common.UIServices;
using BriveVik.Common.Winforms.ServiceImplementations;

namespace BriveVik.Common.Controls
{
    public static class ModuleInitializer
    {
        static ModuleInitializer()
        {            
            // Registration runs synchronously, so the services exist once Run() returns.
            {
                try
                {
                    // If any Add throws, the registrations after it and the color step are
                    // skipped, and the error is only traced.
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IMessageBox>(new MessageBoxImplementation());
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IEditProperties>(new EditPropertiesImplementation());
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IFileChooser>(new FileChooserImplementation());

                    WinformsServiceHelper.RegisterWinformsServiceColors();
                }
                catch (Exception ex)
                {
                    // Exceptions here are caught and reported, so a failed registration does not
                    // break type initialization.
                    TraceHelper.TraceAndReportError(ex);
                }
            }
        }

        /// <summary>
        /// The body is empty: calling it makes the static constructor run first, because C# runs it
        /// before any static member is used, so later calls do nothing.
        /// </summary>
        public static void Run()
        {
        }

    }
}
