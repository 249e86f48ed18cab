namespace BriveVik.Maps.Providers.MELRANIA.Layer {
  using System;
  using System.Linq;
  using System.Collections;
  using System.Collections.Generic;
  using BriveVik.Common.Hierarchy;
  using BriveVik.Common.Interfaces;
  using BriveVik.Common.PropertyGrid;
  using BriveVik.Drawing;
  using BriveVik.BrinoVik;
  using BriveVik.BrinoVik.GeoStyles;
  using BriveVik.Maps.Layout.Styles;
  using BriveVik.Maps.Providers.SpecialSupports;
  using BriveVik.Maps.Providers.MELRANIA.Element;
  using BriveVik.Maps.Providers.MELRANIA.Styles.DrawAll;
  using BriveVik.Maps.Providers.MELRANIA.Properties;
  using BriveVik.Maps.Providers.Masks;
  using BriveVik.Common.Logging;
  using TraceHelper = BriveVik.Common.Logging.TraceHelper;

  /// <summary>
  /// Layer for areasymbols within a MGeoEbene
  /// </summary>
  [HideNode]
  public class MelraniaAreasymbolLayer : MelraniaLogicalLayer, ILogicalAreasymbolLayer, ILayerElements, ICompoundContextDependent {


    static MelraniaAreasymbolLayer() {
      Initializer.Initialize();
      LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreasymbolLayer));
    }

    #region Constructors

    /// <summary>
    /// Pick uses this value, so a hit test before the first draw tests at the Always level.
    /// </summary>
    private float _lastUsedVisibility = SpecialVisibilities.Always;

    /// <summary>
    /// Parameterless Ctor, called by Activator.
    /// </summary>
    public MelraniaAreasymbolLayer () {
      BindTextsToSymbols = true;
    }

    /// <summary>
    /// Initialize Areasymbollayer with Areasymbols of the given MGeoEbene object.
    /// </summary>
    public MelraniaAreasymbolLayer (MGeoEbene ebene)
      : base(ebene) {

      Ebene = ebene;
      BindTextsToSymbols = true;
    }


    #endregion
 
    /// <summary>
    /// Gets the elements of this layer.
    /// </summary>
    public override ILayerElements Elements => this;


    protected override bool IsValidEbene (MGeoEbene ebene) {
      // Only area-type Ebenes are accepted. A null Ebene counts as invalid.
      return ebene != null && ebene.GetEbenentyp () == (ushort) GeoEbenenTypen.Area;
    }

    /// <summary>
    /// Gets the GeoStyle being used to paint the layer in the BrinoVik.
    /// </summary>
    internal MGeoDrawSymbolStyle GeoStyle {
      get {
        // Each access builds a new style, so callers can change the returned object without
        // touching later draws.
        var ST = new MelraniaDrawAllSymbolStyle ();
        ST.Mask = MaskGeometryOps.ToPolyPolygon (Mask);
        ST.IgnoreZoomLevel = ! UseZoomdependentDetails;
        return ST;
      }
    }

    protected override void InternalDraw (DrawArgs dh) {
      TraceHelper.Assert (Ebene != null && Ebene.Valid, false);

      InitDrawingQuality ();

      PrepareGraphics (dh);
      // This is stored so that Pick hit-tests at the same visibility level the layer was last
      // drawn with.
      _lastUsedVisibility = GetVisibilityLevel (dh.Graphics);
      try {
        var drawSymbolsArgs = new MGeoDrawSymbolsArgs (dh.Graphics, GeoStyle, Template, _lastUsedVisibility);
        Ebene.DrawSymbols (drawSymbolsArgs);
      } finally {
        // Restoring in finally keeps the graphics state intact if DrawSymbols throws. The arrows
        // are drawn after the restore.
        RestoreGraphics (dh);
      }
      DrawOrgPosArrows (dh, true);
    }

    #region Add-Operator

    LayerElementsRanges ILayerElements.Range => LayerElementsRanges.Undefinded;

    /// <summary>
    /// Specifies the number of areas of the layer.
    /// </summary>
    public uint Count => Ebene.GetAnzahlGebiete ();

    /// <summary>
    /// Converts an index to an object.
    /// </summary>
    /// <param name="n">The element index.</param>    
    public object IndexToKey (uint n) {
      return Ebene.IndexToAreaID (n);
    }

    /// <summary>
    /// Specifies the type of elements which are contained in this areasymbol layer.
    /// Allows to resolve values uniformly.
    /// </summary>
    public override Type ElementType => typeof (MelraniaAreasymbolElement);

    /// <summary>
    /// Specifies the type of key which is contained in this areasymbol layer.
    /// Allows to resolve values uniformly.
    /// </summary>
    public override Type KeyType => typeof (string);

    /// <summary>
    /// Converts an index to an object.
    /// </summary>
    public override ILayerElement this[uint n] {
      get {
        // NullIndex yields null rather than an element.
        if (n != MGeographie.NullIndex) {
          return new MelraniaAreasymbolElement (n, this);
        }

        return null;
      }
    }

    /// <summary>
    /// Gets the object with the specified ID from the layer. 
    /// </summary>
    /// <param name="o">Object of type MAreaID</param>
    /// <returns>Iff o is of type MAreaID and an object with that ID
    /// could be found, the corresponding layer element is returned, else null.</returns>
    public override ILayerElement this[object o] {
      get {
        if (o == null) {
          return null;
        }
        // Any key is turned into an ID through ToString. An unknown ID yields null.
        string areaID = o.ToString ();
        var id = new MAreaID (areaID);
        uint index = Ebene.AreaIDToIndex (id);
        if (index != MGeographie.NullIndex) {
          return new MelraniaAreasymbolElement (index, this);
        } else {
          return null;
        }
      }
    }

    /// <summary>
    /// Used for enumeration.
    /// </summary>
    public IEnumerator GetEnumerator () {
      return new MelraniaElementsEnumerator (this);
    }

    #endregion

    public override ILayerElements Pick (PickArgs pickArgs) {
      if (pickArgs == null) {
        throw new ArgumentNullException (nameof (pickArgs));
      }
      var elements = new MelraniaElementList ();


      // An invalid Ebene gives an empty list rather than an exception.
      if (! Ebene.Valid) {
        return elements;
      }
      if (pickArgs.IgnoreVisibility) {
        // When visibility is ignored, bounding boxes are forced to be available rather than
        // relying on the last draw.
        ForceBoundingBoxesAvailable ();
      }

      // gr is null when no measurement source is given. It is released in finally even if the hit
      // test throws.
      var gr = pickArgs.MeasurementGraphicsSource?.CreateGraphics ();
      var ST = GeoStyle;
      // Picks that ignore visibility also ignore the zoom level; otherwise the zoom setting from
      // GeoStyle stays, as in drawing. Changing it is safe because GeoStyle returns a new object.
      ST.IgnoreZoomLevel |= pickArgs.IgnoreVisibility;
      MHitResult hr;
      var hitArgs = new MGeoSymbolHitArgs (
        pickArgs.Point, gr, ST, Template, _lastUsedVisibility);
      try {
        hr = Ebene.SymbolHit (hitArgs);
      } finally {
        pickArgs.MeasurementGraphicsSource?.ReleaseGraphics (gr);
      }
      if (hr != null) {
        elements.Add (new MelraniaAreasymbolElement (hr.elementId, this));
      }

      return elements;
    }

    public override RectangleF ParentPlacement => Ebene.GetMyGeo ().GetGstv ();

    public override string ToString () {
      return string.Format ("{0} - {1}", LocalizedLayerName, Resources.Gebietssymbole);
    }

    public IEnumerable<ILogicalLayer> LayersNearby { get; set; }

    public bool CanResetLocations () {
      return true;
    }

    public bool ResetLocations () {
      // Default positions are read from the standard template first. The rotations read are
      // discarded.
      var tp1 = (MGeoAreaTemplateEbene) Ebene.GetMyStandardTemplateEbene ();
      PointF [] pts = new PointF [tp1.GetAnzahlGebietssymbole ()];
      ushort rotation;

      for (uint i = 0; i < tp1.GetAnzahlGebietssymbole (); i++) {
        tp1.GetAreasymbol (i, out pts [i], out rotation);
      }

      WantModTemplate ();
      var tp2 = (MGeoAreaTemplateEbene) Ebene.GetMyTemplateEbene (Template);

      // Min guards against templates with differing counts. Extra symbols in tp2 keep their
      // current positions.
      uint count = Math.Min (tp2.GetAnzahlGebietssymbole (), (uint) pts.Length);
      for (uint i = 0; i < count; i++) {
        // The rotation written is unchecked((ushort)-1), i.e. 65535, for every symbol.
        tp2.SetAreasymbol (i, pts [i], unchecked ((ushort) -1));
      }

      RaiseInvalidated ();
      return true;
    }

    [CategoryRes (@"Originalpositionsanzeige")]
    [LtNestedObject]
    public ILinearStyle StylePosArrows {
      get { return StylePosArrowsInternal; }
      set { StylePosArrowsInternal = value; }
    }

    private MelraniaAreatextLayer TextLayer {
      get {
        if (LayersNearby == null) {
          return null;
        }

        var pl = PhysicalLayer;
        // Only a text layer sharing this layer's PhysicalLayer matches. The first match wins.
        return LayersNearby
          .Where (_lyr => _lyr is MelraniaAreatextLayer)
          .Cast<MelraniaAreatextLayer> ()
          .Where (_tl => Equals (pl, _tl.PhysicalLayer))
          .FirstOrDefault ();
      }
    }

    public bool BindTextsToSymbols { get;  set; }

    internal void MoveAreaText (uint index, SizeF offset) {
      if (! BindTextsToSymbols) {
        return;
      }

      var tl = TextLayer;
      // The symbol index is used directly as the text element index. Out-of-range indexes are
      // ignored.
      if (tl == null || index >= tl.Elements.Count) {
        return;
      }

      if (! (tl.Elements [index] is MelraniaAreatextElement el)) {
        return;
      }

      // PointF is a struct, so the copy is changed and then assigned back. Otherwise the move
      // would be lost.
      PointF pt = el.RepresentativePoint;
      pt.X += offset.Width;
      pt.Y += offset.Height;

      el.RepresentativePoint = pt;
    }

    public override IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions () {
      return ScaleDependentStylesHelper.GetScaleDependentStyles (this, ScaleDependentStylesHelper.Darstellungstypen.Symbol);
    }
  }
}
