/*
 * Binds MGeoDrawArgs to MGeoDrawSymbolStyle; the constructor passes graphics, style, template and
 * visibility level to the base unchanged.
 */
namespace BriveVik.BrinoVik
{
    using BriveVik.Drawing;
    using BriveVik.BrinoVik.GeoStyles;

    public class MGeoDrawSymbolsArgs : MGeoDrawArgs<MGeoDrawSymbolStyle>
    {
        public MGeoDrawSymbolsArgs(IGraphics Graphics, MGeoDrawSymbolStyle ManagedDrawStyle, MGeoTemplate Template, float visibilityLevel) : base(Graphics, ManagedDrawStyle, Template, visibilityLevel)
        {
        }
    }
}
