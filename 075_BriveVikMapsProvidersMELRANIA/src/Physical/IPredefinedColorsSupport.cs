using Te = BriveVik.Maps.Providers.MELRANIA;
using BriveVik.BrinoVik;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.MELRANIA;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    /// <summary>
    /// Werden aus selbst verwalteten Fenstern selbst verwaltete Ebenen mit BrowseResults mit holPredefinedColor erzeugt, kann diese Klasse 
    /// durch implementierung von IPredefinedColorsSupport die default funktion für holPredefinedColor ersetzen. 
    /// (erhält Ebene und Key)
    /// </summary>
    public interface IPredefinedColorsSupport
    {
        /// <summary>
        /// Returns null when no predefined color applies for this layer and key, so the default
        /// handling can be used.
        /// </summary>
        Brush? GetPredefinedColor(ushort ebene, MAreaID key);
    }
}
