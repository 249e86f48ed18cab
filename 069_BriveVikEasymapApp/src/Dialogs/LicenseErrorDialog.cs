using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// Starts the licence manager so the user can enter another licence. The program reads its
    /// licence at start, so the new one counts from the next start on.
    /// </summary>
    internal static class LicenseErrorDialog
    {
        /// <summary>
        /// Runs LicenseManager.exe (next to the program) for the owner window and waits until it
        /// has closed.
        /// </summary>
        public static void RunChangeLicense(IWin32Window owner)
        {
            using (new WaitCursor())
            {
                try
                {
                    string options = "/ApplicationStart";
                    if (owner != null && owner.Handle != IntPtr.Zero)
                    {
                        options += " /hwnd:" + owner.Handle.ToString("x");
                    }
                    string prefix = EMApplication.Current?.LicensePrefix;
                    if (!String.IsNullOrEmpty(prefix))
                    {
                        options += " /LicensePrefix:\"" + prefix + "\"";
                    }

                    ProcessStartInfo si = new ProcessStartInfo(Path.Combine(Application.StartupPath, "LicenseManager.exe"), options);
                    si.ErrorDialog = false;
                    si.UseShellExecute = true;

                    using (Process p = Process.Start(si))
                    {
                        p?.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(owner.ToIWindow(), ex, true);
                }
            }
        }
    }
}
