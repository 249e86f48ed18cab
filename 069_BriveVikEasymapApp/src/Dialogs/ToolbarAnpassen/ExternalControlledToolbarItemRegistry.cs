using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    /// <summary>
    /// Gibt die Möglichkeit bestimmte Schaltflächen, defaultmäßig unsichtbare Schaltflächen
    /// auf eine externe Steuerung umzustellen. Dies bewirkt, dass der Sichtbarkeitszustand
    /// einer Schaltfläche, einzig von dem Callback "VisibilityExternalControlledRequested" gesteuert wird.
    /// </summary>
    public static class ExternalControlledToolbarItemRegistry
    {
        public static event BriveVik.Easymap.App.Dialogs.ToolbarAnpassen.VisibilityExternalControlledEventHandler VisibilityExternalControlledRequested;

        /// <summary>
        /// Returns false when no handler is attached. With several handlers, the args object is
        /// shared, so each handler sees the values left by the one before it.
        /// </summary>
        public static bool IsVisibilityExternalControlled(object sender,ToolStripItem ti)
        {
            if (VisibilityExternalControlledRequested == null)
                return false;
            var e = new VisibilityExternalControlledEventArgs(ti);
            VisibilityExternalControlledRequested(sender, e);
            return e.ExternalControlledVisibility;
        }

    }
}
