/*
 * Provides computed, read-only result-table columns whose value in each row is looked up from that
 * row's Baustein key. The abstract base supplies a property descriptor that reads the key through
 * the descriptor of the column at BausteinKeyColumnIndex. It returns DBNull when there is no data
 * source, the index is out of range, or the key is null or DBNull, and otherwise asks the
 * subclass's GetValueForKey. Assigning Berechnung resets that descriptor so it looks up the key
 * column again. BausteinOriginalValueColumn caches the calculation's data values per result
 * object, and AggregatColumn joins the formatted district keys of the Baustein.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.UI.TypeConverters;

namespace BriveVik.Maps.Aggregation.Calculations
{
  /// <summary>
  /// Berechnete Spalte einer Ergebnistabelle, deren Wert vom Bausteinschlüssel der Zeile abhängt (Spalte an Index
  /// <see cref="BausteinKeyColumnIndex"/>) und aus der Berechnung <see cref="Berechnung"/> kommt.
  /// </summary>
  public abstract class BausteinCalculationColumn : CalculatedColumn
  {
    private IBaseLayerCalculation m_berechnung;

    protected BausteinCalculationColumn(Type dataType)
      : base(null, null, dataType)
    {
      // Values cannot be written back, so the column is read-only and SetCalculatedValue throws.
      HasSettings = true;
      HasIdentity = true;
      ReadOnly = true;
    }

    public IBaseLayerCalculation Berechnung
    {
      get { return m_berechnung; }
      set
      {
        m_berechnung = value;
        // Clears the cached key-column descriptor so the next read fetches it from the table
        // again.
        ResetPropertyDescriptor();
      }
    }

    /// <summary>Index der Spalte mit dem Bausteinschlüssel in der Tabelle dieser Spalte.</summary>
    public int BausteinKeyColumnIndex { get; set; }

    /// <summary>Übernimmt die Anzeigeformatierung passend zur Berechnung.</summary>
    public abstract void ApplyConverter();

    /// <summary>Wert zum Bausteinschlüssel <paramref name="key"/>.</summary>
    protected internal abstract object GetValueForKey(object key);

    private void ResetPropertyDescriptor()
    {
      // The cast with as makes a missing descriptor, or one of another type, a no-op.
      var pd = PropertyDescriptor as CalculatedColumnPropertyDescriptor;
      if (pd != null)
        pd.Reset();
    }

    protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
    {
      return new BausteinCalculationColumnPropertyDescriptor(this, DataType);
    }

    private class BausteinCalculationColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
    {
      /// <summary>
      /// Filled on the first value read and reused for every row after that, until Reset clears it.
      /// </summary>
      private PropertyDescriptor m_keyColumn;

      public BausteinCalculationColumnPropertyDescriptor(BausteinCalculationColumn c, Type type)
        : base(c, type)
      {
      }

      public override void Reset()
      {
        base.Reset();
        m_keyColumn = null;
      }

      protected override object GetCalculatedValue(object row)
      {
        var col = (BausteinCalculationColumn)Column;
        var ds = col.DataSource;
        // For a table with 3 columns, an index of 3 or -1 yields DBNull for every row.
        if (ds == null || col.BausteinKeyColumnIndex < 0 || col.BausteinKeyColumnIndex >= ds.Columns.Count)
          return DBNull.Value;
        if (m_keyColumn == null)
          m_keyColumn = ds.Columns[col.BausteinKeyColumnIndex].PropertyDescriptor;
        object key = m_keyColumn.GetValue(row);
        if (key == null || key is DBNull)
          return DBNull.Value;
        // A null result from GetValueForKey becomes DBNull so the table sees a database-style
        // empty value.
        return col.GetValueForKey(key) ?? DBNull.Value;
      }

      protected override void SetCalculatedValue(object row, object value)
      {
        throw new NotSupportedException();
      }
    }
  }

  /// <summary>
  /// Der ursprüngliche Datenwert des Bausteins aus der Datenquelle der Berechnung.
  /// </summary>
  public class BausteinOriginalValueColumn : BausteinCalculationColumn
  {
    /// <summary>
    /// Cached key-to-value map, and the result object it was built from.
    /// </summary>
    private Dictionary<object, double> m_values;
    private object m_valuesFor;

    public BausteinOriginalValueColumn()
      : base(typeof(double))
    {
    }

    public override void ApplyConverter()
    {
      var calc = Berechnung as IDataBoundsBaseLayerCalculation;
      var ds = calc == null ? null : calc.DataSource.ToDataSource();
      var src = ds == null || string.IsNullOrEmpty(calc.DataColumnName) ? null : ds.Columns[calc.DataColumnName];
      if (src != null && src.TypeConverter != null)
        TypeConverter = src.TypeConverter;
      // Dropping the cache forces GetValueForKey to rebuild it on the next read.
      m_values = null;
    }

    protected internal override object GetValueForKey(object key)
    {
      var calc = Berechnung as BaseLayerLocationCalculationWithData;
      if (calc == null)
        return null;
      // Rebuilds when there is no cache or when GetResult returns a different object (compared by
      // reference, not by content).
      if (m_values == null || !ReferenceEquals(m_valuesFor, calc.GetResult()))
      {
        m_values = calc.GetDataValues();
        m_valuesFor = calc.GetResult();
      }
      double d;
      // Tries the key as it is, then its string form: an int key 42 that is missing as a number is
      // looked up again as "42".
      if (m_values.TryGetValue(key, out d) || m_values.TryGetValue(Convert.ToString(key), out d))
        return d;
      return null;
    }
  }

  /// <summary>
  /// Der Distrikt, dem der Baustein in der Struktur der Berechnung zugeordnet ist (mehrere durch Komma getrennt).
  /// </summary>
  public class AggregatColumn : BausteinCalculationColumn
  {
    public AggregatColumn()
      : base(typeof(string))
    {
    }

    public override void ApplyConverter()
    {
      var ast = Berechnung == null ? null : Berechnung.Struktur;
      TypeConverter = ast == null ? null : new AggregateKeyTypeConverter(ast);
    }

    protected internal override object GetValueForKey(object key)
    {
      var calc = Berechnung;
      if (calc == null || calc.Struktur == null)
        return null;
      var keys = new List<string>();
      // When the calculation has no Bausteine, the structure's RootLayer is used instead.
      foreach (object k in AggregationStructure.GetAggregationKeys(calc.Struktur, key, calc.Bausteine ?? calc.Struktur.RootLayer))
      {
        if (k == null || k is DBNull)
          continue;
        keys.Add(AggregateKeyTypeConverter.FormatKey(calc.Struktur, k));
      }
      // Keys "A" and "B" give "A, B"; with no keys the result is null, which the descriptor turns
      // into DBNull.
      return keys.Count == 0 ? null : string.Join(", ", keys);
    }
  }
}
