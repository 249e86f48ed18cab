using BriveVik.BrinoVik;
using System;

namespace BriveVik.Maps.Providers.MELRANIA
{
  public static class VisibilityConversion
  {
    [Flags]
    public enum Darstellungstypen
    {
      Text = 1,
      Symbol = 2,
      Grenze = 4
    }

    /// <summary>
    /// "Sicht" des MGeoSymbolwissens in Dezimalmeter bei einem Mass-% von 100 (bei einer 72-dpi-Bildschirmauflösung)
    /// </summary>
    private const double HeuristicFactor = 1.0 / 2300.0;  // zu beziehen von an/aus-Relation

    /// <summary>
    /// Rechnet eine Massstabszahl in eine SymbolSicht in Dezimetern um (resp. mit dem heuristischen Faktor).
    /// </summary>
    /// <returns>Wert im MELRANIA-üblichen Format (als float)</returns>
    public static float MassstabszahlToMelraniaVisibility(double massstabszahl, bool bRound)
    {
      // Both conversions throw when scale-based visibilities are switched off, so callers must
      // check that setting first.
      if (!MelraniaLogicalLayer.UseScaleBasedVisibilities)
        throw new NotImplementedException();

      if (massstabszahl == Double.MaxValue)
        return SpecialVisibilities.Unlimited;

      // A scale denominator of 2300 gives a visibility of 1. A denominator of 46000 gives 20, the
      // point above which rounding starts.
      double sicht = massstabszahl * HeuristicFactor;
      // Rounding up applies only above 20, so smaller visibilities keep their fractional
      // precision.
      if (bRound && sicht > 20)       // über 20, also etwa ab 46 Tsd. ist es ziemlich egal, wann das Zeichnen der StyleDefinition aufhören soll. Wenn wir aber aufrunden, lesen wir, wenn wir die Zahlen wieder zurück-umrechnen, komischerweise mit "ab 200.0004" usw.
        sicht = Math.Ceiling(sicht);  // damit sie im Bezug auf das übliche Ganz-Dezimeter-Format "sicht" auf das nächste Dezimeter aufgerundet wird.

      return (float)sicht;
    }

    /// <summary>
    /// Rechnet eine SymbolSicht in Dezimetern in eine Massstabszahl um (resp. mit dem heuristischen Faktor).
    /// </summary>
    /// <returns>Massstabszahl (Double.MaxValue bei unbegrenzter Sicht)</returns>
    public static double MelraniaVisibilityToMassstabszahl(float melraniaVisibility)
    {
      if (!MelraniaLogicalLayer.UseScaleBasedVisibilities)
        throw new NotImplementedException();

      // Infinity and the unlimited value both read as no limit, returned as Double.MaxValue.
      if (melraniaVisibility == SpecialVisibilities.Unlimited ||
        Single.IsInfinity(melraniaVisibility))
        return Double.MaxValue;

      return melraniaVisibility / HeuristicFactor;
    }
  }
}
