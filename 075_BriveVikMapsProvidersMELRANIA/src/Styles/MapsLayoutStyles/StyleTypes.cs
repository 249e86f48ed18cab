/*
 * Combinable flags for style kinds; MaskAll sets the low 28 bits, so it includes each defined
 * flag.
 */
using System;
using System.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    [Flags]
    public enum StyleTypes
    {
        Textdarstellungen = 0x00000001,
        Symboldarstellungen = 0x00000002,
        Grenzdarstellungen = 0x00000004,
        AreaFillPseudoDarstellungen = 0x00000008,

        MaskAll = 0x0FFFFFFF
    }


}
