/*
 * Binds MGeoObjectHitArgs to MGeoDrawTextStyle; the constructor forwards the point and
 * wVisibility, as visibility level, to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoTextHitArgs : MGeoObjectHitArgs<MGeoDrawTextStyle>
    {
        public MGeoTextHitArgs(PointF point, IGraphics Graphics, MGeoDrawTextStyle ManagedDrawStyle, MGeoTemplate Template, float wVisibility) : base(point, Graphics, ManagedDrawStyle, Template, wVisibility)
        {
        }
    }
}
