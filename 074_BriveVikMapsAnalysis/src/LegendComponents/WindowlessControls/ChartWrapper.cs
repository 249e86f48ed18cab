using System;
using System.Collections.Generic;
using BriveVik.Charts;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using Matrix = BriveVik.Drawing.Drawing2D.Matrix;
using ControlBehaviour = BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;

/// <summary>
///     Wraps a chart for the use as a component
/// </summary>
internal class ChartWrapper : WindowlessComponent, IFixableLocation, ISubordinateComponent, INonlinearGraphicScaleDependentElement, ILegendEntryHitInfo, IHighlightableRegions
{
    private BaseOneDimChart m_chart;
    private double?[] m_daten;

    private bool m_bInResize;

    private INonlinearGraphicScaleDependentSizeLogic m_objNonlinearSizeLogic;

    static ChartWrapper()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(ChartWrapper));
    }

    /// <summary>
    ///     Determines how the ChartWrapper should be resized in non-linear map geometry situations
    /// </summary>
    public NonlinearGraphicScaleSizingBehaviours NonlinearGraphicScaleSizingBehaviour { get; set; } = NonlinearGraphicScaleSizingBehaviours.ResizeLocation;

    /// <summary>
    ///     Constructor
    /// </summary>
    public ChartWrapper()
    {
        Caption = WindowlessControls_Resources.Diagramm;
        Border = new Pen(Color.Black);
        Border.Alignment = PenAlignment.Inset;
    }

    /// <summary>
    ///     Bewegung beim Verschieben in Klartext.
    /// </summary>
    public override ControlBehaviour.MoveMode MoveMode => ControlBehaviour.MoveMode.MoveLocation;

    /// <summary>
    ///     Das Chart, dessen Geometrie aktualisiert wird
    /// </summary>
    public BaseOneDimChart Chart
    {
        get => m_chart;
        set
        {
            m_chart = value;
            Invalidate();
        }
    }

    /// <summary>
    ///     Die vorberechneten aggregierten Daten für das Chart
    /// </summary>
    public double?[] AggregatedData
    {
        get => m_daten;
        set
        {
            m_daten = value;
            Invalidate();
        }
    }

    /// <inheritdoc />
    protected override void internalDrawBorder(PaintArgs e)
    {
    }

    /// <inheritdoc />
    protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
    {
        base.OnResize(sizeOld, sizeNew);

        // OnResize can fire again while AdaptLocation sets Location; the flag stops that nested
        // call from adapting again and recursing.
        if (m_bInResize)
        {
            return;
        }

        m_bInResize = true;

        AdaptLocation();

        m_bInResize = false;
    }

    /// <inheritdoc />
    public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
    {
        // Without a host control, a measurement target or a chart there is nothing to measure, so
        // the requested location is returned unchanged.
        if (Control == null || Control.MeasurementTarget == null || m_chart == null)
        {
            return par;
        }

        ParallelogramF objResPar = (ParallelogramF)par.Clone();
        PointF fptPivot = objResPar.Pivot;

        SizeF fptChartSize = PreferredSize;
        // Only ResizeLocation lets the nonlinear logic scale the frame; other behaviours keep the
        // plain chart size here.
        if (NonlinearGraphicScaleSizingBehaviour == NonlinearGraphicScaleSizingBehaviours.ResizeLocation && m_objNonlinearSizeLogic != null)
        {
            fptChartSize.Width = m_objNonlinearSizeLogic.GetSize(null, fptChartSize.Width);
            fptChartSize.Height = m_objNonlinearSizeLogic.GetSize(null, fptChartSize.Height);
        }

        // Sizes are clamped to 0.01 cm so an empty or collapsed chart never yields a zero-sized
        // location.
        float width = Math.Max(fptChartSize.Width, .01f);
        float height = Math.Max(fptChartSize.Height, .01f);
        float fCoordPerCm = LayoutMetricHelper.GetCoordsPerCm(this);
        // Chart size is in cm; it is converted to layout coordinates plus 5% margin, e.g. 2 cm at
        // 100 coords/cm gives 210.
        objResPar.Width = width * fCoordPerCm * 1.05f;
        objResPar.Height = height * fCoordPerCm * 1.05f;
        // Setting Width and Height can move the pivot, so the original pivot is put back to keep
        // the chart anchored in place.
        objResPar.Pivot = fptPivot;
        return objResPar;
    }

    private SizeF PreferredSize => GetChartOutputBounds(true, PointF.Empty).Size;

    /// <summary>
    /// Returns the chart's extent around ptCenter; bExact measures real drawn output, otherwise the
    /// chart's own computed rectangle is used.
    /// </summary>
    private RectangleF GetChartOutputBounds(bool bExact, PointF ptCenter, BaseOneDimChart chart = null)
    {
        if (chart == null)
        {
            chart = Chart;
        }

        // With no aggregated data the size is empty, so GetCorrectedLocation falls back to the
        // 0.01 cm minimum.
        if (AggregatedData == null)
        {
            return RectangleF.Empty;
        }

        if (!bExact)
        {
            RectangleF retVal = chart.PaintChart(null, ptCenter, AggregatedData, PaintChartAspects.All);
            return retVal;
        }

        // The chart is drawn into a throwaway metafile so its true ink bounds can be read back,
        // including parts the computed rectangle may miss.
        var imf = ((IHasDrawingFactory)Control).DrawingFactory.CreateMetafile(Drawing.Imaging.EmfType.EmfOnly);

        // Wir nehmen mal 1000 als Skalierungsfaktor, damit möglichst mehr Achsendezimalstellen landen
        float skaleGr = 1000;

        using (IGraphics g = imf.CreateGraphics())
        {
            g.PageUnit = GraphicsUnit.Pixel;
            // Drawing at 1000x and scaling the bounds back by 1/1000 keeps fractional extents that
            // pixel rounding would otherwise lose.
            g.ScaleTransform(skaleGr, skaleGr);
            chart.PaintChart(g, PointF.Empty, AggregatedData, PaintChartAspects.All);
        }

        GraphicsUnit eUnit = GraphicsUnit.Pixel;
        RectangleF bounds = imf.GetBounds(ref eUnit);
        // Undoes the 1000x drawing scale so bounds are back in chart units before moving them to
        // ptCenter.
        bounds = bounds.TransformRect(Matrix.Scaling(1 / skaleGr, 1 / skaleGr));
        bounds.Offset(ptCenter);
        imf.Dispose();
        return bounds;
    }

    /// <summary>
    ///     Component to apply non-lineare graphic scales
    /// </summary>
    public INonlinearGraphicScaleDependentSizeLogic ObjNonlinearSizeLogic
    {
        get => m_objNonlinearSizeLogic;
        set => m_objNonlinearSizeLogic = value;
    }

    /// <summary>
    ///     When true, the FixLocation method will be called during moving.
    /// </summary>
    public bool FixLocation { get; set; }

    /// <summary>
    /// Factor 1 means no nonlinear scaling; it also applies when no graphics is given, e.g. during
    /// measuring.
    /// </summary>
    private float GetNonlinearSizeFactor(IGraphics g)
    {
        if (ObjNonlinearSizeLogic == null || g == null)
        {
            return 1;
        }

        return ObjNonlinearSizeLogic.GetSize(g, 1);
    }

    /// <summary>
    ///     Gets a matrix that maps the map to the output Graphics object
    /// </summary>
    /// <param name="fpt">Location (must be in relative mode
    /// coordinates beginning at 0,0 - no map alignment offset is applied!)</param>
    /// <param name="g">The output graphics (may be null)</param>
    /// <returns></returns>
    protected Matrix GetDrawObjectMatrix(PointF fpt, IGraphics g)
    {
        float fCoordsPerCm = LayoutMetricHelper.GetCoordsPerCm(this);
        fCoordsPerCm *= GetNonlinearSizeFactor(g);

        Matrix ret = new Matrix();
        // Scaling about fpt keeps the pivot fixed while chart units (cm) become layout
        // coordinates.
        ret.ScaleAt(fCoordsPerCm, fCoordsPerCm, fpt);
        return ret;
    }

    /// <inheritdoc />
    protected override void internalDrawContent(PaintArgs e)
    {
        // Hit infos are rebuilt on every paint; this chart adds none, so hit tests never report an
        // entry.
        EntryHitInfoManager.Clear();

        if (Chart == null)
        {
            return;
        }

        // A copy of the pivot; the offset correction below does not move Location.
        PointF fptCenter = Location.Pivot;

        // The the original transforms
        IGraphicsStateEx origState = GraphicsStateHelper.SaveTransform(e.Graphics);

        try
        {
            Matrix mat = GetDrawObjectMatrix(fptCenter, e.Graphics);
            e.Graphics.MultiplyTransform(mat);

            // Neither the inverse matrix nor the scale below is used further in this method.
            Matrix matInverseLayoutTransform = mat.Inverted();

            // To keep chart parts at constant sizes, resize all parts along the inversely scaled Y axis
            float scale = 1.0f / Math.Abs(mat.Elements[0]);

            // Auffinden des Mittelpunktes

            // 1) Nachsehen, wieviel an den Außenmaßen verschoben wird
            // relativ zum Mittelpunkt des Zeichenbereichs

            // Calculate the Chart position
            RectangleF objChartBounds = GetChartOutputBounds(true, fptCenter);
            PointF fptCenterOuter = objChartBounds.GetCenter();
            // The drawn bounds need not be centered on the pivot; the offset is how far their
            // center lies from it, e.g. bounds centered at (5,3) for pivot (4,3) give (1,0).
            SizeF szfOffset = new SizeF(fptCenterOuter.X - fptCenter.X, fptCenterOuter.Y - fptCenter.Y);

            // Berechnetes Offset ausgleichen, indem der Mittelpunkt in die
            // entgegengesetzte Richtung gelegt wird.
            fptCenter.X -= szfOffset.Width;
            fptCenter.Y -= szfOffset.Height;

            // Minimales Rechteck bestimmen
            RectangleF rectUsed = Chart.PaintChart(e.Graphics, fptCenter, AggregatedData);
        }
        finally
        {
            // Restored in finally so the caller's transform survives a failing chart paint.
            GraphicsStateHelper.RestoreTransform(e.Graphics, origState);
        }
    }

    /// <inheritdoc />
    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        LTXmlWriterHelper component = new LTXmlWriterHelper(writer);
        component.WriteBaseClass(base.WriteXml);
    }

    /// <inheritdoc />
    public override void ReadXml(System.Xml.XmlReader reader)
    {
        var component = new LTXmlReaderHelper(reader);
        component.ReadElements(base.ReadXml);
    }



    /// <summary>
    /// Created lazily on first use and then reused for all hit tests and highlight queries.
    /// </summary>
    private EntryHitInfoManager EntryHitInfoManager => _hitInfoMgr ?? (_hitInfoMgr = new EntryHitInfoManager());

    LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
    {
        LegendBuilderHitInfo retValue = EntryHitInfoManager.GetHitInfo(pt);
        return retValue;
    }

    IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
    {
        IEnumerable<IHighlightableRegion> retValue = ((IHighlightableRegions)EntryHitInfoManager).GetHighlightableRegions();
        return retValue;
    }

    private EntryHitInfoManager _hitInfoMgr;
}
