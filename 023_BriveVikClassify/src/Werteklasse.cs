/*
 * Models one value class of a Klassifizierung: optional lower and upper bounds, a label, a brush,
 * a symbol size, flags marking brush and size as explicit, and a free tag. Each setter ignores a
 * value equal to the current one and otherwise notifies the owning classification through
 * RaiseChanged. Analyse tests one value against the bounds, and CountMatches counts a sequence;
 * for the owner's rest class, it counts values that no class takes. Instances also clone
 * themselves, read and write XML, and order themselves by their position in the owner.
 */
namespace BriveVik.Classify
{
  using Drawing;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using System.Xml.Serialization;
  using Common.Xml;
  using Common.Graphics;

  [Serializable]
  public class Werteklasse : ICloneable, ISerializable, IXmlSerializable, IComparable
  {
    /// <summary>
    /// A null bound leaves that side open; with both bounds null, Analyse accepts every non-null
    /// value.
    /// </summary>
    IComparable? m_von;
    IComparable? m_bis;
    String? m_strBezeichnung;
    Brush m_farbe;
    bool m_farbeExplizit;
    double m_symbolsize;
    bool m_symbolsizeExplizit;
    object? m_tag;

    /// <summary>
    /// Owner back-reference; while it is null, changes notify nobody and CompareTo throws.
    /// </summary>
    Klassifizierung? m_klassifizierung;
    public Klassifizierung? Klassifizierung
    {
      get
      {
        return m_klassifizierung;
      }
      set
      {
        m_klassifizierung = value;
      }
    }

    public Werteklasse()
      : this(null)
    {
    }

    /// <summary>
    /// Starts with open bounds, a white solid brush, symbol size 1 and both explicit flags false.
    /// </summary>
    public Werteklasse(Klassifizierung? kl)
    {
      m_von = null;
      m_bis = null;
      m_strBezeichnung = null;
      m_farbe = new SolidBrush(Color.White);
      m_symbolsize = 1;

      m_klassifizierung = kl;
    }

    /// <summary>
    /// Reads nothing from info, so every field keeps its default, including a null brush.
    /// </summary>
    protected Werteklasse(SerializationInfo info, StreamingContext context)
    {
    }

    internal void RaiseChanged()
    {
      if (Klassifizierung is not null)
        Klassifizierung.RaiseChanged();
    }

