/*
 * Binds MGeoDrawArgs to MGeoDrawTextStyle; the constructor passes graphics, style, template and
 * visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawTextsArgs : MGeoDrawArgs<MGeoDrawTextStyle>
    {
        public MGeoDrawTextsArgs(IGraphics Graphics, MGeoDrawTextStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
