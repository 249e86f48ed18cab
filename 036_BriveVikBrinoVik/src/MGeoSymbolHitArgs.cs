/*
 * Binds MGeoObjectHitArgs to MGeoDrawSymbolStyle; the constructor forwards the point and
 * wVisibility, as visibility level, to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoSymbolHitArgs : MGeoObjectHitArgs<MGeoDrawSymbolStyle>
    {
        public MGeoSymbolHitArgs(PointF point, IGraphics Graphics, MGeoDrawSymbolStyle ManagedDrawStyle, MGeoTemplate Template, float wVisibility) : base(point, Graphics, ManagedDrawStyle, Template, wVisibility)
        {
        }
    }
}