    [System.Xml.Serialization.XmlIgnore]
    public IComparable? von
    {
      get
      {
        return m_von;
      }
      set
      {
        // Object.Equals compares by value, so assigning a boxed 5 over an int 5 changes nothing,
        // while 5.0 over an int 5 counts as a change.
        if (Object.Equals(m_von, value))
          return;

        // Null is always allowed; any other value must pass
        // KlassifizierungHelper.IsValueOfSupportedValue.
        if (value != null && !KlassifizierungHelper.IsValueOfSupportedValue(value))
          throw new ArgumentOutOfRangeException("value");

        m_von = value;
        RaiseChanged();
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public IComparable? bis
    {
      get
      {
        return m_bis;
      }
      set
      {
        if (Object.Equals(m_bis, value))
          return;

        if (value != null && !KlassifizierungHelper.IsValueOfSupportedValue(value))
          throw new ArgumentOutOfRangeException("value");

        m_bis = value;
        RaiseChanged();
      }
    }

    public String? bezeichnung
    {
      get
      {
        return m_strBezeichnung;
      }
      set
      {
        if (Object.Equals(m_strBezeichnung, value))
          return;

        m_strBezeichnung = value;
        RaiseChanged();
      }
    }

    public Brush farbe
    {
      get
      {
        return m_farbe;
      }
      set
      {
        if (Object.Equals(m_farbe, value))
          return;

        // Stores the result of value.Clone() rather than the caller's instance; the equality check
        // above compares against the uncloned value.
        m_farbe = value is null ? null : (Brush)value.Clone();
        RaiseChanged();
      }
    }

    public bool FarbeExplizit
    {
      get
      {
        return m_farbeExplizit;
      }
      set
      {
        if (m_farbeExplizit == value)
          return;

        m_farbeExplizit = value;
        RaiseChanged();
      }
    }

    public double Symbolsize
    {
      get
      {
        return m_symbolsize;
      }
      set
      {
        if (m_symbolsize == value)
          return;

        m_symbolsize = value;
        RaiseChanged();
      }
    }

    public bool SymbolsizeExplizit
    {
      get
      {
        return m_symbolsizeExplizit;
      }
      set
      {
        if (m_symbolsizeExplizit == value)
          return;

        m_symbolsizeExplizit = value;
        RaiseChanged();
      }
    }

    public object? Tag
    {
      get
      {
        return m_tag;
      }
      set
      {
        if (Object.Equals(m_tag, value))
          return;

        m_tag = value;
        RaiseChanged();
      }
    }

    internal Int32 RestoreIndex { get; set; }

    public bool Analyse(object wert)
    {
      return Analyse(wert, CmpModes.INKLUSIV_VON);
    }

    /// <summary>
    /// A null input is never in a class, and bounds and value must share the exact runtime type.
    /// The lower bound is checked first, then the upper one; hitting a bound exactly counts only in
    /// the matching inclusive mode. Example with von 10, bis 20 and INKLUSIV_VON: 10 gives
    /// CompareTo 0 and is in, 15 passes both bounds and is in, and 20 hits the upper bound and is
    /// out.
    /// </summary>
    public bool Analyse(object? wert, CmpModes cm)
    {
      if (wert is null)
        return false;

      var lRes = 0;

      if (m_von is null && m_bis is null)
        return true;

      // An int bound and a double value 3.0 differ in type, so the value is rejected without
      // comparing.
      if (m_von != null && m_von.GetType() != wert.GetType())
        return false;
      if (m_bis != null && m_bis.GetType() != wert.GetType())
        return false;

      try
      {
        lRes = m_von is null ? -1 : m_von.CompareTo(wert);
        if (lRes > 0)
          return false;
        if (lRes == 0) // entweder inklusiv oder gleich
          return cm == CmpModes.INKLUSIV || cm == CmpModes.INKLUSIV_VON;

        if (lRes < 9 && m_bis is null)
          return true;

        lRes = m_bis is null ? 1 : m_bis.CompareTo(wert);
        if (lRes < 0)
          return false;
        if (lRes == 0)
          return cm == CmpModes.INKLUSIV || cm == CmpModes.INKLUSIV_BIS;
      }
      catch(Exception)
      {
        // A CompareTo call that throws counts as no match.
        return false;
      }

      return true;
    }

    public int CountMatches(IEnumerable daten)
    {
      return CountMatches(daten, CmpModes.INKLUSIV_VON);
    }

    /// <summary>
    /// Requires an owner, which is read before the loop. The owner's rest class counts values for
    /// which AnalyseIndex returns -1; any other class counts the values its own Analyse accepts.
    /// </summary>
    public int CountMatches(IEnumerable daten, CmpModes cm)
    {
      var lFire = 0;
      var enumerator = daten.GetEnumerator();
      var isRestklasse = m_klassifizierung.Restklasse.Equals(this);
      while (enumerator.MoveNext())
      {
        var wert = enumerator.Current;
        if (isRestklasse)
        {
          if (m_klassifizierung.AnalyseIndex(wert, cm) == -1)
            lFire++;
        }
        else
        {
          if (Analyse(wert, cm))
            lFire++;
        }
      }
      return lFire;
    }

    #region ICloneable Members

    /// <summary>
    /// The copy has no owner, so its setters raise no change events. The bounds pass the type check
    /// again, and Tag is shared, not copied.
    /// </summary>
    public object Clone()
    {
      var k = new Werteklasse();

      k.von = m_von;
      k.bis = m_bis;
      k.bezeichnung = m_strBezeichnung;
      try
      {
        // If cloning the brush throws, the error is traced and the copy keeps its constructor
        // brush, or gets black if that is null.
        k.farbe = (Brush)farbe.Clone();
      }
      catch (Exception ex)
      {
        Common.Logging.TraceHelper.TraceError(ex, true);
        if (k.farbe is null)
          k.farbe = new SolidBrush(Color.Black);
      }
      k.FarbeExplizit = FarbeExplizit;
      k.Symbolsize = Symbolsize;
      k.SymbolsizeExplizit = SymbolsizeExplizit;
      k.Tag = Tag;
      k.RestoreIndex = RestoreIndex;

      return k;
    }

    #endregion

    #region ISerializable Members

    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Common.Logging.TraceHelper.Assert(false, false); //should never happen
    }
    #endregion

    /// <summary>
    /// Precedence is a non-empty label, then both bounds, then only the lower bound, then only the
    /// upper bound, else "??". With von 0 and bis 10, InnereWerteklasse is formatted with 0 and 10.
    /// </summary>
    public override String ToString()
    {
      if (m_strBezeichnung != null && m_strBezeichnung.Length > 0)
        return m_strBezeichnung;
      if (m_von != null && m_bis != null)
        return String.Format(Werteklasse_Resources.InnereWerteklasse, m_von, m_bis);
      if (m_von != null)
        return String.Format(Werteklasse_Resources.ObersteWerteklasse, m_von);
      if (m_bis != null)
        return String.Format(Werteklasse_Resources.UntersteWerteklasse, m_bis);

      return "??";
    }

    #region IXmlSerializable Members

    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Interface Implementation")]
    public System.Xml.Schema.XmlSchema? GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Attributes are read first; ReadDelayed only registers handlers, which ReadElements then
    /// calls for matching child elements. Fields are set directly, so bounds skip validation and
    /// raise no event, while the brush goes through its setter. A missing RestoreIndex becomes -1.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
      var xml = new LTXmlReaderHelper(reader);

      m_strBezeichnung = xml.GetAttribute("Bezeichnung");
      m_symbolsize = xml.GetAttribute("Size", m_symbolsize);
      m_symbolsizeExplizit = xml.GetAttribute("SizeExpl", false);
      m_farbeExplizit = xml.GetAttribute("FarbeExpl", false);
      RestoreIndex = xml.GetAttribute("RestoreIndex", -1);

      xml.ReadDelayed("Farbe", (Brush f) =>
        {
          farbe = f;
        });
      // Bounds are read as WriteConvertible wrote them (number, date, text, or null).
      xml.ReadDelayed("ValMin", c =>
        {
          m_von = (IComparable?)c;
        }, (IConvertible?)null);
      xml.ReadDelayed("ValMax", c =>
        {
          m_bis = (IComparable?)c;
        }, (IConvertible?)null);

      xml.ReadElements(null);

      Tag = xml.Read("Tag", null);
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
      var xml = new LTXmlWriterHelper(writer);

      xml.WriteAttributeString("Bezeichnung", m_strBezeichnung);
      xml.WriteAttributeString("Size", m_symbolsize);
      xml.WriteAttributeString("SizeExpl", m_symbolsizeExplizit);
      xml.WriteAttributeString("FarbeExpl", m_farbeExplizit);
      // Only non-negative indices are written; ReadXml restores an absent one as -1.
      if (RestoreIndex >= 0)
        xml.WriteAttributeString("RestoreIndex", RestoreIndex);

      xml.Write("Farbe", farbe);
      // Bounds must implement IConvertible; the cast throws for any other IComparable.
      xml.WriteConvertible("ValMin", (IConvertible?)m_von);
      xml.WriteConvertible("ValMax", (IConvertible?)m_bis);
      xml.Write("Tag", Tag as IXmlSerializable, (LTXmlWriterHelper.WriteOptions?)null);
    }

    #endregion


    #region IComparable Members

    /// <summary>
    /// A non-Werteklasse argument gives 1, and a missing owner on either side throws. Classes of
    /// different owners are ordered by the owners' hash codes. Within one owner, position in
    /// Klassen decides unless Klassenlos is true; then von and then bis decide via
    /// Comparer.Default, where null sorts first.
    /// </summary>
    public int CompareTo(object? obj)
    {
      var w = obj as Werteklasse;
      if (w is null)
        return 1;

      if (Klassifizierung is null || w.Klassifizierung is null)
        throw new NotSupportedException();

      if (Klassifizierung != w.Klassifizierung)
        return (Klassifizierung.GetHashCode()).CompareTo(w.Klassifizierung.GetHashCode());

      if (Klassifizierung.Klassenlos != true)
      {
        var lThis = Klassifizierung.Klassen.IndexOf(this);
        var lOther = Klassifizierung.Klassen.IndexOf(w);
        return lThis.CompareTo(lOther);
      }
      else
      {
        var lres = Comparer.Default.Compare(m_von, w.m_von);
        if (lres != 0)
          return lres;
        return Comparer.Default.Compare(m_bis, w.m_bis);
      }
    }

    #endregion


  }
}
