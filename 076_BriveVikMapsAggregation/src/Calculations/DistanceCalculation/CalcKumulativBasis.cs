using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Aggregation.Calculations.DistanceCalculation
{
  /// <summary>
  /// Kumulierte Datenwerte nach Entfernung (Einzugsbereiche): die Bausteine eines Distrikts werden nach ihrer
  /// Entfernung zum Distriktstandort geordnet; der Wert eines Bausteins ist die Summe der Datenwerte aller Bausteine
  /// des Distrikts, die höchstens so weit entfernt liegen. Bei <see cref="ResultValueTypes.DistrictRelative"/> in
  /// Prozent der Distriktsumme.
  /// </summary>
  public class CalcKumulativBasis : BaseLayerLocationCalculationWithData
  {
    public enum ResultValueTypes
    {
      Absolute,
      DistrictRelative,
    }

    private ResultValueTypes m_resultValueType = ResultValueTypes.Absolute;

    public ResultValueTypes ResultValueType
    {
      get { return m_resultValueType; }
      set
      {
        if (m_resultValueType == value) return;
        m_resultValueType = value;
        OnInputChanged(nameof(ResultValueType));
      }
    }

    protected override void CalculateDataValues(IList<BausteinInfo> rows)
    {
      foreach (var group in rows.Where(r => r.District != null).GroupBy(r => r.District))
      {
        double total = group.Sum(r => r.Data ?? 0.0);
        double kumul = 0.0;
        // Gleich weit entfernte Bausteine bekommen denselben Wert.
        foreach (var sameDistance in group.Where(r => r.Distance.HasValue)
                                          .GroupBy(r => r.Distance.Value)
                                          .OrderBy(g => g.Key))
        {
          kumul += sameDistance.Sum(r => r.Data ?? 0.0);
          double value = kumul;
          if (m_resultValueType == ResultValueTypes.DistrictRelative)
            value = total == 0.0 ? 0.0 : kumul * 100.0 / total;
          foreach (var r in sameDistance)
            r.Value = value;
        }
      }
    }
  }
}
