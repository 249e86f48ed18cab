using System;

namespace BriveVik.Maps.Aggregation.Calculations
{
  /// <summary>
  /// Spaltenname, den eine Berechnung selbst liefert (<see cref="IAcceptsPseudoDataColumnNames"/>) und der in der
  /// Datenquelle nicht vorkommen muss.
  /// </summary>
  public class PseudoDataColumn
  {
    public PseudoDataColumn(string columnName, string caption, Type dataType)
    {
      ColumnName = columnName;
      Caption = caption;
      ColumnType = dataType;
    }

    public string ColumnName { get; private set; }
    public string Caption { get; private set; }
    public Type ColumnType { get; private set; }

    /// <summary>Neue Spalte mit Name, Beschriftung und Typ dieser Pseudospalte.</summary>
    public BriveVik.Data.Common.Column ToColumn()
    {
      return new BriveVik.Data.Common.Column(ColumnName, Caption ?? ColumnName, ColumnType ?? typeof(double));
    }

    public override string ToString()
    {
      return string.IsNullOrEmpty(Caption) ? ColumnName : Caption;
    }
  }
}
