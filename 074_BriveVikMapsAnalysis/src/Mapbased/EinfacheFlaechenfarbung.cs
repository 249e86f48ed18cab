/*
 * Colors map areas by classifying one data value per area key and caches the chosen brush per area
 * index. Fill creates the cache lazily, reuses cached brushes, and otherwise looks up the key's
 * data and picks either the rest class color or the classified color. The cache is dropped
 * whenever the classification changes, editing ends, the final table changes or temporary objects
 * are released, so the next paint rebuilds it. XML serialization stores the classification after
 * the base class data. The class also draws an icon strip of class colors and supplies a
 * classification implementation stub for editing.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using System.Xml;
using BriveVik.Maps.Layout;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System.Xml.Serialization;

namespace BriveVik.Maps.Analysis.Mapbased
{
  /// <summary>
  /// Serverobjekt zur einfachen Flächenfärbung
  /// </summary>
  public class EinfacheFlaechenfarbung: Flaechenfaerbung, IIconProvider, IKlassifizierteAnalyseImplementationProvider
  {
    /// <summary>
    /// die Klassifizierung muss geschützte Variable wegen Serilaisierung
    /// </summary>
    protected Klassifizierung m_klassifizierung;

    /// <summary>
    /// Holds one brush per area index. A null cache or a null entry means it is not computed yet,
    /// and Fill recomputes it.
    /// </summary>
    protected BrushCache m_brushCache;

    static EinfacheFlaechenfarbung()
    {
      LtPropertySpecTypeDescriptionProvider.Register(typeof(EinfacheFlaechenfarbung));
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public EinfacheFlaechenfarbung()
      : base()
    {
      // Assigned through the property so the Changed handler is attached.
      Klassifizierung = new Klassifizierung();

      // hm.. welche Spalte zur Klassifizierung?
      DataColumnNames.AddRange(new string[] { null });

      AgrregationModes.AddRange(new AggregationMode[] { AggregationMode.Sum, AggregationMode.Sum });
      Caption = TypeDescription;
    }

    public override void Dispose()
    {
      DisposeBrushCache();

      // Assigning null through the property detaches the Changed handler from the classification.
      Klassifizierung = null;

      base.Dispose();
    }

    /// <summary>
    /// Klassifizierung, mit der die Flächenfaerbung erzeugt wird
    /// </summary>
    public Klassifizierung Klassifizierung
    {
      get
      {
        CheckAccessKlassifizierung();
        return m_klassifizierung;
      }
      set
      {
        // The handler is removed from the old classification so that its later changes no longer
        // repaint this analysis.
        if (m_klassifizierung != null)
        {
          m_klassifizierung.Changed -= new KlassifizierungEventHandler(m_klassifizierung_Changed);
        }

        m_klassifizierung = value;

        if (m_klassifizierung != null)
        {
          m_klassifizierung.Changed += new KlassifizierungEventHandler(m_klassifizierung_Changed);
        }
      }
    }

    /// <summary>
    /// Any change makes every cached brush stale, so the cache is dropped and the layer is
    /// invalidated.
    /// </summary>
    void m_klassifizierung_Changed(BriveVik.Classify.Klassifizierung sender)
    {
      DisposeBrushCache();

      RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.FeatureRendering | ChangeCategory.Klassifizierung);
      InvalidateLayer();
    }

    protected override FlaechenfaerbungProperties CreatePropertiesObject()
    {
      return new EinfacheFlaechenfaerbungProperties();
    }

    protected override void OnEditingModeFinished()
    {
      base.OnEditingModeFinished();

      DisposeBrushCache();
      InvalidateLayer();
    }

    protected void DisposeBrushCache()
    {
      if (m_brushCache == null)
      {
        return;
      }

      m_brushCache.Dispose();
      m_brushCache = null;
    }

    public override void CheckReleaseTemporaryObjects()
    {
      base.CheckReleaseTemporaryObjects();
      DisposeBrushCache();
    }

    /// <summary>
    /// legt den Pinsel zum Füllen einer Fläche fest
    /// </summary>
    /// <param name="args">Parameter für Feature</param>    
    protected override bool Fill(AreaPaintEventArgs args)
    {
      // The cache is created before the editing-mode and data-source checks, so it exists even
      // when those return false.
      if (m_brushCache == null)
      {
        m_brushCache = new BrushCache(ObjectCount);
      }

      // im Editiermodus zeichnen wir die Originaleinfärbung
      if (EditingMode)
      {
        return false;
      }

      if (DataSource == null)
      {
        return false;
      }

      // Cachever wenden...
      if (m_brushCache != null && args.AreaIndex < m_brushCache.Length)
      {
        args.Brush = m_brushCache[args.AreaIndex];
        args.Pen = Pens.Transparent;
        ApplyProperties(args);

        if (m_brushCache[args.AreaIndex] != null)
        {
          return true;
        }
      }

      IKeyData keyData = GetData(args.AreaKey);

      // At most one value is expected per key, the classified column.
      TraceHelper.Assert(keyData == null || keyData.Length == 1);

      Brush b = null;

      // Areas without a data row are transparent when IgnoreUnmatchedAreas is set, and take the
      // rest class color otherwise.
      if (keyData == null)
      {
        if (IgnoreUnmatchedAreas)
        {
          b = Brushes.Transparent;
        }
        else
        {
          b = (Brush)m_klassifizierung.Restklasse.farbe;
        }
      }
      else if (keyData[0] == null || keyData[0].ToString() == "")
      {
        b = (Brush)(m_klassifizierung.Restklasse.farbe);
      }
      else
      {
        b = (Brush)(m_klassifizierung.Analyse(keyData[0]).farbe);
      }


      args.Brush = b;
      args.Pen = Pens.Transparent;

      // The computed brush is stored so the next paint of this area takes the cached path.
      if (m_brushCache != null && args.AreaIndex < m_brushCache.Length)
      {
        m_brushCache[args.AreaIndex] = b;
      }

      ApplyProperties(args);

      return true;
    }

    /// <summary>
    /// XML-Lesen
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);

      // The base elements are read first, then the Klassifizierung element, matching the order
      // used by WriteXml.
      readerHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));

      // The result is assigned through the property, so the Changed handler moves to the newly
      // read instance.
      Klassifizierung = (Klassifizierung)readerHelper.Read("Klassifizierung", (IXmlSerializable) m_klassifizierung);
    }

    /// <summary>
    /// XML-NSchreiben
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);

      writerHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
      writerHelper.Write("Klassifizierung", m_klassifizierung);
    }

    

    #region IIconProvider Member

    public virtual IImage GetIcon(IconProviderArgs args)
    {
      // The matching End call sits in finally, so the pair stays balanced even on the early null
      // returns.
      BeginIgnoreKlassifizierungUpToDate();
      try
      {
        Size s = args.Size;

        Klassifizierung k = null;

        if (m_klassifizierung == null)
        {
          return null;
        }

        // wenn wir eine klassenlose Klassifizierung haben, dann muss schnell was febautes her:
        if (!m_klassifizierung.Klassenlos)
        {
          k = m_klassifizierung;
        }
        else
        {
          // ok, wenn keine Klassen da sind, dann erzeugen wir eine künstliche Klassifizierung mit 7 Klassen
          // und übernehmen die Farben aus unserer Klassifizierung
          m_klassifizierung.SaveColors();

          k = new Klassifizierung();
          k.GenAequidistant(7, 0, 1);
          k.RestoreColors(m_klassifizierung);
        }

        if (k == null || k.GetAnzahlKlassen() == 0)
        {
          return null;
        }

        IBitmap bm = args.DrawingFactory.CreateBitmap(s.Width, s.Height);

        IGraphics g = args.DrawingFactory.CreateGraphics(bm);

        Brush b = new SolidBrush(Color.Wheat);

        // Each class is one slice, drawn one pixel wider to close rounding gaps. For example, with
        // width 32 and 7 classes, w is 4 and the slices start at 0, 4, 9, 13, 18, 22 and 27.
        // Math.Max keeps the width at least 1 when there are more classes than pixels.
        int w = Math.Max(s.Width / k.GetAnzahlKlassen(), 1);

        // A white band over the middle half of the height forms the background under the color
        // slices.
        g.FillRectangleInt(Brushes.White, 0, s.Height / 4, s.Width - 1, s.Height / 2);

        for (int i = 0; i < k.GetAnzahlKlassen(); i++)
        {
          b = k.GetKlasse(i).farbe;
          g.FillRectangleInt(b, i * s.Width / k.GetAnzahlKlassen(), s.Height / 4, w + 1, s.Height / 2);
        }

        g.DrawRectangleInt(Pens.DarkGray, 0, s.Height / 4, s.Width - 1, s.Height / 2);

        g.Dispose();
        g = null;
        return bm;
      }
      finally
      {
        EndIgnoreKlassifizierungUpToDate();
      }
    }

    #endregion

    protected override AnalysisEditor InternalGetEditor()
    {
      return new EinfacheFlaechenfarbungEditor(this);
    }

    protected override void UpdateDynamicKlassifizierungen()
    {
      UpdateDynamicKlassifizierung(Klassifizierung, 1);
    }

    protected override void OnFinalTableChanged()
    {
      // muss jedesmal neu gebaut werden
      DisposeBrushCache();

      base.OnFinalTableChanged();
    }

    public override string TypeDescription
    {
      get { return MapbasedAnalysis_Resources.Flaechenfaerbung; }
    }

    protected override string GetXamlImageContent()
    {
      return Analysenicons_Resources.FlaechenfaerbungXaml;
    }

    #region IAnalyseImplementationProvider Member

    protected virtual IKlassifizierteAnalyseImplementation CreateAnalysisImplementationStub()
    {
      return new FlaechenfaerbungImplementationStub(this);
    }

    IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
    {
      get
      {
        // Every access returns a new stub bound to this analysis.
        return CreateAnalysisImplementationStub();
      }
    }

    #endregion
  }
}
