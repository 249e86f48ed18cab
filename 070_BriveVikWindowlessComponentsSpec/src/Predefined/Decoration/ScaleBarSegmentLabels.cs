/*
 * Draws the numeric labels under a ScaleBar, one per sector boundary starting at 0, and optionally
 * the unit after the last one. Its width follows the bar's DisplayRangeCoordWidth plus room on
 * both sides for labels centered on the bar's ends, and its height follows the font; OnResize and
 * the Font and ShowUnit setters call AdaptLocation to reapply that layout. Drawing maps the bar's
 * location into this element's coordinates and walks the bar's SectorRange and
 * SectorRangeCoordWidth in step.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using TC = System.ComponentModel.TypeConverterAttribute;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public class ScaleBarSegmentLabels : WindowlessComponent, ISubordinateComponent, ITextualElement
    {
      public ScaleBarSegmentLabels ()
      {
      Font = SystemFonts.DefaultFont;
      }

    #region Properties

    /// <summary>
    /// Setting the bar only repaints; RecheckLocation lets code in the assembly request the layout
    /// again.
    /// </summary>
    public ScaleBar ScaleBar
      {
      get { return _scaleBar;}

      set
        {
          if (value == ScaleBar) return;

          RaisePropertyChanged ("ScaleBar", ScaleBar, value);
          _scaleBar = value;
          Invalidate ();
          }
      }

    internal void RecheckLocation ()
      {
      AdaptLocation ();
      }

    #endregion

    #region Overrides

    protected override void OnResize (ParallelogramF sizeOld, ParallelogramF sizeNew)
      {
      // Same re-entry guard as in ScaleBar: a resize caused by AdaptLocation returns at once.
      if (m_nIgnoreResize > 0) return;
      m_nIgnoreResize++;
      base.OnResize (sizeOld, sizeNew);
      AdaptLocation ();
      m_nIgnoreResize--;
      }
    private int m_nIgnoreResize;
    #endregion

    #region Private Felder

    private ScaleBar _scaleBar;

    #endregion

      public Brush TextBrush
      {
      get { return m_textBrush;}
      set
        {
        if (m_textBrush == value) return;

        RaisePropertyChanged ("TextBrush", TextBrush, value);
        m_textBrush = value;
        Invalidate ();
        }
      }

    protected bool m_showUnit = false;
    public bool ShowUnit
      {
      get { return m_showUnit;}
      set
        {
        if (m_showUnit == value) return;

        RaisePropertyChanged ("ShowUnit", ShowUnit, value);
        m_showUnit = value;
        AdaptLocation();
        }
      }

    protected ScaleBarSegmentLabelsOptions m_labellingOptions;
    public ScaleBarSegmentLabelsOptions LabellingOptions
      {
      get { return m_labellingOptions;}
      set
        {
        if (m_labellingOptions == value) return;

        RaisePropertyChanged ("LabellingOptions", LabellingOptions, value);
        m_labellingOptions = value;
        Invalidate ();
        }
      }

    protected Font m_font;
    [CategoryRes("Beschriftung")]
    [LTPropertyRes("Schriftart")]
    [Editor(typeof(Common.TypeEditors.FontEditor), typeof(Drawing.Design.LTTypeEditor))]
    [TC(typeof(Common.TypeConverter.FontTypeConverter))]
    public Font Font
      {
      get { return m_font;}
      set
        {
        // Null and equal fonts are ignored; a new font changes the text size and the layout
        // height, so the location is adapted as well.
        if (value == null)return;

        if (value.Equals (m_font)) return;

        RaisePropertyChanged ("Font", Font, value);
        m_font = value;
        Invalidate ();
        AdaptLocation ();
        Invalidate ();
        }
      }

    protected Brush m_textBrush = Brushes.Black;

    private string UnitString
      {
      // Abbreviation of the bar's unit, or of Kilometer when there is no bar.
      get { return ScaleUnitAbbrevTypeConverter.Instance.ConvertToString(ScaleBar?.ScaleUnit ?? ScaleUnit.Kilometer); }
      }

    private float LeftLocationOverlap
      {
      // Room for the first label, centered on the bar's left end, counted as two font sizes.
      get { return 2 * Font.Size; }
      }

    private float RightLocationOverlap
      {
      // Treats one character as one font size wide: half the final label's characters, plus the
      // whole unit string when it is shown; label "100" at font size 10 without unit gives 1.5 ×
      // 10 = 15. It reads ScaleBar without a check and is reached through GetCorrectedLocation
      // after its null test.
      get
        {
        string str = FormatLabel(ScaleBar.DisplayRange);
        float half = str.Length / 2f;
        if (ShowUnit)
          half += UnitString.Length;
        return half * Font.Size;
        }
      }

    private float PreferredHeight
      {
      get { return 1.3f*Font.Size; }
      }

    /// <summary>
    /// Die Breite folgt dem Massstab, die Hoehe der Schrift.
    /// </summary>
    public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
      {
        if (ScaleBar?.Location == null || Font == null)
          return par;

        ParallelogramF neu = (ParallelogramF) par.Clone ();
        // Width adds both label overlaps to the bar's coordinate length; without a bar location or
        // a font, par is returned unchanged.
        neu.Width = ScaleBar.DisplayRangeCoordWidth + LeftLocationOverlap + RightLocationOverlap;
        neu.Height = PreferredHeight;

        return neu;
      }

    private string FormatLabel (float fKm)
      {
      // significant stays 0 without a bar, with a non-positive range, or for ranges above about
      // 3.2, and turns negative below that: for 0.5, log10 gives -0.301, minus 1 is -1.301,
      // rounded -1, so GlaettenFix receives 1.
      int significant = 0;
      if (ScaleBar != null && ScaleBar.DisplayRange > 0)
        significant = Math.Min (0, (int) Math.Round (Math.Log10 (ScaleBar.DisplayRange) - 1));

      float fRounded = (float) MathEx.GlaettenFix (fKm, -significant);

      string res = string.Format ("{0}", fRounded);

      //* Die normale Ausgabe mit floats (oder doubles) schreibt zB auch 6.0000001 aus,
      //* was wir aber hier nicht brauchen.
      return res;
      }

    protected override void internalDrawContent (PaintArgs e)
      {
      base.internalDrawContent (e);

      if (ScaleBar?.Location == null)
        return;

      // The bar's location goes through the bar's transform and back through this element's
      // inverse, so rect is the bar's extent in this element's coordinates.
      RectangleF rect = ScaleBar.Location.Transform(ScaleBar.CompositeTransform).Transform(InverseCompositeTransform)
        .Bounds;
        
      // fSectorRange ist in MapMeters, fSectorRangeCoordWidth in Koords.
      float fSectorRangeCoordWidth = ScaleBar.SectorRangeCoordWidth;

      // Labels start at the bar's left end; with LineAlignment Far their bottom sits on this
      // element's bottom edge.
      PointF pnt = new PointF(rect.Left, this.Location.Bounds.Bottom);

      // Stops when the step is not positive, since pnt would not move forward.
      if (fSectorRangeCoordWidth <= 0 || fSectorRangeCoordWidth == 0) return;

      float start = 0;

      StringFormat format = (StringFormat) StringFormat.GenericTypographic.Clone ();
      format.FormatFlags |= StringFormatFlags.NoClip;
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Far;

      // The 1% margin keeps the last label when adding SectorRange drifts past DisplayRange: with
      // 100 and 20, start reaches 100 or a hair more, still below 101, and that tick is final
      // because 120 > 101.
      const float rounding = 1.01f;
      float totalRange = ScaleBar.DisplayRange*rounding;
      bool isFirstTick = true;
      bool isFinalTick = false;
      while (start <= totalRange)
        {
        isFinalTick = (start + ScaleBar.SectorRange > totalRange);
        
        string str = FormatLabel(start);
        // LabelEveryTick labels every boundary; any other option labels only the first and the
        // final one.
        bool showLabel = (LabellingOptions == ScaleBarSegmentLabelsOptions.LabelEveryTick || (isFirstTick || isFinalTick));
        if (showLabel)
          {
          e.Graphics.DrawString(str, Font, TextBrush, pnt, format);

          if (isFinalTick && ShowUnit)
            {
            // The unit starts half the measured label width right of the label's center, which is
            // its right edge, and is drawn left-aligned; center alignment is restored for the
            // labels that follow.
            SizeF sz = e.Graphics.MeasureString(str, Font);
            // move to left-center - which is like center, but using only half of the width of the label:
            var unitPos = new PointF(pnt.X + sz.Width*0.5f, pnt.Y);
            format.Alignment = StringAlignment.Near;
            e.Graphics.DrawString(UnitString, Font, TextBrush, unitPos, format);
            format.Alignment = StringAlignment.Center;
            }
          }

        pnt.X += fSectorRangeCoordWidth;
        // The label value steps in the bar's unit while pnt steps in coordinates, so both advance
        // one sector per pass.
        start += ScaleBar.SectorRange;
        isFirstTick = false;
        }
      }

    #region Xml-Persistierung

    /// <summary>
    /// Schreibt die MassstabEigenschaften in dem aktuellen Element.
    /// </summary>
    public override void WriteXml (XmlWriter writer)
      {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteAttributeString("ShowUnit", ShowUnit);
      helper.WriteEnumValue<ScaleBarSegmentLabelsOptions>("LabellingOptions", LabellingOptions);
      helper.WriteBaseClass(base.WriteXml);
      helper.Write("TextBrush", this.TextBrush);
      helper.Write("Font", this.Font);
      }

    public override void ReadXml(XmlReader reader)
      {
      LTXmlReaderHelper helper =
        new LTXmlReaderHelper(reader);

      // ShowUnit and LabellingOptions are read as attributes with their current values passed in;
      // TextBrush and Font are applied through delayed callbacks.
      ShowUnit = helper.GetAttribute("ShowUnit", ShowUnit);
      LabellingOptions = helper.GetEnumValue<ScaleBarSegmentLabelsOptions>("LabellingOptions", LabellingOptions);
      helper.ReadDelayed("TextBrush", (Brush b) => this.TextBrush = b);
      helper.ReadDelayed("Font", (Font f) => this.Font = f);
      helper.ReadElements(base.ReadXml);
      }

    #endregion
    }
  }
