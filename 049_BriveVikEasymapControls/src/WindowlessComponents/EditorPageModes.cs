using System;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Anzeigeformate überschriebener Methoden bei der Arbeit mit WindowlessComponents.
    /// </summary>
    [Flags]
    public enum EditorPageModes : int
    {
        /// <summary>
        /// Alles
        /// </summary>
        Alle = Allgemein | Spezifisch,

        /// <summary>
        /// Die allgemeinen Einstellungen, die von allen WindowlessComponents bereitgestellt werden müssen.
        /// </summary>
        Allgemein = 1,

        /// <summary>
        /// Die spezifischen Eigenschaften.
        /// </summary>
        Spezifisch,
    }
}
