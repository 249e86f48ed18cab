/*
 * Exposes a logical layer's text, symbol and border displays as scale-dependent style entries
 * whose visibility range and on/off state can be read and edited. GetScaleDependentStyles picks
 * the categories by flag and yields one wrapper per display ID; each wrapper keeps only the layer
 * and that ID. Every property read fetches a fresh clone of the display from the layer. Every
 * write edits such a clone and hands it back through SaveDarstellung, which calls WantModTemplate
 * before SetDarstellung. Scale denominators are converted to and from the stored visibilities by
 * VisibilityConversion.
 */
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.MELRANIA
{
  static class ScaleDependentStylesHelper
  {
    /// <summary>
    /// Bit flags, so callers can combine them; e.g. Text | Grenze (5) yields text and border styles
    /// but no symbols.
    /// </summary>
    [Flags]
    public enum Darstellungstypen
    {
      Text = 1,
      Symbol = 2,
      Grenze = 4
    }

    /// <summary>
    /// Runs lazily as an iterator, so the layer's display lists are read only when the result is
    /// enumerated. Each category is copied to an array before sorting, which leaves the layer's own
    /// collection order untouched.
    /// </summary>
    public static IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyles(MelraniaLogicalLayer ll, Darstellungstypen berücksichtigteTypen)
    {
      if ((berücksichtigteTypen & Darstellungstypen.Text) == Darstellungstypen.Text)
      {
        MTextdarstellung[] tds = ll.Textdarstellungen.ToArray();
        // The sort decides the yield order: text displays by font size, and all of them ahead of
        // any symbols and borders.
        Array.Sort(tds, MELRANIA.PropertyPages.DarstellungenSortieren.CmpTdByFontsize);
        // Displays with ID 0 get no entry.
        foreach (MTextdarstellung td in tds)
          if (td.ID != 0)
            yield return new TdScaleDependentStyle(ll, td.ID);
      }

      if ((berücksichtigteTypen & Darstellungstypen.Symbol) == Darstellungstypen.Symbol)
      {
        MSymboldarstellung[] sds = ll.Symboldarstellungen.ToArray();
        Array.Sort(sds, MELRANIA.PropertyPages.DarstellungenSortieren.CmpSdBySymbolsize);
        foreach (MSymboldarstellung sd in sds)
          if (sd.ID != 0)
            yield return new SdScaleDependentStyle(ll, sd.ID);
      }

      if ((berücksichtigteTypen & Darstellungstypen.Grenze) == Darstellungstypen.Grenze)
      {
        MGrenzdarstellung[] gds = ll.Grenzdarstellungen.ToArray();
        // Borders use their default comparison rather than a size comparer, and unlike text and
        // symbols an ID of 0 is not skipped here.
        Array.Sort(gds);
        foreach (MGrenzdarstellung gd in gds)
          if (!(ll is MelraniaTopoBorderLayer) || gd.ID == ll.Ebene.GetGrenztyp())
            if (!(ll is MelraniaAreaBorderLayer) || gd.ID <= 8999)
              yield return new GdScaleDependentStyle(ll, gd.ID);
      }
    }

    /// <summary>
    /// Holds no copy of the display. The derived classes supply a typed fetch and save for one ID,
    /// and every value below is computed afresh on each access.
    /// </summary>
    abstract class ScaleDependentStyleBase : IScaleDependentStyleDescription, IScaleDependentStyle
    {
      protected abstract IDarstellung GetDarstellung();
      protected abstract void SaveDarstellung(IDarstellung d);
      protected ScaleDependentStyleBase(MelraniaLogicalLayer ll, UInt16 tdId)
      {
        m_ll = ll;
        m_darstId = tdId;
      }
      /// <summary>
      /// SortID and Name both come from the display ID; e.g. ID 42 gives 42 and "42".
      /// </summary>
      public UInt16 SortID
      {
        get { return m_darstId; }
      }
      public string Name
      {
        get { return m_darstId.ToString(); }
      }
      public string Caption
      {
        get
        {
          // When the layer lacks this ID, the caption is a fixed error marker instead of a legend
          // text.
          IDarstellung d = GetDarstellung();
          if (d != null)
            return d.Legendentext;
          return "#FEHLER";
        }
      }
      protected abstract ScaleDependentStyleCategories GetCategory();
      public ScaleDependentStyleCategories Category
      {
        get { return GetCategory(); }
      }
      public int ScaleDenominatorMin
      {
        get
        {
          IDarstellung d = GetDarstellung();
          if (d == null)
            return 0;
          // VisibleFrom is multiplied by 2300 in VisibilityConversion and truncated; e.g. 10 gives
          // 23000. That conversion throws NotImplementedException unless
          // MelraniaLogicalLayer.UseScaleBasedVisibilities is set.
          double m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(d.VisibleFrom);
          return (int)m;
        }
        set
        {
          if (value == ScaleDenominatorMin)   // Anti-Rekursion
            return;
          double f = value;
          // Marks the template for modification before the display is read, even when the ID no
          // longer exists.
          m_ll.WantModTemplate();
          IDarstellung d = GetDarstellung();
          if (d != null)
          {
            // Rounding can move the value. For example, 50000 / 2300 is about 21.7, which is
            // rounded up to 22, so the getter then reports 50600.
            d.VisibleFrom = VisibilityConversion.MassstabszahlToMelraniaVisibility(f, true);
            SaveDarstellung(d);
          }
        }
      }
      public int ScaleDenominatorMax
      {
        get
        {
          IDarstellung d = GetDarstellung();
          if (d == null)
            return int.MaxValue;
          double m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(d.VisibleTo);
          // An unlimited VisibleTo converts to double.MaxValue and is reported as int.MaxValue,
          // the same value a missing display gives.
          if (m != double.MaxValue)
            return (int)m;
          return int.MaxValue;
        }
        set
        {
          if (value == ScaleDenominatorMax)   // Anti-Rekursion
            return;
          // int.MaxValue means no upper limit; passing double.MaxValue makes the converter store
          // SpecialVisibilities.Unlimited.
          double f = (value == Int32.MaxValue ? double.MaxValue : value);
          m_ll.WantModTemplate();
          IDarstellung d = GetDarstellung();
          if (d != null)
          {
            d.VisibleTo = VisibilityConversion.MassstabszahlToMelraniaVisibility(f, true);
            SaveDarstellung(d);
          }
        }
      }
      public virtual bool VisibilitySupported
      {
        get
        {
          return true;
        }
      }
      /// <summary>
      /// A missing display counts as not visible, and setting visibility on a missing ID does
      /// nothing.
      /// </summary>
      public bool Visible
      {
        get
        {
          IDarstellung d = GetDarstellung();
          return d != null && !d.Invisible;
        }
        set
        {
          IDarstellung d = GetDarstellung();
          if (d != null)
          {
            d.Invisible = !value;
            SaveDarstellung(d);
          }
        }
      }
      /// <summary>
      /// Set once by the constructor. The derived classes treat a null layer as "no display" rather
      /// than failing.
      /// </summary>
      protected MelraniaLogicalLayer m_ll;
      protected UInt16 m_darstId = 0;
    }
    
    /// <summary>
    /// Text-display wrapper. The Sd and Gd classes below differ only in the display type they
    /// fetch, cast and report as category.
    /// </summary>
    class TdScaleDependentStyle : ScaleDependentStyleBase
    {
      public TdScaleDependentStyle(MelraniaLogicalLayer ll, UInt16 tdId)
        : base(ll, tdId)
      { }

      protected override IDarstellung GetDarstellung()
      {
        if (m_ll == null)
          return null;
        MTextdarstellung td = m_ll.GetTextdarstellung(m_darstId);
        if (td != null)
          return (IDarstellung)td.Clone();   // Kopie liefern, damit das Template nicht aus Versehen geändert wird (habe mal Änderungen an den min/maxsize bei den StyleDescriptions gefunden, die die Templates manipuliert haben).
        return null;
      }

      protected override void SaveDarstellung(IDarstellung d)
      {
        if (m_ll == null || d == null)
          return;
        m_ll.WantModTemplate();
        // The cast holds because d comes from this class's GetDarstellung; a display of another
        // type would throw InvalidCastException.
        m_ll.SetDarstellung((MTextdarstellung)d);
      }

      protected override ScaleDependentStyleCategories GetCategory()
      {
        return ScaleDependentStyleCategories.Text;
      }
    }
    
    class SdScaleDependentStyle : ScaleDependentStyleBase
    {
      public SdScaleDependentStyle(MelraniaLogicalLayer ll, UInt16 sdId)
        : base(ll, sdId)
      { }

      protected override IDarstellung GetDarstellung()
      {
        if (m_ll == null)
          return null;
        MSymboldarstellung sd = m_ll.GetSymboldarstellung(m_darstId);
        if (sd != null)
          return (IDarstellung)sd.Clone();   // Kopie liefern, damit das Template nicht aus Versehen geändert wird (habe mal Änderungen an den min/maxsize bei den StyleDescriptions gefunden, die die Templates manipuliert haben).
        return null;
      }
      protected override void SaveDarstellung(IDarstellung d)
      {
        if (m_ll == null || d == null)
          return;
        m_ll.WantModTemplate();
        m_ll.SetDarstellung((MSymboldarstellung)d);
      }

      protected override ScaleDependentStyleCategories GetCategory()
      {
        return ScaleDependentStyleCategories.Symbol;
      }
    }
    
    class GdScaleDependentStyle : ScaleDependentStyleBase
    {
      public GdScaleDependentStyle(MelraniaLogicalLayer ll, UInt16 gdId)
        : base(ll, gdId)
      { }

      protected override IDarstellung GetDarstellung()
      {
        if (m_ll == null)
          return null;
        MGrenzdarstellung gd = m_ll.GetGrenzdarstellung(m_darstId);
        if (gd != null)
          return (IDarstellung)gd.Clone();   // Kopie liefern, damit das Template nicht aus Versehen geändert wird (habe mal Änderungen an den min/maxsize bei den StyleDescriptions gefunden, die die Templates manipuliert haben).
        return null;
      }

      protected override void SaveDarstellung(IDarstellung d)
      {
        if (m_ll == null || d == null)
          return;
        m_ll.WantModTemplate();
        m_ll.SetDarstellung((MGrenzdarstellung)d);
      }

      protected override ScaleDependentStyleCategories GetCategory()
      {
        return ScaleDependentStyleCategories.Border;
      }
    }
  }
}
