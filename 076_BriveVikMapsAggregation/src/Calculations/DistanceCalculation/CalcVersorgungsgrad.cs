using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Aggregation.Calculations.DistanceCalculation
{
  /// <summary>
  /// Versorgungsgrad: jeder Standort hat die Kapazität <see cref="Kapazitaet"/>; der Bedarf eines Distrikts ist die
  /// Summe der Datenwerte seiner Bausteine. Wert eines Bausteins ist der Versorgungsgrad seines Distrikts in Prozent
  /// (Kapazität / Bedarf * 100). Mit <see cref="AutoUpdateKapazitaet"/> ist die Kapazität der mittlere Bedarf je
  /// Distrikt, so dass ein durchschnittlicher Distrikt zu 100 % versorgt ist.
  /// </summary>
  public class CalcVersorgungsgrad : BaseLayerLocationCalculationWithData
  {
    private double m_kapazitaet;
    private bool m_autoUpdateKapazitaet = true;

    public double Kapazitaet
    {
      get { return m_kapazitaet; }
      set
      {
        if (m_kapazitaet == value) return;
        m_kapazitaet = value;
        OnInputChanged(nameof(Kapazitaet));
      }
    }

    public bool AutoUpdateKapazitaet
    {
      get { return m_autoUpdateKapazitaet; }
      set
      {
        if (m_autoUpdateKapazitaet == value) return;
        m_autoUpdateKapazitaet = value;
        OnInputChanged(nameof(AutoUpdateKapazitaet));
      }
    }

    protected override void CalculateDataValues(IList<BausteinInfo> rows)
    {
      var bedarf = rows.Where(r => r.District != null)
                       .GroupBy(r => r.District)
                       .ToDictionary(g => g.Key, g => g.Sum(r => r.Data ?? 0.0));

      if (m_autoUpdateKapazitaet && bedarf.Count > 0)
      {
        double auto = bedarf.Values.Sum() / bedarf.Count;
        if (auto != m_kapazitaet)
        {
          // Direkt setzen: die Tabelle wird gerade berechnet und darf nicht verworfen werden.
          m_kapazitaet = auto;
          NotifyPropertyChanged(nameof(Kapazitaet));
        }
      }

      foreach (var r in rows)
      {
        double b;
        if (r.District == null || !bedarf.TryGetValue(r.District, out b) || b <= 0.0)
          r.Value = null;
        else
          r.Value = m_kapazitaet * 100.0 / b;
      }
    }
  }
}
