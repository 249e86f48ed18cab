/*
 * Rendering variants for text: plain, with a shadow, or with a halo.
 */
using System.Drawing.Drawing2D;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    public enum MelraniaTextStyle
    {
        Solid, Shadowed, Halo
    }

}
