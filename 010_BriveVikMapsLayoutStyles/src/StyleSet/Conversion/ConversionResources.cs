/*
 * Supplies the German warning texts that style conversion reports. Each property is
 * expression-bodied and returns the same string literal on every read, so there is no state to
 * initialise.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.Conversion
{
    /// <summary>
    /// Warning texts of the style conversion (Reconverter).
    /// </summary>
    internal static class ConversionResources
    {
        internal static string ObsoleteSetting => "Veraltete Einstellung";
        internal static string CannotMaintainMelraniaCompatibleScaling => "Die MELRANIA-kompatible Skalierung kann für diesen Stil nicht beibehalten werden.";
        internal static string ErrShadowMissing => "Der Randeffekt des Textes kann nicht übernommen werden.";
    }
}
