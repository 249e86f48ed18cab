/*
 * Lets a style carry an optional PartialPaintSupport; null means none is attached.
 */
using BriveVik.BrinoVik;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.PartialPaint
{

    internal interface IStyleSupportPartialPaint
    {
        PartialPaintSupport? PartialPaintSupport { get; set; }
    }
}
