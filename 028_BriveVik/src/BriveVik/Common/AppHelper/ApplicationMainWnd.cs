using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using BriveVik.Common.Logging;

namespace BriveVik.Common.AppHelper
{
    /// <summary>
    /// Hilfsroutinen zum Beschaffen des Hauptfensters der Anwendung
    /// </summary>
    public static class ApplicationMainWnd
    {



        /// <summary>
        /// Liefert eine Instanz basierend auf IWin32Window, die das Hauptfenster der Anwendung repräsentiert.
        /// </summary>
        public static IWin32Window MainWnd
        {
            // Any exception while reading the current desktop window is traced and turned into
            // null, so callers must handle a null main window.
            get
            {
                try
                {

                    return Drawing.Winforms.Desktop.CurrentWindow;
                }
                catch (Exception e)
                {
                    TraceHelper.TraceError(e, true);
                    return null;
                }
            }
        }

        /// <summary>
        /// Versucht das aktuell scheinbar benutzte Form zu bestimmen
        /// </summary>
        /// <returns> FormImpl falls kein geeignetes gefunden wurde, wird null zurückgeliefert </returns>
        public static IWin32Window FindFormForWindow(IWin32Window parent)
        {
            // Without an interactive session there is no window to own a dialog, so null is
            // returned at once.
            if (SystemInformation.UserInteractive == false)
            {
                return null;
            }

            if (parent != null)
            {
                // A plain control is replaced by its containing form; a control outside any form
                // becomes null and falls through to the active form.
                if ((parent is Form) == false && (parent is Control))
                {
                    parent = ((Control)parent).FindForm();
                }
            }

            if (parent == null || (parent is Form) == false)
            {
                parent = Form.ActiveForm;
                var c = parent as Control;
                if (c != null)
                {
                    // The active form belongs to another thread and must not be used here, so it
                    // is dropped without a message.
                    if (c.InvokeRequired)
                    {
                        // geht so nicht, falsches Thread!
                        // keine Meldung ausgeben
                        parent = null;
                    }
                }
            }

            // Last fallback is the main window, which may itself be null.
            if (parent == null || (parent is Form) == false)
            {
                parent = MainWnd;
            }

            Form form = parent as Form;
            if (form != null)
            {
                // A hidden form is never returned as owner; callers then get null.
                if (form.Visible == false)
                {
                    return null;
                }
            }

            return parent;
        }

    }
}
