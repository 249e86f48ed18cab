/*
 * Computes one value per building block (Baustein) from the distance between the block and the
 * location of its district, and exposes the values as a table that is built lazily. Setting
 * Struktur, Bausteine, the distance provider or a data input calls OnInputChanged, which drops the
 * cached table and raises PropertyChanged; a change of the aggregates in the structure drops it
 * silently. GetResult then builds the table in a fixed order: CreateResultTable, FillResultTable
 * collects distances per block, then the CalculateValues hook turns them into values. The derived
 * class replaces that hook so it reads a number per block key from a data source and passes it
 * through CalculateDataValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Calculations.Internal;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Calculations
{
  /// <summary>
  /// Berechnung je Baustein über die Lage zum Standort seines Distrikts: Ergebnis ist eine Tabelle
  /// (<see cref="IListSource"/>) mit einer Zeile je Baustein (Spalten siehe <see cref="BausteinAggregat"/>).
  /// Die Grundform liefert die Entfernung des Bausteins zum Distriktstandort in der Einheit der gewählten
  /// Entfernungsberechnung; Ableitungen ändern den Wert in <see cref="CalculateValues"/>.
  /// Die Tabelle wird bei jeder Änderung der Eingaben verworfen und beim nächsten Zugriff neu berechnet.
  /// </summary>
  public class BaseLayerLocationCalculation : LTComponent, IBaseLayerCalculation, IListSource, INotifyPropertyChanged
  {
    /// <summary>
    /// The setter of Struktur keeps the subscription to AfterAggregatesChanged on exactly the
    /// structure stored here; Dispose clears it through that setter.
    /// </summary>
    private AggregationStructure m_struktur;
    private IGeographicStructure m_bausteine;
    /// <summary>
    /// May be set to null; CreateDistanceCalculation then uses the registry default again.
    /// </summary>
    private IDistanceCalculationProvider m_provider = MetricsRegistry.DefaultDistanceCalculationProvider;
    /// <summary>
    /// Cached result; null means the next GetResult computes it again.
    /// </summary>
    private DataSource m_result;

    public event PropertyChangedEventHandler PropertyChanged;

    public AggregationStructure Struktur
    {
      get { return m_struktur; }
      set
      {
        // Assigning the same object again neither invalidates nor subscribes the handler a second
        // time.
        if (ReferenceEquals(m_struktur, value)) return;
        // The handler is removed from the old structure first, so its later changes no longer drop
        // this result.
        if (m_struktur != null) m_struktur.AfterAggregatesChanged -= Struktur_AfterAggregatesChanged;
        m_struktur = value;
        if (m_struktur != null) m_struktur.AfterAggregatesChanged += Struktur_AfterAggregatesChanged;
        OnInputChanged(nameof(Struktur));
      }
    }

    public IGeographicStructure Bausteine
    {
      get { return m_bausteine; }
      set
      {
        if (ReferenceEquals(m_bausteine, value)) return;
        m_bausteine = value;
        OnInputChanged(nameof(Bausteine));
      }
    }

    /// <summary>Entfernungsberechnung; null steht für die Luftlinie.</summary>
    public IDistanceCalculationProvider DistanceCalculationProvider
    {
      get { return m_provider; }
      set
      {
        if (ReferenceEquals(m_provider, value)) return;
        m_provider = value;
        OnInputChanged(nameof(DistanceCalculationProvider));
      }
    }

    /// <summary>Misst die Dauer der Berechnung, wenn gesetzt.</summary>
    [Browsable(false)]
    public PerformanceMonitor PerformanceMonitor { get; set; }

    [Browsable(false)]
    public string PerformanceMonitorMessage { get; set; }

    /// <summary>
    /// Only the cache is dropped; no PropertyChanged is raised, because no property of this object
    /// changed.
    /// </summary>
    private void Struktur_AfterAggregatesChanged(object sender, Physical.AggregationStructureEvents.AggregatesChangedEventArgs e)
    {
      Invalidate();
    }

    /// <summary>Verwirft das Ergebnis und meldet die Änderung der Eigenschaft.</summary>
    protected void OnInputChanged(string propertyName)
    {
      Invalidate();
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Meldet die Änderung einer Eigenschaft, ohne das Ergebnis zu verwerfen.</summary>
    protected void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Verwirft das Ergebnis; es wird beim nächsten Zugriff neu berechnet.</summary>
    public void Invalidate()
    {
      m_result = null;
    }

    #region IListSource
    bool IListSource.ContainsListCollection
    {
      get { return false; }
    }

    IList IListSource.GetList()
    {
      return GetResult();
    }
    #endregion

    /// <summary>Die Ergebnistabelle (berechnet bei Bedarf).</summary>
    public DataSource GetResult()
    {
      if (m_result == null)
      {
        // The table is created before monitoring starts, so only the filling is measured.
        var table = CreateResultTable();
        // The same action name is passed to BeginAction and EndAction; without a message the type
        // name is used.
        string action = PerformanceMonitorMessage ?? GetType().Name;
        if (PerformanceMonitor != null)
          PerformanceMonitor.BeginAction(action);
        try
        {
          FillResultTable(table);
        }
        finally
        {
          // EndAction runs even if filling throws; m_result then stays null and the next access
          // tries again.
          if (PerformanceMonitor != null)
            PerformanceMonitor.EndAction(action);
        }
        m_result = new DataSource(table, true);
      }
      return m_result;
    }

    protected virtual DataTable CreateResultTable()
    {
      var table = new DataTable(GetType().Name);
      // Three columns: block key, district key (object) and the computed value as double, empty
      // where unknown.
      table.Columns.Add(BausteinAggregat.KeyColumnName, typeof(object));
      table.Columns.Add(BausteinAggregat.ClassifiedKeyColumnName, typeof(object));
      table.Columns.Add(BausteinAggregat.ClassifiedValueColumnName, typeof(double));
      return table;
    }

    /// <summary>
    /// Eine Zeile je Baustein mit Schlüssel, Distrikt und Entfernung zum Distriktstandort; Werte der Bausteine ohne
    /// Distrikt oder ohne Standort bleiben leer.
    /// </summary>
    protected virtual void FillResultTable(DataTable table)
    {
      // All rows are collected first, so CalculateValues sees every block before anything is
      // written to the table.
      var rows = new List<BausteinInfo>();
      // Without blocks or structure the list stays empty, but CalculateValues and the table still
      // run, giving an empty table.
      if (m_bausteine != null && m_struktur != null)
      {
        var dc = CreateDistanceCalculation();
        var sr = m_bausteine.ProjectionSettings;
        // Location per district key, including null for a missing or invalid location, so
        // Loc_GetLocation is asked once per district.
        var locations = new Dictionary<object, PointF?>();
        foreach (ILayerElement el in m_bausteine.Elements)
        {
          var info = new BausteinInfo { Key = el.Key };
          // A block with several aggregation keys uses only the first one that is neither null nor
          // DBNull.
          info.District = AggregationStructure.GetAggregationKeys(m_struktur, el.Key, m_bausteine)
                                              .FirstOrDefault(k => k != null && !(k is DBNull));
          // If creating the distance calculation failed, dc is null and every Distance stays
          // empty.
          if (info.District != null && dc != null)
          {
            PointF? loc;
            if (!locations.TryGetValue(info.District, out loc))
            {
              var gc = m_struktur.Loc_GetLocation(info.District);
              loc = gc == null || !gc.IsValid() ? (PointF?)null : gc.ToPoint(sr);
              locations[info.District] = loc;
            }
            if (loc.HasValue)
              info.Distance = dc.GetRealDistance(el.RepresentativePoint, loc.Value);
          }
          rows.Add(info);
        }
      }

      CalculateValues(rows);

      foreach (var info in rows)
      {
        // Null district or value is written as DBNull so the column stays empty instead of holding
        // null.
        table.Rows.Add(info.Key, info.District ?? (object)DBNull.Value, info.Value.HasValue ? (object)info.Value.Value : DBNull.Value);
      }
    }

    /// <summary>
    /// Setzt <see cref="BausteinInfo.Value"/>; die Grundform übernimmt die Entfernung.
    /// </summary>
    protected virtual void CalculateValues(IList<BausteinInfo> rows)
    {
      foreach (var info in rows)
        info.Value = info.Distance;
    }

    private IDistanceCalculation CreateDistanceCalculation()
    {
      var provider = m_provider ?? MetricsRegistry.DefaultDistanceCalculationProvider;
      try
      {
        return provider.CreateDistanceCalculation(new DefaultDistanceCalculationContext(m_bausteine));
      }
      catch (Exception e)
      {
        // The error is reported and null returned, so a failing provider gives empty distances
        // instead of an exception from GetResult.
        TraceHelper.TraceAndReportError(e, false, true, true);
        return null;
      }
    }

    /// <summary>Zwischenstand je Baustein.</summary>
    protected class BausteinInfo
    {
      /// <summary>
      /// Key and District come from FillResultTable, Data from the derived class, Value is what
      /// lands in the table.
      /// </summary>
      public object Key;
      public object District;
      public double? Distance;
      public double? Data;
      public double? Value;
    }

    public override void Dispose()
    {
      // Going through the property removes the event handler from the structure.
      Struktur = null;
      m_result = null;
      base.Dispose();
    }
  }

  /// <summary>
  /// Wie <see cref="BaseLayerLocationCalculation"/>, zusätzlich mit einem Datenwert je Baustein aus einer Datenquelle
  /// (<see cref="IDataBoundsBaseLayerCalculation"/>).
  /// </summary>
  public class BaseLayerLocationCalculationWithData : BaseLayerLocationCalculation, IDataBoundsBaseLayerCalculation
  {
    private object m_dataSource;
    private string m_keyColumnName;
    private string m_dataColumnName;

    public object DataSource
    {
      get { return m_dataSource; }
      set
      {
        if (ReferenceEquals(m_dataSource, value)) return;
        m_dataSource = value;
        OnInputChanged(nameof(DataSource));
      }
    }

    public string KeyColumnName
    {
      get { return m_keyColumnName; }
      set
      {
        if (m_keyColumnName == value) return;
        m_keyColumnName = value;
        OnInputChanged(nameof(KeyColumnName));
      }
    }

    public string DataColumnName
    {
      get { return m_dataColumnName; }
      set
      {
        if (m_dataColumnName == value) return;
        m_dataColumnName = value;
        OnInputChanged(nameof(DataColumnName));
      }
    }

    /// <summary>
    /// Nullable types are unwrapped first; int? or double pass, decimal passes through the second
    /// term, bool, char and string fail.
    /// </summary>
    public virtual bool CanUseAsDataColumn(Type tTypeOfColumn)
    {
      if (tTypeOfColumn == null) return false;
      var t = Nullable.GetUnderlyingType(tTypeOfColumn) ?? tTypeOfColumn;
      return t.IsPrimitive && t != typeof(bool) && t != typeof(char) || t == typeof(decimal);
    }

    /// <summary>
    /// Datenwert je Bausteinschlüssel (Summe, wenn ein Schlüssel mehrfach vorkommt); leer ohne Datenquelle.
    /// </summary>
    public Dictionary<object, double> GetDataValues()
    {
      var result = new Dictionary<object, double>();
      // After conversion a missing source or an empty column name gives an empty dictionary, so
      // every Data stays null.
      var ds = m_dataSource.ToDataSource();
      if (ds == null || string.IsNullOrEmpty(m_keyColumnName) || string.IsNullOrEmpty(m_dataColumnName))
        return result;
      var keyCol = ds.Columns[m_keyColumnName];
      var valCol = ds.Columns[m_dataColumnName];
      if (keyCol == null || valCol == null)
        return result;
      var keyPd = keyCol.PropertyDescriptor;
      var valPd = valCol.PropertyDescriptor;
      // Rows whose key or value is null or DBNull, or whose value cannot be converted, are
      // skipped.
      foreach (object row in (IEnumerable)ds)
      {
        object key = keyPd.GetValue(row);
        object val = valPd.GetValue(row);
        if (key == null || key is DBNull || val == null || val is DBNull)
          continue;
        double d;
        try
        {
          // The invariant culture makes a text value such as "1.5" read the same on every locale.
          d = Convert.ToDouble(val, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
          continue;
        }
        double old;
        // On a miss old stays 0, so repeated keys add up: rows A=2 and A=3 give A=5.
        result.TryGetValue(key, out old);
        result[key] = old + d;
      }
      return result;
    }

    protected override void CalculateValues(IList<BausteinInfo> rows)
    {
      var data = GetDataValues();
      foreach (var info in rows)
      {
        double d;
        // The block key is looked up as is and then as text, so a block key 42 also matches data
        // keyed "42".
        if (info.Key != null && data.TryGetValue(info.Key, out d))
          info.Data = d;
        else if (info.Key != null && data.TryGetValue(Convert.ToString(info.Key), out d))
          info.Data = d;
      }
      // The distances are not used here; this form writes the data value, and a subclass can
      // combine Data and Distance in CalculateDataValues.
      CalculateDataValues(rows);
    }

    /// <summary>Die Grundform übernimmt den Datenwert.</summary>
    protected virtual void CalculateDataValues(IList<BausteinInfo> rows)
    {
      // Blocks without a matching data row keep an empty Value.
      foreach (var info in rows)
        info.Value = info.Data;
    }
  }
}
