/*
 * Forwards each InstalledFontsChanged system event to the callback passed in. Dispose has to be
 * called to unsubscribe, because the static event otherwise keeps this listener and its callback
 * reachable.
 */
using System;
using Microsoft.Win32;

namespace BriveVik.Drawing.Winforms
{
    internal class InstalledFontsListener : IDisposable
    {
        private readonly Action _fontsChanged;

        public InstalledFontsListener(Action fontsChanged)
        {
            _fontsChanged = fontsChanged;
            SystemEvents.InstalledFontsChanged += SystemEvents_InstalledFontsChanged;
        }

        private void SystemEvents_InstalledFontsChanged(object? sender, EventArgs e)
        {
            _fontsChanged();
        }

        public void Dispose()
        {
            SystemEvents.InstalledFontsChanged -= SystemEvents_InstalledFontsChanged;
        }
    }
}
