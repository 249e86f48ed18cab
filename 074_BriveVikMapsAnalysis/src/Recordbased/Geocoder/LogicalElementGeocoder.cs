using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Data.Common;
using System.Data;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
  /// <summary>
  /// Stellt Koordinaten für logische Elemente anhand eines Schlüssels
  /// in einer Datentabelle bereit.
  /// </summary>
  [HideNodeAndChildNodes]
  public class LogicalElementGeocoder : BaseGeocoder, IGeocoderSourceInfos
  {
    #region ctors

    /// <summary>
    /// .ctor
    /// </summary>
    public LogicalElementGeocoder()
    {
      Caption = nameof(LogicalElementGeocoder);
    }
    #endregion

    /// <summary>
    /// Spezieller Wert für ShiftDistance: die Verschiebung wird aus der Größe des gefundenen Objektes berechnet.
    /// </summary>
    public const float ShiftDistanceAuto = -1f;

    private string m_intlFieldKey;
    /// <summary>
    /// Name der Eigenschaft der Datenquelle, die den Bezug zum logischen Element enthält
    /// </summary>
    public string m_FieldKey
    {
      get { return m_intlFieldKey; }
      set
      {
        string sOld = m_FieldKey;
        m_intlFieldKey = value;
        if (sOld != m_FieldKey)
        {
          RaisePropertyChanged(nameof(m_FieldKey), sOld, m_FieldKey);
        }
      }
    }

    /// <summary>
    /// Struktur, die die logischen Element bereitstellt
    /// </summary>
    protected IGeographicStructure m_structure;
    /// <summary>
    /// Struktur, die die logischen Element bereitstellt
    /// </summary>
    public IGeographicStructure Struktur
    {
      get { return m_structure; }
      set
      {
        bool oldReady = Ready;
        IGeographicStructure oldValue = m_structure;
        m_structure = value;
        RaisePropertyChanged("Struktur", oldValue, m_structure);
        // Ready depends on the structure, so listeners get a ready-state change compared against
        // the value from before the assignment.
        RaiseReadyStateChanged(oldReady);
      }
    }


    private SpatialReference GetNativeSpatialReference()
    {
      return m_structure.ProjectionSettings;
    }



    private PointF? GetNativePosition(object key)
    {
      if (!Ready)
      {
        return null;
      }
      var elem = GetLayerElement(key);
      if (elem == null)
      {
        return null;
      }

      var p = elem.RepresentativePoint;
      if (p.IsEmpty)
      {
        return null;
      }
      return p;
    }

    ILayerElement m_elemLast;
    object m_keyLast;

    private ILayerElement GetLayerElement(object key)
    {
      // This is reference equality on object. Boxed value keys from separate GetValue calls never
      // match, so they always do a fresh lookup.
      if (key == m_keyLast)
      {
        return m_elemLast;
      }

      m_elemLast = m_structure.Elements[key];
      m_keyLast = key;
      return m_elemLast;
    }

    /// <summary>
    /// A new run looks its layer elements up afresh.
    /// </summary>
    public override void StartNewGeocoding()
    {
      InvalidateCachedElement();
    }

    private void InvalidateCachedElement()
    {
      m_elemLast = null;
      m_keyLast = null;
    }

    private float GetAutoShiftDistance(object key, SpatialReference spatialReference)
    {
      if (!Ready)
      {
        // If the element is not found or the object is not ready, the step is 0, so the record
        // stays on the representative point.
        return 0;
      }

      ILayerElement lefs = GetLayerElement(key);
      if (lefs == null)
      {
        return 0;
      }

      RectangleF r = lefs.ParentPlacement;
      // The bounds are projected into the same reference that the shift is applied in. Otherwise
      // the step would be in the structure's native units.
      if (spatialReference != null)
      {
        var projection = ProjectionCache.Instance.Get(m_structure.ProjectionSettings, spatialReference);
        if (!projection.IsIdentity)
        {
          r = projection.TransformBounds(r);
        }
      }
      // The smaller side of the element's bounds, divided by 20, in the target reference. For
      // example, bounds of 400 x 200 give a step of 10.
      return Math.Min(r.Width, r.Height) / 20;
    }


    /// <summary>
    /// Gibt einen Geokoordinate für eine Datenquelle zurück
    /// </summary>
    /// <param name="table">Die anzusprechende Datenquelle</param>
    /// <param name="row">Die anzusprechende Datenzeile</param>
    /// <returns>Null bei Fehlern, sonst Geokoordinate</returns>
    public override IGeoCoordinate GetPosition(ITypedList table, object row)
    {
      if (m_FieldKey == null || !Ready)
      {
        return ErrorCoordinate.Instance;
      }
      PropertyDescriptor pd = _cachedKeyPropertyDescriptor.GetPropertyDescriptor(table, m_FieldKey);
      if (pd == null)
      {
        return ErrorCoordinate.Instance;
      }
      object key = pd.GetValue(row);
      if (key == null
        || key is DBNull)
      {
        return ErrorCoordinate.Instance;
      }

      // The element cache compares keys by reference. It is cleared for each row so that a lookup
      // from an earlier row is never reused here.
      InvalidateCachedElement();

      PointF? fpt = GetNativePosition(key);
      if (!fpt.HasValue)
      {
        return ErrorCoordinate.Instance;
      }

      SpatialReference spatialReference = GetNativeSpatialReference();


      // Zero turns spreading off, and every record of a key gets the same point.
      if (ShiftDistance != 0)
      {

        // Spreading needs the row's position in the source, so it only happens for IDataSource
        // tables with DataSourceRowBase rows. Other tables fall through to an unshifted
        // coordinate.
        if (table is IDataSource sds
          && row is DataSourceRowBase dsrb)
        {
          // The static grid is rebuilt to about the table's size, so that most hit counts fit
          // without growing it one row at a time in GetShifted.
          if (sds.Count > ShiftMaxRows)
          {
            InitShifts(sds.Count);
          }

          // The hit count is the number of rows with the same key that come earlier in the table.
          // The first such row gets 0 and keeps the unshifted point. Each later row gets its own
          // grid slot.
          var ce = sds.FindAny(pd, typeof(LTKeyComparerIndex), key);
          int nHitCount = 0;
          if (ce != null)
          {
            foreach (int index in ce.Values)
            {
              nHitCount += index < dsrb.RowIndex ? 1 : 0;
            }
          }

          // The shift is applied lazily, after projection into the caller's reference. That way
          // the distance is in target units.
          var c = new ShiftedCoordinate(
            fpt.Value,
            spatialReference,
            nHitCount,
            key,
            ShiftCoordinate);
          return c;
        }

      }


      {
        var c = new GeoCoordinate(fpt.Value, spatialReference);
        return c;
      }

    }

    CachedPropertyDescriptor _cachedKeyPropertyDescriptor = new CachedPropertyDescriptor();

    private PointF ShiftCoordinate(PointF fpt, object key, int nHitCount, SpatialReference spatialReference)
    {
      float fShiftDistance = ShiftDistance;
      // Any other value, including negative ones other than -1, is used as an absolute step.
      if (fShiftDistance == ShiftDistanceAuto)
      {
        fShiftDistance = GetAutoShiftDistance(key, spatialReference);
      }

      PointF mitte = GetShifted(fpt, nHitCount, fShiftDistance);

      return mitte;
    }


    /// <summary>
    /// Object is ready for use
    /// </summary>
    public override bool Ready
    {
      get
      {
        if (!base.Ready)
        {
          return false;
        }

        if (Struktur == null)
        {
          return false;
        }

        // A structure that reports a ready state must be ready. A structure without IReadyState
        // counts as ready once it is set.
        IReadyState r = Struktur as IReadyState;
        if (r != null && r.Ready == false)
        {
          return false;
        };

        return true;
      }
    }

    private float m_fShift = ShiftDistanceAuto;
    /// <summary>
    /// Ausmaß der Verschiebung um HitCounter * fShift bei Mehrfachtreffern, um diese in eine Menge Punkte umzuwandeln.<br />
    /// Der spezielle Wert ShiftDistanceAuto (-1f) setzt die Verschiebung in ein Verhältnis zu der Größe des gefundenen Objektes. Der Richtwert ist 1/20 der kleineren Seite.
    /// </summary>
    public float ShiftDistance
    {
      get { return m_fShift; }
      set
      {
        // Equal values raise no change event.
        if (value == ShiftDistance)
        {
          return;
        }
        float sOld = m_fShift;
        m_fShift = value;
        RaisePropertyChanged(nameof(ShiftDistance), sOld, m_fShift);
      }
    }


    /// <summary>
    /// Ein zu verschiebender Einzelpunkt
    /// </summary>
    [DebuggerDisplay("x={x}, y={y}, Distance={Distance}, Angle={Angle}")]
    private class Shift : IComparable
    {
      private int m_x;
      private int m_y;

      public int X
      {
        get { return m_x; }
        set
        {
          m_x = value;
          Invalidate();
        }
      }

      public int Y
      {
        get { return m_y; }
        set
        {
          m_y = value;
          Invalidate();
        }
      }

      public Shift(int x, int y)
      {
        X = x;
        Y = y;
      }

      private void Invalidate()
      {
        m_fDistance = null;
        m_fAngle = null;
      }

      private float? m_fDistance;

      public float Distance
      {
        get
        {
          if (!m_fDistance.HasValue)
          {
            // Rounded to 4 places so that cells at equal distance compare as equal, and the angle
            // decides their order.
            m_fDistance = (float)Math.Round(Math.Sqrt((X * X) + (Y * Y)), 4);
          }
          return m_fDistance.Value;
        }
      }

      private float? m_fAngle;

      public float Angle
      {
        get
        {
          if (!m_fAngle.HasValue)
          {
            // Atan2 ranges from -pi to pi. The centre cell is given 0 explicitly.
            m_fAngle = X == 0 && Y == 0 ? 0 : (float)Math.Atan2(Y, X);
          }
          return m_fAngle.Value;
        }
      }

      public int CompareTo(object obj)
      {
        Shift s2 = (Shift)obj;
        int res = Distance.CompareTo(s2.Distance);
        if (res != 0)
        {
          return res;
        }
        return Angle.CompareTo(s2.Angle);
      }

    }

    /// <summary>
    /// Statisch berechnete Verschiebung eines Punktes in jede Richtung.<br />
    /// Bei mehrfachem Vorkommen eines Eintrags, z.B. für mehrere Zuordnungen zu einer einzelnen Straße,
    /// wird die Koordinate für jede nachfolgende Verwendung des Eintrag um den im Index angegeben Vektor verschoben.
    /// </summary>
    private static List<Shift> shifts;
    private static int ShiftMaxRows;




    /// <summary>
    /// ctor
    /// </summary>
    static LogicalElementGeocoder()
    {
      InitShifts(2);
    }


    /// <summary>
    /// Die Tabelle der Shifts muss nach oben hin erweitert werden
    /// </summary>
    /// <param name="nRows"></param>
    private static void InitShifts(int nRows)
    {
      ShiftMaxRows = nRows;
      // Grid side from the row count. For 2 rows: ceil(sqrt 2) = 2, half = 1, giving a 3 x 3 grid
      // of 9 offsets. For 10 rows: side 4, half 2, giving 5 x 5 = 25.
      int nMaxSteps = (int)Math.Max(1, Math.Ceiling(Math.Sqrt(nRows)));
      int nMaxStepsHalf = Math.Max(1, nMaxSteps / 2);
      shifts = new List<Shift>((nMaxSteps + 1) * (nMaxSteps + 1));
      for (int y = -nMaxStepsHalf; y <= nMaxStepsHalf; y++)
      {
        for (int x = -nMaxStepsHalf; x <= nMaxStepsHalf; x++)
        {
          shifts.Add(new Shift(x, y));
        }
      }

      // Sorting by distance, then angle, puts (0,0) at index 0. Lower hit counts therefore land in
      // the inner rings first.
      shifts.Sort();
    }


    private PointF GetShifted(PointF mitte, int nCount, float fShiftDistance)
    {
      TraceHelper.Assert(nCount >= 0, false);
      // Hit count 0 is the first occurrence and keeps the original point.
      if (nCount <= 0)
      {
        return mitte;
      }

      // Grows the grid until the hit count has a slot. Each pass raises ShiftMaxRows by one and
      // rebuilds the whole list.
      while (nCount >= shifts.Count)
      {
        ShiftMaxRows++;
        InitShifts(ShiftMaxRows);
      }
      Shift s = shifts[nCount];

      // The integer grid offset is scaled by the step. For example, slot (1,-1) with step 10 moves
      // by (+10, -10).
      return new PointF(mitte.X + (s.X * fShiftDistance), mitte.Y + (s.Y * fShiftDistance));
    }

    /// <summary>
    /// Filling an instance of object with data from XmlReader
    /// </summary>
    /// <param name="reader">XmlReader with data</param>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
      // An absent attribute yields an empty key name. GetPropertyDescriptor then returns null, and
      // every row gets ErrorCoordinate.
      m_FieldKey = h.GetAttribute("FieldKey", "");
      // The field is written directly, so no change event is raised. The current value serves as
      // the default when the attribute is absent.
      m_fShift = h.GetAttribute("ShiftDistance", m_fShift);
      h.ReadElements(base.ReadXml);
    }

    /// <summary>
    /// Saving an instance of object to Xmlwriter
    /// </summary>
    /// <param name="writer">XmlWriter with data</param>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
      h.WriteAttributeString("FieldKey", m_FieldKey);
      h.WriteAttributeString("ShiftDistance", m_fShift);
      h.WriteBaseClass(base.WriteXml);
    }

    #region IGeocoderSourceInfos Members

    IEnumerable<string> IGeocoderSourceInfos.GetSourceFieldNames()
    {
      if (m_FieldKey != null)
      {
        yield return m_FieldKey;
      }
    }

    #endregion
  }
}
