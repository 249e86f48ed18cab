/*
 * Styles map lines by classifying up to three data values per border: one classification each for
 * colour, line width and dash style, stored by Aspect index. Fill looks up a border's data and
 * runs each value through its classification, or uses the rest class when the row or its first
 * value is missing. It converts the width into layout coordinates and writes the result into the
 * paint arguments' pen. In univariate mode all three slots hold the same classification object, so
 * one value drives every aspect; SetUnivariat switches between the shared and the cloned form and
 * resizes the column and aggregation lists to match. Classification, property and mode changes
 * raise change notifications and invalidate the layer, and a small stub exposes the
 * classifications to a generic editor.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased
{
	/// <summary>
	/// Auswertung mit automatischer Klassifizierung für Farbe, Linienstil und Linienbreite.
	/// </summary>
	public class EinfacheLinienfaerbung : Linienfaerbung, IIconProvider, IKlassifizierteAnalyseImplementationProvider
  {
    /// <summary>
    /// One classification per Aspect, indexed by (int)Aspect; in univariate mode all three slots
    /// reference the same instance.
    /// </summary>
    protected Klassifizierung[] m_klassifizierungen = new Klassifizierung[ASPECT_CNT];

    /// <summary>
    /// Must equal the number of Aspect values; it also sizes the data column list (3) and the
    /// aggregation mode list (3 + 1).
    /// </summary>
    private const int ASPECT_CNT = 3;

    /// <summary>
    /// The numeric values are the array slots, the positions data[0..2] in Fill and the suffixes of
    /// the "Klassifizierung_n" XML elements.
    /// </summary>
    public enum Aspect
    {
      Farbe = 0,
      Größe = 1,
      Strichlierung = 2
    }

    /// <summary>
    /// Holds the line cap settings used in Fill; ReadXml replaces this object and moves the
    /// PropertyChanged subscription to the new one.
    /// </summary>
    private EinfacheLinienfaerbungImpl.EinfacheLinienfaerbungProperties m_props = new EinfacheLinienfaerbungImpl.EinfacheLinienfaerbungProperties();

    /// <summary>
    /// One slot per object, indexed by BorderIndex; dropped whenever pens may be stale (editing
    /// finished, table changed, mode switched) and reallocated lazily in Fill.
    /// </summary>
    private Pen[] m_penCache = null;

    static EinfacheLinienfaerbung()
    {
      // Registers a type description provider for this type so property grids can describe it.
      BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(EinfacheLinienfaerbung));
    }

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public EinfacheLinienfaerbung()
    {
      // Each aspect starts with its own fresh classification; only the width aspect gets a default
      // size range.
      for (int i = 0; i < m_klassifizierungen.Length; i++)
      {
        Klassifizierung cls = new Klassifizierung();
        Aspect aspect = (Aspect)i;
        if (aspect == Aspect.Größe)
        {
          // Width classes span the default line width range in centimetres, which Fill later
          // converts to coordinates.
          cls.ApplySizes(KlassifizierungDefaults.Current.LineWidthCmFrom, KlassifizierungDefaults.Current.LineWidthCmTo);
        }
        // Goes through SetKlassifizierung so the Changed handler is attached to each new
        // classification.
        SetKlassifizierung(aspect, cls);
      }

      // DataSettings
      this.DataColumnNames.AddRange(new string[ASPECT_CNT]);

      // The aggregation list always has one more entry than the column list: four here, two after
      // SetUnivariat(true).
      this.AgrregationModes.AddRange(new BriveVik.Data.Aggregation.AggregationMode[ASPECT_CNT + 1]);

      // Name
      this.Caption = this.TypeDescription;

      AllowModifyUnivariat = true;

      // ReadXml detaches this handler before replacing Properties and reattaches it to the
      // replacement.
      Properties.PropertyChanged += this.Props_PropertyChanged;
    }

    public override void Dispose()
    {
      m_penCache = null;
      for (int i = 0; i < m_klassifizierungen.Length; i++)
      {
        m_klassifizierungen[i] = null;
      }
      base.Dispose();
    }

    /// <summary>
    /// Holt Klassifizierung vom angegebenen Typ.
    /// </summary>
    /// <param name="a">Aspekt.</param>
    /// <returns>Klassifizierung.</returns>
    public Klassifizierung GetKlassifizierung(Aspect a)
    {
      // The access check runs before every read of a slot.
      CheckAccessKlassifizierung();
      return m_klassifizierungen[(int)a];
    }

    /// <summary>
    /// Setzt Klassifizierung auf den angegebenen Typ.
    /// </summary>
    /// <param name="a">Aspekt.</param>
    /// <param name="value">Klassifizierung.</param>
    public void SetKlassifizierung(Aspect a, Klassifizierung value)
    {
      // Moves the Changed subscription from the old classification to the new one; null is
      // accepted and leaves the slot unsubscribed.
      int i = (int)a;
      if (m_klassifizierungen[i] != null)
      {
        m_klassifizierungen[i].Changed -= m_klassifizierung_Changed;
      }
      m_klassifizierungen[i] = value;
      if (m_klassifizierungen[i] != null)
      {
        m_klassifizierungen[i].Changed += m_klassifizierung_Changed;
      }
    }

    /// <summary>
    /// Any classification change redraws the layer. When the sender is the dash classification, its
    /// empty tags are first filled with the default line style; in univariate mode the shared
    /// instance matches every time.
    /// </summary>
    private void m_klassifizierung_Changed(Klassifizierung sender)
    {
      Klassifizierung strich = GetKlassifizierung(Aspect.Strichlierung);
      if (sender == strich)
      {
        KlassifizierungHelper.SetKlassifizierungEmptyTags(strich, Maps.Analysis.Common.EditableLineStyle.DefaultInstance, true);
      }
      RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.Normal);
      InvalidateLayer();
    }

    protected override void OnEditingModeFinished()
    {
      base.OnEditingModeFinished();
      m_penCache = null;
      InvalidateLayer();
    }

    public override void CheckReleaseTemporaryObjects()
    {
      base.CheckReleaseTemporaryObjects();
      m_penCache = null;
    }

    private void Props_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Normal);
      InvalidateLayer();
    }

    /// <summary>
    /// Returns one value per distinct classification: length 1 in univariate mode, 3 otherwise;
    /// null means no data row for the key.
    /// </summary>
    protected virtual Datenschnittstellen.IKeyData Get3Data(object key)
    {
      Datenschnittstellen.IKeyData data = GetData(key);
      TraceHelper.Assert(data == null || data.Length == (GetUnivariat() ? 1 : 3));
      return data;
    }

    /// <summary>
    /// Builds or adjusts the pen for one border and returns true if it should be drawn; on skip
    /// args.Pen is set to null.
    /// </summary>
    protected override bool Fill(BorderPaintEventArgs args)
    {
      // Allocated before the early returns, so it exists even while editing or without a data
      // source.
      if (m_penCache == null)
      {
        m_penCache = new Pen[this.ObjectCount];
      }
      if (EditingMode)
      {
        return false;
      }
      if (DataSource == null)
      {
        return false;
      }
      Datenschnittstellen.IKeyData data = Get3Data(args.BorderKey);
      Pen pen = null;
      Brush brush = Brushes.Transparent;
      float width = 0;
      bool skip = false;
      EditableLineStyle ls = null;
      // No data row: either the border is hidden, or it is drawn with the rest class of every
      // aspect.
      if (data == null)
      {
        if (this.IgnoreUnmatchedAreas)
        {
          skip = true;
        }
        else
        {
          brush = this.GetKlassifizierung(Aspect.Farbe).Restklasse.farbe;
          width = (float)this.GetKlassifizierung(Aspect.Größe).Restklasse.Symbolsize;
          ls = GetKlassifizierung(Aspect.Strichlierung).Restklasse.Tag as Maps.Analysis.Common.EditableLineStyle;
        }
      }
      else if (data[0] == null)
      {
        // A null first value sends all three aspects to their rest classes, even when the other
        // values are present.
        brush = this.GetKlassifizierung(Aspect.Farbe).Restklasse.farbe;
        width = (float)this.GetKlassifizierung(Aspect.Größe).Restklasse.Symbolsize;
        ls = GetKlassifizierung(Aspect.Strichlierung).Restklasse.Tag as Maps.Analysis.Common.EditableLineStyle;
      }
      else
      {
        // A single Analyse result supplies colour, width and dash tag, because one classification
        // holds all three.
        if (GetUnivariat())
        {
          var r = this.GetKlassifizierung(Aspect.Farbe).Analyse(data[0]);
          brush = r.farbe;
          width = (float)r.Symbolsize;
          ls = r.Tag as Maps.Analysis.Common.EditableLineStyle;
        }
        else
        {
          // Each aspect classifies its own column: data[0] colour, data[1] width, data[2] dash
          // style.
          brush = this.GetKlassifizierung(Aspect.Farbe).Analyse(data[0]).farbe;
          width = (float)this.GetKlassifizierung(Aspect.Größe).Analyse(data[1]).Symbolsize;
          ls = GetKlassifizierung(Aspect.Strichlierung).Analyse(data[2]).Tag as Maps.Analysis.Common.EditableLineStyle;
        }
      }

      Layers.LinienfaerbungLayer linienLay = this.AnalyseLayer as Layers.LinienfaerbungLayer;
      if (linienLay != null)
      {
        // Converts class sizes to coordinates. Example: Symbolsize 0.5 with 100 coordinates per cm
        // and correction 2 gives 0.5 * 100 / 2 = 25.
        width *= LayoutMetricHelper.GetCoordsPerCm(linienLay) / linienLay.CurrentMeasurementScaleKorrektur;
      }

      // A missing or wrongly typed tag falls back to the default line style, so ls is never null
      // below.
      if (ls == null)
      {
        ls = Maps.Analysis.Common.EditableLineStyle.DefaultInstance;
      }

      // A width of zero hides the border, so a class with size 0 works as "not drawn".
      if (width == 0)
      {
        skip = true;
      }

      if (skip)
      {
        args.Pen = null;
      }
      else
      {
        // An existing pen is changed in place when allowed. Otherwise a new pen is built with the
        // same settings. Color is set to the brush's representative colour in addition to Brush.
        if (args.AllowModifyPen && args.Pen != null)
        {
          args.Pen.Brush = brush;
          args.Pen.Color = CommonBrush.GetRepresentativeColor(brush);
          args.Pen.Width = width;
          args.Pen.StartCap = this.Properties.LineCapStart;
          args.Pen.EndCap = this.Properties.LineCapEnd;
          args.Pen.DashCap = DashCap.Round;
          args.Pen.LineJoin = LineJoin.Round;
          GeographicCombinedPenStyleAdapter.Apply(args.Pen, ls.CombinedPenStyle);
        }
        else
        {
          pen = new Pen(brush, width);
          pen.StartCap = this.Properties.LineCapStart;
          pen.EndCap = this.Properties.LineCapEnd;
          pen.DashCap = DashCap.Round;
          pen.LineJoin = LineJoin.Round;
          GeographicCombinedPenStyleAdapter.Apply(pen, ls.CombinedPenStyle);
          args.Pen = pen;
        }
        // Runs for both branches, after all pen settings are applied.
        WideLineCapSupport.PreparePenInplace(args.DrawingFactory, args.Pen, 2f);
      }
      // The reused-pen branch and the skip branch leave pen null, so their cache entries are null;
      // the bounds check guards an index beyond the size allocated from ObjectCount.
      if (m_penCache != null && args.BorderIndex < m_penCache.Length)
      {
        m_penCache[args.BorderIndex] = pen;
      }
      return !skip;
    }

    /// <summary>
    /// Attributes are read before the child elements; a missing Univariat attribute means three
    /// separate classifications.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      bool univariat = helper.GetAttribute<bool>("Univariat", false);
      bool allowModifyUnivariat = helper.GetAttribute<bool>("AllowModifyUnivariat", this.AllowModifyUnivariat);
      helper.ReadElements(base.ReadXml);
      for (int i = 0; i < ASPECT_CNT; i++)
      {
        Klassifizierung temp = (Klassifizierung)helper.Read("Klassifizierung_" + i, m_klassifizierungen[i]);
        // SetKlassifizierung moves the Changed handlers to the loaded classifications.
        SetKlassifizierung((Aspect)i, temp);
      }
      this.Properties.PropertyChanged -= this.Props_PropertyChanged;
      this.m_props = (EinfacheLinienfaerbungImpl.EinfacheLinienfaerbungProperties)helper.Read("ELF_Properties", this.Properties);
      this.Properties.PropertyChanged += this.Props_PropertyChanged;

      // Runs after loading. WriteXml stores the shared classification under all three names, so
      // this merges the loaded copies back into one shared instance.
      if (univariat)
      {
        SetUnivariat(true);
      }

      AllowModifyUnivariat = allowModifyUnivariat;
    }

    /// <summary>
    /// In univariate mode the same classification object is written under all three element names.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteAttributeString("Univariat", GetUnivariat());
      helper.WriteAttributeString("AllowModifyUnivariat", AllowModifyUnivariat);
      helper.WriteBaseClass(base.WriteXml);
      for (int i = 0; i < ASPECT_CNT; i++)
      {
        helper.Write("Klassifizierung_" + i, m_klassifizierungen[i]);
      }
      helper.Write("ELF_Properties", Properties);
    }

    public override string TypeDescription
    {
      get
      {
        return MapbasedAnalysis_Resources.Liniendarstellung;
      }
    }

    protected override string GetXamlImageContent()
    {
        return Analysenicons_Resources.LinienXaml;
    }

    [BriveVik.Common.PropertyGrid.LtNestedObject()]
    public EinfacheLinienfaerbungImpl.EinfacheLinienfaerbungProperties Properties
    {
      get { return this.m_props; }
    }

    /// <summary>
    /// Symbol für Detailanzeige abrufen.
    /// </summary>
    /// <param name="args">Argumente.</param>
    /// <returns>Galerie-Icon zur Anzeige.</returns>
    public IImage GetIcon(IconProviderArgs args)
    {
      // The Begin/End pair is kept balanced by the finally block, including the early null return.
      BeginIgnoreKlassifizierungUpToDate();
      try
      {
        Size size = args.Size;
        Klassifizierung cls = null;
        // Builds a temporary three-class classification over 0..1 and copies the current colours
        // into it; the icon shows one zigzag per class colour.
        this.GetKlassifizierung(Aspect.Farbe).SaveColors();
        cls = new Klassifizierung();
        cls.GenAequidistant(ASPECT_CNT, 0.0, 1.0);
        cls.RestoreColors(this.GetKlassifizierung(Aspect.Farbe));
        if (cls.GetAnzahlKlassen() == 0)
        {
          return null;
        }

        IBitmap mapBitmap = args.DrawingFactory.CreateBitmap(size.Width, size.Height);
        IGraphics g = args.DrawingFactory.CreateGraphics(mapBitmap);
        Pen pen = new Pen(Color.Black, 0.0f);
        // Three zigzag rows, each from 1/8 to 7/8 of the width with a height of 3/12. Example at
        // 48x48: x = 6, 18, 30, 42, peak offset 12, rows starting at y = 0, 16, 32.
        for (int n = 0; n < 3; n++)
        {
          pen.Color = CommonBrush.GetRepresentativeColor(cls.GetKlasse(n).farbe);
          float x1 = size.Width * 1.0f / 8;
          float x2 = size.Width * 3.0f / 8;
          float x3 = size.Width * 5.0f / 8;
          float x4 = size.Width * 7.0f / 8;
          float y1 = size.Height * 3.0f / 12;
          float y2 = 0;
          float y0 = n * size.Height / 3f;
          g.DrawLine(pen, x1, y1 + y0, x2, y2 + y0);
          g.DrawLine(pen, x2, y2 + y0, x3, y1 + y0);
          g.DrawLine(pen, x3, y1 + y0, x4, y2 + y0);
        }
        ((IDisposable)g).Dispose();
        g = null;

        return mapBitmap;
      }
      finally
      {
        EndIgnoreKlassifizierungUpToDate();
      }
    }

    /// <summary>
    /// Only the width classification is scaled; in univariate mode that is the shared colour
    /// classification.
    /// </summary>
    public override void ScaleSizes(double faktor)
    {
      base.ScaleSizes(faktor);
      Klassifizierung kl = this.GetKlassifizierung(Aspect.Größe);
      if (kl != null)
      {
        kl.ScaleSizes(faktor);
      }
    }

    protected override AnalysisEditor InternalGetEditor()
    {
      return new Editors.EinfacheLinienfaerbungEditor(this);
    }
    /// <summary>
    /// UpdateDynamicKlassifizierung takes a 1-based index, so slot n - 1 is passed with n = 1..3.
    /// </summary>
    protected override void UpdateDynamicKlassifizierungen()
    {
      for (int n = 1; n <= ASPECT_CNT; n++)
      {
        UpdateDynamicKlassifizierung(m_klassifizierungen[n - 1], n);
      }
    }

    protected override void OnFinalTableChanged()
    {
      this.m_penCache = null;
      base.OnFinalTableChanged();
    }

    /// <summary>
    /// A new stub is built on each access; it copies AllowModifyUnivariat at that moment and calls
    /// back into GetUnivariat and SetUnivariat.
    /// </summary>
    IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
    {
      get
      {
        var ans = new LinienfaerbungImplementationStub(this, GetUnivariat, SetUnivariat);
        ans.AllowModifyUnivariat = this.AllowModifyUnivariat;
        return ans;
      }
    }

    protected bool AllowModifyUnivariat { get; set; }

    #region "Univariat-Geraffel"

    /// <summary>
    /// Univariate means all three slots hold the very same object (reference equality), not equal
    /// settings.
    /// </summary>
    private bool GetUnivariat()
    {
      return 
        this.GetKlassifizierung(Aspect.Farbe) == this.GetKlassifizierung(Aspect.Größe) 
        &&
        this.GetKlassifizierung(Aspect.Farbe) == this.GetKlassifizierung(Aspect.Strichlierung);
    }

    /// <summary>
    /// Switching to univariate keeps the colour classification and copies the width and dash
    /// settings of the other two into it. Switching back clones it.
    /// </summary>
    private void SetUnivariat(bool bUnivariat)
    {
      if (bUnivariat)
      {
        var gk = m_klassifizierungen[1];
        var sk = m_klassifizierungen[2];
        var fk = m_klassifizierungen[0];

        var gk_sav = new SavedClassProps();
        // Width and dash settings are captured before their classifications are dropped from the
        // slots.
        gk_sav.Create(gk);

        var sk_sav = new SavedClassProps();
        sk_sav.Create(sk);

        // die anderen Klassifizierungen auf null setzen (alle anderen außer Farbe) 
        SetKlassifizierung(Aspect.Größe, null);
        // Assigned directly, not through SetKlassifizierung, so the shared instance does not get a
        // second and third Changed subscription.
        m_klassifizierungen[1] = fk; // Farbe
        SetKlassifizierung(Aspect.Strichlierung, null);
        m_klassifizierungen[2] = fk; // Farbe

        // The saved width and dash settings are written into the now shared colour classification.
        gk_sav.Apply(fk, EditedFeature.Symbolgröße, false);
        sk_sav.Apply(fk, EditedFeature.Strichlierung, false);

        //DataSettings
        BeginSetDataSettings();
        // Trims to one data column and two aggregation modes, the univariate counterpart of 3 and
        // 4.
        while (this.DataColumnNames.Count > 1)
        {
          this.DataColumnNames.RemoveAt(this.DataColumnNames.Count - 1);
        }
        while (this.AgrregationModes.Count > 2)
        {
          this.AgrregationModes.RemoveAt(this.AgrregationModes.Count - 1);
        }
        EndSetDataSettings();
      }
      else
      {
        // Splitting gives each aspect its own clone of the colour classification.
        // SetKlassifizierung attaches handlers to each clone, and the colour classification keeps
        // exactly one handler for its own slot.
        var fk2 = m_klassifizierungen[0];

        // 2. Klassifizierung
        var gk2 = (Klassifizierung)fk2.Clone();
        SetKlassifizierung(Aspect.Größe, gk2);

        // 3. Klassifizierung
        var sk2 = (Klassifizierung)fk2.Clone();
        SetKlassifizierung(Aspect.Strichlierung, sk2);
        // The SetKlassifizierung calls above removed this handler from fk2, because fk2 was the
        // old value of those slots; removing first and then adding leaves exactly one
        // subscription.
        fk2.Changed -= m_klassifizierung_Changed;
        fk2.Changed += m_klassifizierung_Changed;

        //DataSettings
        BeginSetDataSettings();
        // New columns repeat the first column and new aggregation modes repeat entry 1 until there
        // are 3 columns and 4 modes.
        string c0 = this.DataColumnNames[0];
        while (this.DataColumnNames.Count < ASPECT_CNT)
        {
          this.DataColumnNames.Add(c0);
        }
        BriveVik.Data.Aggregation.AggregationMode am = this.AgrregationModes[1];
        while (this.AgrregationModes.Count < ASPECT_CNT + 1)
        {
          this.AgrregationModes.Add(am);
        }
        EndSetDataSettings();

      }
      // Cached pens were built for the previous mode, so they are dropped and the layer is
      // redrawn.
      this.m_penCache = null;
      this.InvalidateLayer();
    }
    #endregion
  }

  /// <summary>
  /// Adapter for the generic classification editor: it exposes one or three classifications and
  /// their captions. It forwards mode switches to the owning analysis through the delegates it was
  /// given.
  /// </summary>
  class LinienfaerbungImplementationStub : IKlassifizierteAnalyseImplementation, IUnivariatProperty
  {
    public bool AllowModifyUnivariat { get; set; } = true;

    private EinfacheLinienfaerbung m_el;
    private Action<bool> m_univariatSetter;
    private Func<bool> m_univariatGetter;

    public LinienfaerbungImplementationStub(EinfacheLinienfaerbung el, Func<bool> getUnivariat, Action<bool> setUnivariat)
    {
      m_el = el;
      m_univariatGetter = getUnivariat;
      m_univariatSetter = setUnivariat;
    }

    public bool Univariat
    {
      get
      {
        return
          m_el.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe) == m_el.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Größe)
          &&
          m_el.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe) == m_el.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Strichlierung);
      }
      set
      {
        // Ignores a value equal to the current state, and all changes when modification is not
        // allowed.
        if (value == Univariat || !AllowModifyUnivariat)
          return;
        m_univariatSetter.Invoke(value);
      }
    }

    /// <summary>
    /// Number of distinct classifications to edit: 1 when all slots share one instance, else 3.
    /// </summary>
    public int Count
    {
      get
      {
        if (Univariat)
          return 1;
        return 3;
      }
    }

    public Klassifizierung GetKlassifizierung(int n)
    {
      // n is cast straight to Aspect, so only 0..2 are meaningful.
      return m_el.GetKlassifizierung((EinfacheLinienfaerbung.Aspect)n);
    }

    public Type TagType
    {
      get
      {
        return typeof(Maps.Analysis.Common.EditableLineStyle);
      }
    }

    public EditedFeature GetEditedFeature(int n)
    {
      // In univariate mode every index edits all aspects at once; otherwise an index outside 0..2
      // throws.
      if (Univariat)
        return EditedFeature.AlleAspekte;
      switch (n)
      {
        case 0: return EditedFeature.Farbe;
        case 1: return EditedFeature.Symbolgröße;
        case 2: return EditedFeature.Strichlierung;
        default:
          throw new ArgumentException("n");
      }
    }

    string IKlassifizierteAnalyseImplementation.GetCaption(EditedFeature ef)
    {
      switch (ef)
      {
        case EditedFeature.Farbe:
          return Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.Farbe;
        case EditedFeature.Symbolgröße:
          return Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.Linienbreite;
        case EditedFeature.Strichlierung:
          return Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.Strichlierung;
        case EditedFeature.AlleAspekte:
          return Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.Liniendarstellung;
        default:
          // Features not handled here get an empty caption.
          return string.Empty;
      }
    }

    public AnalysisEditor GetEditor()
    {
      return new BriveVik.Maps.Analysis.Common.Editors.KlassifizierteAnalyseImplementationEditor(this);
    }
  }
}
