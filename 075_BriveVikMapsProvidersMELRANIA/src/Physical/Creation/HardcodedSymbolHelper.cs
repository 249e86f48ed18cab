using BriveVik.BrinoVik;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    /// <summary>
    /// Uebertraegt die fest eingebaute Symbolform eines Punktstils (Kreis, Quadrat, Dreieck, Stern) auf
    /// die Symbolnummer einer MELRANIA-Symboldarstellung.
    /// </summary>
    internal static class HardcodedSymbolHelper
    {
        /// <summary>
        /// Setzt die Symbolnummer nach der Form des Stils: 1 Kreis, 2 Quadrat, 3 Dreieck, 7 Stern. Ein Stil
        /// ohne erkennbare eingebaute Form laesst die Symboldarstellung unveraendert.
        /// </summary>
        public static void Apply(MSymboldarstellung sd, IPunctiformStyle style)
        {
            var bps = style as BasicPunctiformStyle;
            var image = bps?.TransparentImage?.GetImage;
            var hgo = image == null ? null : HardcodedGraphicsOutputFactory.GetHardcodedGraphicsOutput(image);
            switch (hgo.ToWellKnownSymbol())
            {
                case WellKnownSymbols.Circle:
                    sd.SymbolNumber = 1;
                    break;
                case WellKnownSymbols.Square:
                    sd.SymbolNumber = 2;
                    break;
                case WellKnownSymbols.Triangle:
                    sd.SymbolNumber = 3;
                    break;
                case WellKnownSymbols.Star:
                    sd.SymbolNumber = 7;
                    break;
            }
        }
    }
}
