/*
 * Supplies one record's values for colour, size and shape to the drawing code. Each value is read
 * from the analysis at row n, using a per-feature column index into DataColumnNames. All three
 * feature properties go through one lookup that caches the last column read, so when several
 * features map to the same column only the first read reaches the analysis. The column indices are
 * set either by the Univariat switch or, in the second constructor, to one shared column.
 */
namespace BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen
{
  using System;

  using BriveVik.Common.Logging;
  using BriveVik.Common.TypeConverter;
  using BriveVik.Data.Common;
  using BriveVik.Data.Matching.Tags;
  using BriveVik.Maps.Analysis.Common;

  ///<summary>
  /// Schnittstellenobjekt
  ///<para>
  /// Das eigentliche Schnittstellenobjekt, dass es ermöglicht auf
  /// die Daten der Analysen an verschiedenen stellen zuzugreifen
  /// putting together the data
  /// </para>
  ///</summary>
  internal class DrawObjectDataProvider : IDrawObjectDataProvider
  {
    /// <summary>
    /// Positions in the analysis's DataColumnNames list, used as the default column indices for
    /// colour, size and shape.
    /// </summary>
    public const int FARBE = 0;
    public const int GRÖSSE = 1;
    public const int FORM = 2;
    private RecordbasedAnalysis m_sa;
    private int m_n;
    private int m_colIdFarbe;
    private int m_colIdGroesse = 1;
    private int m_colIdForm = 2;
    private bool m_univariat;
    /// <summary>
    /// Holds the last value read and its column; the column starts at -1, which matches no valid
    /// index, so the first read always goes to the analysis.
    /// </summary>
    private object m_lastVal;
    private int m_nLastCol = -1;

    public DrawObjectDataProvider(RecordbasedAnalysis sa, int n, bool univariat)
    {
      m_sa = sa;
      m_n = n;
      this.AllowCache = true;
      this.Univariat = univariat;
    }

    /// <summary>
    /// Runs the other constructor first, so the uniqueColId assigned here overrides the indices
    /// that the Univariat setter chose; setting Univariat to a new value later resets them again.
    /// </summary>
    public DrawObjectDataProvider(RecordbasedAnalysis sa, int n, int uniqueColId, bool univariat = true) : this(sa, n, univariat)
    {
      m_colIdFarbe = m_colIdGroesse = m_colIdForm = uniqueColId;
    }

    public bool Univariat {
      get {
        return m_univariat;
      }
      set {
        // An unchanged value is ignored. Constructing with univariat false therefore keeps the
        // field defaults 0, 1, 2, while true makes all three features read column 0.
        if (this.Univariat == value) return;
        m_univariat = value;
        m_colIdFarbe = FARBE;
        m_colIdGroesse = (Univariat ? 0 : GRÖSSE);
        m_colIdForm = (Univariat ? 0 : FORM);
      }
    }

    ///<summary>
    /// Werte aus dem NXXW-Wert holen oder nXnW-Wert je nac dem was in der
    /// Datenquell bereitsteht
    ///</summary>
    ///<param name="nCol">index des Wertes</param>
    ///<remarks>caching</remarks>
    protected object InternalGetValue(int nCol)
    {
      // The cache key is only the column index because the row m_n is fixed for the instance. For
      // example, when univariat, reading colour, size and shape calls GetCell once.
      if (this.AllowCache && Object.Equals(nCol, m_nLastCol)) {
        return m_lastVal;
      }
      try {
        string colname = m_sa.DataColumnNames[nCol];
        m_lastVal = m_sa.GetCell(m_n, colname);
        // The cached index is updated only after GetCell returns, so a failed read leaves the
        // previous cache entry in place.
        m_nLastCol = nCol;
        return m_lastVal;
      } catch (Exception ex) {
        TraceHelper.TraceError(ex, true);
        return null;
      }
    }

    public bool AllowCache { get; set; }

    public object WertFarbe {
      get {
        return this.InternalGetValue(this.m_colIdFarbe);
      }
    }

    public object WertGroesse {
      get {
        return this.InternalGetValue(this.m_colIdGroesse);
      }
    }

    public object WertForm {
      get {
        return this.InternalGetValue(this.m_colIdForm);
      }
    }
  }
}
