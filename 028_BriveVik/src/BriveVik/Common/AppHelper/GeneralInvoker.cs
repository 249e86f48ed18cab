/*
 * Queues a delegate to run asynchronously on the UI thread of the application's main window, taken
 * from ApplicationMainWnd.MainWnd, and throws when that window is missing, has no handle or is not
 * a Form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BriveVik.Common.AppHelper
{
    /// <summary>
    /// Hilfsroutinen zum asynchronen Ausführen von Methoden im Thread des Hauptfensters der Anwendung
    /// </summary>
    public static class GeneralInvoker
    {

        public static void InvokeAsync(Delegate method, params object[] parameters)
        {
            var wnd = ApplicationMainWnd.MainWnd;
            if (wnd == null || wnd.Handle == IntPtr.Zero)
            {
                Debug.Assert(false);
                throw new Exception("Kein Fenster gefunden");
            }

            // Control.FromHandle yields null for a handle that belongs to no WinForms control, so
            // such windows fail here.
            var form = Control.FromHandle(wnd.Handle) as Form;
            if (form == null)
            {
                Debug.Assert(false);
                throw new Exception("Kein Fenster gefunden");
            }

            var asyncResult = form.BeginInvoke(method, parameters);
        }


    }
}
