using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Usage: bool b = Extras.Show; me.Visble = b;
    /// </summary>
    public static class Extras
    {
        /// <summary>
        /// The shift state is first read when the class is first touched, which is usually while a
        /// page is being opened.
        /// </summary>
        static Extras()
        {
            Check();
        }
        /// <summary>
        /// Prüft ob der Anwender die Shift-Taste gedrückt hat und aktiviert in diesem Fall die Extrafunktionen
        /// dahinter verbirgt sich ein bißchen Code, den man auf User-Anfragen hin aktivieren kann.....
        /// </summary>
        public static void Check()
        {
            // Once turned on, the extras stay on for the rest of the process; nothing here ever
            // sets the flag back to false.
            if(!_ShowExtras)
            {
                // The test is an exact match, so Shift held together with Ctrl or Alt does not
                // turn the extras on.
                if(Control.ModifierKeys == Keys.Shift)
                {
                    _ShowExtras = true;
                }
            }
        }
        private static bool _ShowExtras;
        /// <summary>
        /// true wenn die Extrafunktionen aktiviert wurden, ansonsten false
        /// </summary>
        public static bool Show
        {
            get { return _ShowExtras; }
        }
    }
}
