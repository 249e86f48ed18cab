/*
 * Binds MGeoObjectHitArgs to MGeoDrawFreeobjectStyle; the constructor forwards the point and
 * wVisibility, as visibility level, to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoFreeobjectHitArgs : MGeoObjectHitArgs<MGeoDrawFreeobjectStyle>
    {
        public MGeoFreeobjectHitArgs(PointF point, IGraphics Graphics, MGeoDrawFreeobjectStyle ManagedDrawStyle, MGeoTemplate Template, float wVisibility) : base(point, Graphics, ManagedDrawStyle, Template, wVisibility)
        {
        }
    }
}
