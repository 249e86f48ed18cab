/*
 * Registers this assembly's type editors when the static class is first touched. Calling the empty
 * Initialize is what runs the static constructor.
 */
using System;
using System.Web.Services.Description;
using System.Windows.Forms;
using BriveVik.Common.TypeEditors;

namespace BriveVik.PTVConnector
{
    internal static class Initializer
    {
        static Initializer()
        {
            // Registration runs on a pool thread, so the caller does not wait and may continue
            // before the editors are registered. Exceptions are reported through TraceHelper and
            // do not propagate.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    System.Diagnostics.Trace.TraceInformation("ModuleInitializer: BriveVik.PTVConnector");
                    TypeEditorImplementations.RegisterAssembly(typeof(ImageProcessingOptionsTypeConverter).Assembly, true);
                }
                catch (Exception ex)
                {
                    Common.Logging.TraceHelper.TraceAndReportError(ex);
                }
            });
        }

        public static void Initialize()
        {
        }
    }
}
