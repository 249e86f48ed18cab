namespace BriveVik.Maps.Providers.MELRANIA.Layer {
  using BriveVik.BrinoVik;
  using BriveVik.BrinoVik.GeoStyles;
  using BriveVik.Maps.Layout.Styles;

  /// <summary>
  /// This class is used internally to be able to draw simple, strokable multipolygon borders.
  /// </summary>
  class _AggregatedBorderPainterLayer : MelraniaAreaBorderLayer {

    private MGeoDrawBorderStyle m_style;

    public _AggregatedBorderPainterLayer(MGeoEbene ebene, MGeoDrawBorderStyle style)
      : base(ebene) {
      m_style = style;
    }
    
    /// <summary>
    /// Returns the style given at construction for every styling context, so the border drawing
    /// never varies with context.
    /// </summary>
    internal override MGeoDrawBorderStyle CreateGeoBorderStyle (IStylingContext stylingContext) {
      return m_style;
    }
  }
}
