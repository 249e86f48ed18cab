/*
 * Binds MGeoDrawArgs to MGeoDrawFreeobjectStyle; the constructor passes graphics, style, template
 * and visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawFreeobjectsArgs : MGeoDrawArgs<MGeoDrawFreeobjectStyle>
    {
        public MGeoDrawFreeobjectsArgs(IGraphics Graphics, MGeoDrawFreeobjectStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
