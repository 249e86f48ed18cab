using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Easymap.App
{
    /// <summary>
    /// Follows changes of the system settings that the main window is told about.
    /// </summary>
    internal static class SystemState
    {
        /// <summary>
        /// WM_SETTINGCHANGE names the changed area in lParam; after a change of the regional
        /// settings ("intl") the cached culture data is read again, so numbers and dates follow
        /// the new format.
        /// </summary>
        public static void Handle_WM_SETTINGCHANGE(ref Message m)
        {
            string area = m.LParam != IntPtr.Zero ? Marshal.PtrToStringAuto(m.LParam) : null;

            if (string.Equals(area, "intl", StringComparison.OrdinalIgnoreCase))
            {
                CultureInfo.CurrentCulture.ClearCachedData();
                CultureInfo.CurrentUICulture.ClearCachedData();
            }
        }
    }
}
