/*
 * Binds MGeoDrawArgs to MGeoDrawAreaStyle; the constructor passes graphics, style, template and
 * visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawAreasArgs : MGeoDrawArgs<MGeoDrawAreaStyle>
    {
        public MGeoDrawAreasArgs(IGraphics Graphics, MGeoDrawAreaStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
