/*
 * Rendering variants for symbols: drawn plain (Solid) or with a shadow.
 */
using System.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    public enum MelraniaSymbolStyle
    {
        Solid, Shadowed
    }

}
