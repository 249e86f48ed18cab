/*
 * Applies dark window chrome to a form. After null checks, the DWM immersive dark mode attribute
 * is set only when the scheme is dark, Windows reports build 22000 or later, and the form's handle
 * already exists; a call before the handle is created does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.WinApi;

namespace BriveVik.Theming.Winforms
{
    public static class ThemingExtensions
    {
        public static void ApplyDialogTheme(this IUIColorScheme scheme, Form form)
        {
            if (form == null)
            {
                throw new ArgumentNullException(nameof(form));
            }
            if (scheme == null)
            {
                throw new ArgumentNullException(nameof(scheme));
            }

            if(scheme.Kind == ColorSchemeKind.Dark
                && Environment.OSVersion.Version >= new Version(10, 0, 22000, 0)
                && form.IsHandleCreated)
            {
                var value = 1;
                // Pins the int so its address stays fixed while the native call reads it; the
                // handle is freed right after.
                var value_ptr = GCHandle.Alloc(value, GCHandleType.Pinned);
                var ptr_value = value_ptr.AddrOfPinnedObject();
                Win32.DwmSetWindowAttribute(form.Handle, Win32.DWMWINDOWATTRIBUTE.DWMWA_USE_IMMERSIVE_DARK_MODE, ptr_value, Marshal.SizeOf(value));
                value_ptr.Free();
            }
        }
    }
}
