using Microsoft.Win32;
using System;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// A Windows listener for the <see cref="SystemEvents"/> class.
    /// </summary>
    public class WindowsListener
    {
        /// <summary>
        /// Constructs a windows listener and registers it with the <see cref="SystemEvents"/> class.
        /// </summary>
        public WindowsListener()
        {
            SystemEvents.InstalledFontsChanged += SystemEvents_InstalledFontsChanged;
        }

        ~WindowsListener()
        {
            SystemEvents.InstalledFontsChanged -= SystemEvents_InstalledFontsChanged;
        }

        /// <summary>
        /// The handler is static, so the static event keeps no reference to this instance and the
        /// finalizer can still run.
        /// </summary>
        private static void SystemEvents_InstalledFontsChanged(object sender, EventArgs e)
        {
            // Clearing the cache lets the font list be rebuilt with the current fonts.
            WFGraphics.installedFonts = null;
        }
    }
}
