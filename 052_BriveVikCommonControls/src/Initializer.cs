using BriveVik.Common.Controls.CommonImplementations;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.Logging;
using BriveVik.Common.UIServices;
using BriveVik.Common.Winforms.ServiceImplementations;
using System;
using System.Threading;

namespace BriveVik.Common.Controls
{
    public static class Initializer
    {
        static Initializer()
        {
            // Work runs on the calling thread; the static constructor returns after the services
            // are added.
            {
                try
                {
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IMessageBox>(new MessageBoxImplementation());
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IEditProperties>(new EditPropertiesImplementation());
                    WinformsServiceImplementations.Instance.ServiceRegistry.Add<IFileChooser>(new FileChooserImplementation());
                    WinformsServiceHelper.RegisterWinformsServiceColors();
                }
                catch (Exception ex)
                {
                    // Any failure stops the remaining registrations.
                    TraceHelper.TraceAndReportError(ex, true, true);
                }
            }
        }

        /// <summary>
        /// The body is empty on purpose: calling it touches the class, which runs the static
        /// constructor once and performs the registration. Registration is synchronous, so services
        /// are available when this returns.
        /// </summary>
        public static void Initialize()
        {
        }
    }
}
