using BriveVik.Data.Common.Specialized;

namespace BriveVik.Maps.Aggregation.Calculations.Internal
{
  /// <summary>
  /// Spalten der Ergebnistabelle einer Bausteinberechnung (<see cref="BaseLayerLocationCalculation"/>): je Baustein
  /// eine Zeile mit Bausteinschlüssel, Distriktschlüssel (nach ihm wird gruppiert) und berechnetem Wert.
  /// </summary>
  public static class BausteinAggregat
  {
    /// <summary>Schlüssel des Bausteins.</summary>
    public const string KeyColumnName = "KEY";

    /// <summary>Schlüssel des Distrikts, dem der Baustein zugeordnet ist.</summary>
    public const string ClassifiedKeyColumnName = "AGG";

    /// <summary>Berechneter Wert des Bausteins.</summary>
    public const string ClassifiedValueColumnName = "VAL";

    /// <summary>Die Distriktspalte ist die Gruppierungsspalte der aggregierten Tabelle.</summary>
    public const GroupByMode ClassifiedKeyColumnIndex = GroupByMode.Group;
  }
}
