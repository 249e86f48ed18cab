/*
 * Binds MGeoDrawArgs to MGeoDrawGrenztextStyle; the constructor passes graphics, style, template
 * and visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawBorderTextsArgs : MGeoDrawArgs<MGeoDrawGrenztextStyle>
    {
        public MGeoDrawBorderTextsArgs(IGraphics Graphics, MGeoDrawGrenztextStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
