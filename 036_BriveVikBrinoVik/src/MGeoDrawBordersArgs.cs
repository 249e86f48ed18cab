/*
 * Binds MGeoDrawArgs to MGeoDrawBorderStyle; the constructor passes graphics, style, template and
 * visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawBordersArgs : MGeoDrawArgs<MGeoDrawBorderStyle>
    {
        public MGeoDrawBordersArgs(IGraphics Graphics, MGeoDrawBorderStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
