using System;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using Resources = LicenseManager.Properties.Resources;

namespace LicenseManager
{
    /// <summary>
    /// LicenseManager.exe, started by the application:
    /// /ApplicationStart [/Mode:trial] /hwnd:&lt;owner window, hex&gt; [/LicensePrefix:&lt;prefix&gt;] [/NoNetworkLicense].
    /// The caller waits for the exit and then checks the licence again; the exit code is 0, or 2
    /// when the program failed.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Mono reports every process as not interactive; errors are shown in this program's windows.
            if (!Environment.UserInteractive && Type.GetType("Mono.Runtime") != null)
                GlobalConfig.UserInteractiveExclusive = true;

            var cmdLine = CommandLineParams.Create();
            IWin32Window owner = GetOwner(cmdLine.GetFlagValue("hwnd", null));

            try
            {
                App.Initialize(cmdLine);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(owner.ToIWindow(), ex, true);
                Environment.ExitCode = 2;
                return;
            }

            try
            {
                App.LoadLicense();
            }
            catch (Exception ex)
            {
                // A stored licence that is not valid is shown as none; the page then offers no
                // licence data.
                TraceHelper.DisplayError(owner.ToIWindow(), ex, Resources.ErrLoadLicense, true);
            }

            using (var wizard = new frmWizard())
            {
                if (owner != null)
                    wizard.ShowDialog(owner);
                else
                    Application.Run(wizard);
            }

            Environment.ExitCode = 0;
        }

        /// <summary>
        /// The caller's window (handle in hex), so the wizard opens in front of it; null when none
        /// or not readable.
        /// </summary>
        static IWin32Window GetOwner(string hwnd)
        {
            long handle;
            if (string.IsNullOrEmpty(hwnd) || !long.TryParse(hwnd, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out handle) || handle == 0)
                return null;

            return new OwnerWindow(new IntPtr(handle));
        }

        sealed class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
