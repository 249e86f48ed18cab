/*
 * Binds MGeoObjectHitArgs to MGeoDrawGrenztextStyle; the constructor forwards the point and
 * wVisibility, as visibility level, to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoGrenztextHitArgs : MGeoObjectHitArgs<MGeoDrawGrenztextStyle>
    {
        public MGeoGrenztextHitArgs(PointF point, IGraphics Graphics, MGeoDrawGrenztextStyle ManagedDrawStyle, MGeoTemplate Template, float wVisibility) : base(point, Graphics, ManagedDrawStyle, Template, wVisibility)
        {
        }
    }
}
