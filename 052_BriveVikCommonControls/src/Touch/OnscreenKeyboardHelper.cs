using System;
using System.Runtime.InteropServices;

namespace BriveVik.Common.Controls.Touch {
    /// <summary>
    /// Lets Windows show its touch keyboard when a text box of the application gets the focus.
    /// Windows 10 and later do this for desktop programs once focus tracking of the input panel
    /// is switched on; on other systems nothing happens.
    /// </summary>
    public static class OnscreenKeyboardHelper {
        private static bool s_Enabled;

        [ComImport]
        [Guid("41C81592-514C-48BD-A22E-E6AF638521A6")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IInputPanelConfiguration {
            [PreserveSig]
            int EnableFocusTracking();
        }

        [ComImport]
        [Guid("2853ADD3-F096-4C63-A78F-7FA3EA837FB7")]
        private class InputPanelConfiguration {
        }

        /// <summary>
        /// Switches focus tracking on once per process; the window handle only has to exist.
        /// </summary>
        public static void EnableOnscreenKeyboardForTextBoxes(IntPtr hwnd) {
            if (s_Enabled || hwnd == IntPtr.Zero)
                return;
            s_Enabled = true;

            if (Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version.Major < 10)
                return;

            try {
                IInputPanelConfiguration config = (IInputPanelConfiguration)new InputPanelConfiguration();
                config.EnableFocusTracking();
                Marshal.ReleaseComObject(config);
            } catch (Exception ex) {
                System.Diagnostics.Trace.TraceWarning("OnscreenKeyboardHelper.EnableOnscreenKeyboardForTextBoxes: {0}", ex.Message);
            }
        }
    }
}
