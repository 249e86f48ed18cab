/*
 * Binds MGeoDrawArgs to MGeoDrawBorderStyle, the same style type as MGeoDrawBordersArgs, passing
 * every constructor argument to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawShadowArgs : MGeoDrawArgs<MGeoDrawBorderStyle>
    {
        public MGeoDrawShadowArgs(IGraphics Graphics, MGeoDrawBorderStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
