/*
 * Draws a map scale bar whose width follows a linked GeographicArea. Lengths are stored in meters,
 * shown in the chosen ScaleUnit, and turned into this element's drawing coordinates through the
 * map's transform and the element's inverse transform. Setting Master subscribes to the map's
 * scale-change event; that event, resizes, parent changes, range edits and Reproject all lead to
 * AdaptLocation, which rewrites the width of Location and raises LocationAdapted when the width
 * was off by more than half a percent. A re-entry counter keeps OnResize and AdaptLocation from
 * recursing into each other. internalDrawContent paints alternating blocks or tick strokes per
 * sector, and the XML methods persist the settings in unit form.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Graphics.Metric;
using TC = System.ComponentModel.TypeConverterAttribute;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  /// <summary>
  /// KartenMassstab
  /// </summary>
  [DefaultResourceClass(typeof(Properties.Resources))]
  public class ScaleBar : WindowlessContainer, ISubordinateComponent, IIconProvider
    {
    #region Private Felder

    /// <summary>
    /// Stored in meters whatever ScaleUnit is; the defaults give 100000 m in total and 20000 m per
    /// sector, so five sectors.
    /// </summary>
    private float m_displayRange = 100000f;
    private float m_sectorRange = 20000f;
    private ScaleUnit m_scaleUnit;
    private Color m_BlockColor = Color.Black;
    /// <summary>
    /// Starts as the shared Brushes.Black, which is never disposed; a SolidBrush created by the
    /// BlockColor setter is disposed when replaced or in Dispose.
    /// </summary>
    private Brush m_BlockBrush = Brushes.Black;
    private ScalebarDesigns m_design;
    private ScalebarStrokeStyles m_strokeStyle;

    /// <summary>
    /// Re-entry counter: while it is above zero, OnResize returns at once, so the Location writes
    /// made in OnResize and AdaptLocation don't start another round.
    /// </summary>
    private int m_nIgnoreResize;

    /// <summary>
    /// Map that supplies CoordinatesPerMeter and its transform; while null, the placeholder is
    /// drawn and MapMeterToThisKoord returns 1.
    /// </summary>
    private GeographicArea m_ga;
    #endregion
      public ScaleBar ()
      {
         Caption = "ScaleBar";
      }

    #region IDisposable Members

    /// <summary>
    /// Detaches from the map's event so the map no longer references this element, clears
    /// LocationAdapted subscribers, and disposes the block brush only if it is not the shared black
    /// one.
    /// </summary>
    public override void Dispose ()
      {
      if (m_ga != null)
        m_ga.MeasurementScaleChanged -= m_ga_MeasurementScaleChanged;
      LocationAdapted = null;
      if (m_BlockBrush != Brushes.Black)
        m_BlockBrush.Dispose ();
      m_BlockBrush = Brushes.Black;
      base.Dispose ();
      }

    #endregion

    /// <summary>
    /// Fuer einen Massstab haengt die Groessse und Position nur von den uebergeordneten Elementen ab.
    /// </summary>
    /// <value>
    /// <c>true</c> if [clip at location]; otherwise, <c>false</c>.
    /// </value>
    protected override bool ClipAtLocation
      {
      get { return false;}
      }

    [CategoryRes("Skala1")]
    [LTPropertyRes("GesamteBreite")]
    public float DisplayRange
      {
      // The getter converts stored meters to the unit and the setter converts back; with a unit
      // worth 1000 m, a stored 100000 reads as 100 and setting 50 stores 50000.
      get { return MeterToScaleUnit (m_displayRange);}
      set
        {
        m_displayRange = ScaleUnitToMeter (value);
        // AdaptLocation runs before the repaint so the new width is in place when the bar is
        // drawn.
        AdaptLocation();

        Invalidate ();
        }
      }

    /// <summary>
    /// Beschreibt die Groesse <c>eines</c> Segmentes, also nicht die Gesamtbreite des Massstabs.
    /// </summary>
    [CategoryRes("Skala1")]
    [LTPropertyRes("Sektorbreite")]
    public float SectorRange
      {
      get { return MeterToScaleUnit (m_sectorRange);}
      set
        {
        m_sectorRange = ScaleUnitToMeter (value);
        AdaptLocation();
        }
      }

    [CategoryRes("Skala1")]
    [LTPropertyRes("Einheit")]
    [TC (typeof(ScaleUnitTypeConverter))]
    public ScaleUnit ScaleUnit
      {
      get { return m_scaleUnit;}
      set
        {
        // Only the unit changes, not the stored meters, so the bar keeps its width while
        // DisplayRange and SectorRange read back as different numbers; the width needs no
        // AdaptLocation.
        RaisePropertyChanged ("ScaleUnit", m_scaleUnit, value);
        m_scaleUnit = value;
        Invalidate ();
        }
      }

    [CategoryRes("Skala1")]
    [LTPropertyRes("Design")]
    [TC (typeof(ScalebarDesignsConverter))]
    public ScalebarDesigns Design
      {
      get { return m_design;}
      set
        {
        RaisePropertyChanged ("Design", m_design, value);

        m_design = value;
        Invalidate ();
        }
      }

    [CategoryRes("Darstellung")]
    [LTPropertyRes("Balkenfarbe")]
    public Color BlockColor
      {
      get { return m_BlockColor;}
      set
        {
        // An equal color returns early so no new brush is made; otherwise the old brush is
        // disposed unless it is the shared static black brush.
        if (BlockColor == value) return;

        RaisePropertyChanged ("BlockColor", BlockColor, value);
        m_BlockColor = value;
        if (m_BlockBrush != Brushes.Black)
          m_BlockBrush.Dispose ();
        m_BlockBrush = new SolidBrush (value);
        Invalidate ();
        }
      }


    [CategoryRes("Skala1")]
    [LTPropertyRes("Darstellung der Zwischenstriche")]
    public ScalebarStrokeStyles StrokeStyle
      {
      get { return m_strokeStyle;}
      set
        {
        RaisePropertyChanged ("StrokeStyle", StrokeStyle, value);

        m_strokeStyle = value;

        Invalidate ();
        }
      }

    ///<summary>
    /// Rechnet einen Wert in der eingestellten Einheit in Meter um.
    /// </summary>
    protected float ScaleUnitToMeter (float m)
      {
        // Looks up the MetricUnit for the current ScaleUnit, with unlisted values falling back to
        // Meter, and converts the value from that unit to meters.
        MetricUnit unitFrom = m_scaleUnit.ToMetricUnit();
        float mMeter = m.ChangeUnit(unitFrom, MetricUnit.Meter);
        return mMeter;
      }

    protected float MeterToScaleUnit (float m)
      {
      // Divides by the meter value of one unit, found through ScaleUnitToMeter(1f), in double
      // precision; if one unit is 1000 m, 2500 m gives 2.5.
      return (float)((double) m / ScaleUnitToMeter (1f));
      }

    protected override void OnResize (ParallelogramF sizeOld, ParallelogramF sizeNew)
      {
      // Calls caused by the Location write below return here; the base runs first so the new size
      // is applied before AdaptLocation replaces the width.
      if (m_nIgnoreResize > 0) return;
      m_nIgnoreResize++;
      base.OnResize (sizeOld, sizeNew);
      AdaptLocation ();
      m_nIgnoreResize--;
      }

    protected override void OnParentChanged (WindowlessContainer oldParent, WindowlessContainer newParent)
      {
      // Recomputes the width once the base class has handled the new parent.
      base.OnParentChanged (oldParent, newParent);
      AdaptLocation ();
      }

    /// <summary>
    /// Wird aufgerufen, wenn die Groesse der Zeichnung angepasst wurde.
    /// </summary>
    protected internal event EventHandler LocationAdapted;

    protected override void AdaptLocation()
      {
        // Without a location, an inverse transform or a map there is nothing to map meters onto,
        // so the location is left alone.
        if ((Location == null) || (InverseCompositeTransform == null) || (Master == null))
        return;

      // Tolerance on the ratio of needed to current width: 101 against 100 gives |1.01 - 1| = 0.01
      // > 0.005, so LocationAdapted fires, while 100.3 against 100 does not.
      const float epsilon = 0.005f;
      float x = m_displayRange;
      float fNeededWidth = MapMeterToThisKoord (x);

      bool bNeedsChange =
        Math.Abs (Math.Abs (fNeededWidth/Location.Width) - 1) > epsilon;

      // Location is rewritten even within the tolerance; change events are held back during the
      // write and resumed in finally, and the counter stops OnResize from calling back into this
      // method.
      SuspendChangedEvent();
      try
        {
        m_nIgnoreResize++;
        Location = GetCorrectedLocation(Location);
        m_nIgnoreResize--;
        }
      finally
        {
        ResumeChangedEvent();
        }

      // Only a change beyond the tolerance is reported to LocationAdapted listeners.
      if (bNeedsChange)
        {
        if (LocationAdapted != null)
          LocationAdapted(this, EventArgs.Empty);
        }
      }

    /// <summary>
    /// Total bar length in this element's coordinates; ScaleBarSegmentLabels builds its own width
    /// from it.
    /// </summary>
    internal float DisplayRangeCoordWidth
      {
      get
          {
            return MapMeterToThisKoord(m_displayRange);
          }
      }

    /// <summary>
    /// Keeps everything of par except the width, which becomes the mapped display range; with a
    /// missing location, transform or map, par is returned as it is.
    /// </summary>
    public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
      {
        if ((Location == null) || (InverseCompositeTransform == null) || (Master == null))
          return par;

        // aendert nur die Breite
        float fDisplayRangeMapCoordWidth = DisplayRangeCoordWidth;

        ParallelogramF neu = (ParallelogramF) par.Clone ();
        neu.Width = fDisplayRangeMapCoordWidth;

        return neu;
      }

      /// <summary>
      /// Rechnet die gegebenen Kartenmeter in die Koordinaten um, welche in der Zeichnung dieses Elementes verwendet werden.
      /// So erhaelt man also Bildschirmabstaende fuer die angegebenen Kartenmeter.
      /// </summary>
      /// <param name="fMapMeter">Kartenmeter</param>
      protected virtual float MapMeterToThisKoord (float fMapMeter)
          {
            // Without a map every length maps to 1.
            if (m_ga == null)
              return 1f;

            // Builds a square at the origin with side CoordinatesPerMeter times the meters, takes
            // it through the map's composite transform and back through this element's inverse,
            // and reads off the width; 2 coordinates per meter and 500 m give a 1000 by 1000
            // square before transforming.
            RectangleF r = new RectangleF(0,0, (float) m_ga.CoordinatesPerMeter*fMapMeter, (float) m_ga.CoordinatesPerMeter*fMapMeter);
            Matrix tr = m_ga.CompositeTransform;
            r = r.TransformRect(tr);
            Matrix trInv = InverseCompositeTransform;
            r = r.TransformRect(trInv);
            return r.Width;
          }


    /// <summary>
    /// Setting a map moves the MeasurementScaleChanged subscription from the old map to the new
    /// one, so a previous map no longer triggers updates; the width is adapted and the bar
    /// repainted before subscribing.
    /// </summary>
    public GeographicArea Master
      {
      get { return m_ga;}
      set
        {
      // von der alten Map die Event-Behandlung entfernen
          if (m_ga != null)
            m_ga.MeasurementScaleChanged -= m_ga_MeasurementScaleChanged;

        m_ga= value;
          
            AdaptLocation();
            Invalidate();

            // neue Map die Event-Behandlung hinzufuegen
            if (m_ga != null)
              m_ga.MeasurementScaleChanged += m_ga_MeasurementScaleChanged;
        }
      }


      /// <summary>
      /// The width depends on the map's scale, so it is recomputed and the bar repainted.
      /// </summary>
      private void m_ga_MeasurementScaleChanged(object sender, EventArgs e)
      {
       AdaptLocation();
       Invalidate();

      }

    /// <summary>
    /// Recomputes the width against the map and repaints.
    /// </summary>
    internal void Reproject (BriveVik.Projection.Projection proj)
      {
        AdaptLocation ();
        Invalidate ();
      }

    /// <summary>
    /// One sector's length in this element's coordinates, the step of the drawing loop here and in
    /// ScaleBarSegmentLabels.
    /// </summary>
    internal float SectorRangeCoordWidth
      {
      get
          {
            return MapMeterToThisKoord(m_sectorRange);
          }
      }

    protected override void internalDrawContent (PaintArgs e)
      {
        // Without a map, a ControlLight placeholder with a prompt is drawn; the pixel font height
        // is a thirtieth of the bounds height, so 10 for a 300-high element.
        if (Master == null)
      {
        e.Graphics.Fill(Location, SystemBrushes.ControlLight);
        Font f = new Font ("MicrosoftSansSerif", Location.Bounds.Height/30, GraphicsUnit.Pixel);
        e.Graphics.DrawString (Properties.Resources.WaehlenSieEineKarte_Geklammert, f, SystemBrushes.WindowText, new PointF (Location.Bounds.Left, Location.Bounds.Top));
        f.Dispose ();
        return;
        }

        RectangleF r = Location.Bounds;

        // fSectorRange ist in MapMeters, fSectorRangeCoordWidth in Koords.
        float fSectorRangeCoordWidth = SectorRangeCoordWidth;

        // erstes ergibt sich aus Start + j*fSectorRange:
        int j = 0;

        // Inverse of the graphics transform's average scale; r3 is r grown by this amount on each
        // side so strokes on the outer edges are not clipped.
        float linewidth = 1 / e.Graphics.Transform.GetScaleAvg ();
        RectangleF r2 = new RectangleF(
          r.Left, r.Top, fSectorRangeCoordWidth, r.Height);
        RectangleF r3 = r;
        r3.Inflate (linewidth, linewidth);

        // A zero or negative step would never move r2 forward and the loop below would not end, so
        // nothing is drawn.
        if (m_sectorRange <= 0 || fSectorRangeCoordWidth == 0) return;

        Pen pen = new Pen (m_BlockBrush, 0f);

        // The clip is saved and narrowed to r3 so the last sector, which may reach past r.Right,
        // is cut at the bar's edge; Restore undoes it before the outer border.
        GraphicsState st = e.Graphics.Save ();
        e.Graphics.IntersectClip (r3);

        // float.MaxValue marks the block designs; the stroke designs get a horizontal line at the
        // center, bottom or top.
        float yIntersect = float.MaxValue;
        if (Design == ScalebarDesigns.CrossingStrokes)
          yIntersect = r.Center.Y;
        else if (Design == ScalebarDesigns.UpwardStrokes)
          yIntersect = r.Bottom;
        else if (Design == ScalebarDesigns.DownwardStrokes)
          yIntersect = r.Top;

        if (yIntersect != float.MaxValue)
          e.Graphics.DrawLine(pen, r.Left, yIntersect, r.Right, yIntersect);

        // Each pass handles sector j starting at r2.Left; width 100 and step 20 give sectors at 0,
        // 20, 40, 60 and 80, the last being final because 80 + 20 >= 100.
        bool bIsFinalTick = true;
        while (r2.Left < r.Right)
          {
              // ist das aktuelle Rechteck an der letzten Position der Einheit?
              bIsFinalTick = (r2.Left + fSectorRangeCoordWidth >= r.Right);

              // Malnummer j: erst schwarz, dann weisses Feld
              Brush brush;
              if (j%2 == 0) brush = m_BlockBrush;
              else brush = Brushes.White;

              if (yIntersect != float.MaxValue)
              {
                // Only the first sector draws a tick at its left edge, and every sector draws one
                // at its right edge, so each boundary gets exactly one tick.
                if (r2.Left == r.Left)
                  e.Graphics.DrawLine(pen, r2.Left, r.Top, r2.Left, r.Bottom);

                float yTop = r.Top;
                float yBottom = r.Bottom;

                // Intermediate ticks lose a third of the height on the side away from the
                // baseline: with height 30, crossing ticks run from 5 to 25, upward ticks from 10
                // down to the bottom, downward ticks from the top to 20.
                if (StrokeStyle == ScalebarStrokeStyles.ShortenIntermediate && !bIsFinalTick)
                  {
                  float shorten = (yBottom - yTop)/3;
                  if (Design == ScalebarDesigns.CrossingStrokes)
                    {
                    yTop += shorten / 2f;
                    yBottom -= shorten / 2f;
                    }
                  else if (Design == ScalebarDesigns.UpwardStrokes)
                    {
                    yTop += shorten;
                    }
                  else if (Design == ScalebarDesigns.DownwardStrokes)
                    {
                    yBottom -= shorten;
                    }
                  }

                e.Graphics.DrawLine(pen, r2.Right, yTop, r2.Right, yBottom);
              }
              else
                {
                // draw a filled rectangle
                if (Design == ScalebarDesigns.DoubleBlocks)
                  {
                  // draw two rectangles with the same style (black/white), each half width, one above another
                  RectangleF r4 = r2;
                  // The lower half takes the opposite color of the upper one, so neighbouring
                  // sectors form a checkerboard.
                  r4.Height /= 2;
                  e.Graphics.FillRectangle(brush, r4);
                  r4.Offset(0, r4.Height);
                  if (j%2 != 0)
                    brush = m_BlockBrush;
                  else
                    brush = Brushes.White;
                  e.Graphics.FillRectangle(brush, r4);
                  } 
                  else
                  e.Graphics.FillRectangle(brush, r2);
              }

              r2.X += fSectorRangeCoordWidth;
              j++;
            }
        e.Graphics.Restore (st);

        // Block designs get a rectangle around the whole bar, drawn after the clip is restored.
        if (Design != ScalebarDesigns.CrossingStrokes && Design != ScalebarDesigns.UpwardStrokes && Design != ScalebarDesigns.DownwardStrokes)
          // include outside borders
          e.Graphics.DrawRectangle(pen, r.Left, r.Top, r.Width, r.Height);

        pen.Dispose ();
        }

    #region Xml-Persistierung

    /// <summary>
    /// Schreibt die MassstabEigenschaften in dem aktuellen Element.
    /// </summary>
    public override void WriteXml (XmlWriter writer)
      {
      // ScaleUnit is written ahead of the ranges, which are written in that unit rather than in
      // meters.
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteEnumValue<ScaleUnit>("ScaleUnit", ScaleUnit);
      helper.WriteAttributeString("DisplayRange", DisplayRange);
      helper.WriteAttributeString("SectorRange", SectorRange);
      helper.WriteEnumValue<ScalebarStrokeStyles>("StrokeStyle", StrokeStyle);
      helper.WriteEnumValue<ScalebarDesigns>("Design", Design);
      helper.WriteBaseClass(base.WriteXml);
      // XmlWriter.WriteValue (Color) does not work:
      helper.Write("BlockColor", BlockColor);
    }

    public override void ReadXml(XmlReader reader)
      {
      // Existing children are removed before the stored state is read.
      Childs.Clear ();

      LTXmlReaderHelper helper =
        new LTXmlReaderHelper(reader);

      // ScaleUnit must be set before the ranges, because their setters convert the read numbers
      // from the current unit into meters; reading the ranges first would convert them with the
      // wrong unit.
      ScaleUnit = helper.GetEnumValue<ScaleUnit>("ScaleUnit");
      DisplayRange = helper.GetAttribute("DisplayRange", DisplayRange);
      SectorRange = helper.GetAttribute("SectorRange", SectorRange);
      StrokeStyle = helper.GetEnumValue<ScalebarStrokeStyles>("StrokeStyle", StrokeStyle);
      Design = helper.GetEnumValue<ScalebarDesigns>("Design");
      // XmlWriter.WriteValue (Color) does not work:
      helper.ReadDelayed("BlockColor", (Color c) => BlockColor = c);
      helper.ReadElements(base.ReadXml);
      }

    #endregion

    IImage IIconProvider.GetIcon (IconProviderArgs args)
      {
      // Uses the same static icon as Scale.
      return Scale.GetStaticIcon(args);
      }
    }
  }
