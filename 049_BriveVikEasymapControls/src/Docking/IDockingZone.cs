using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Docking
{
    /// <summary>
    /// Zone, in der sich Fenster befinden.
    /// </summary>
    public interface IDockingZone
    {

        /// <summary>
        /// Der für den Zugriff relevanten Steuerungsbereich 
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Erlaubt das Ermitteln/Herstellen eines State.
        /// </summary>
        Crownwood.DotNetMagic.Docking.State State { get; set; }

        /// <summary>
        /// Ermöglicht Zugriff auf alle Fenster innerhalb der Zone.
        /// </summary>
        IEnumerable<IDockingContentWindow> Windows { get; }

        /// <summary>
        /// Fügt das Window zur Zone hinzu.
        /// </summary>
        void AddWindow(IDockingContentWindow w);
    }
}
