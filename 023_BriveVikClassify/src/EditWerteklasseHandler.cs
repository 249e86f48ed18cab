/*
 * Delegate signature for editing a Werteklasse, returning a bool and handing back a display image
 * through an out parameter.
 */
using System.Drawing;

namespace BriveVik.Classify {
    public delegate bool EditWerteklasseHandler(Werteklasse wk, out Image displayIcon);
}
