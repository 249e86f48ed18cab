/*
 * Draws a size legend for a one-dimensional chart by passing sample values, with optional given
 * sizes and labels, to the chart's PaintChartSizeContour. It records each drawn region for hit
 * testing and highlighting. GetChartSizeLegendParams collects the component's settings into one
 * parameter object. PreferredSize runs that object in calc-only mode on a desktop graphics to
 * measure the legend, and GetCorrectedLocation applies the measured size while keeping the pivot.
 * internalDrawContent runs the same path with drawing enabled, then pairs each drawn region with a
 * hit info built from its sample value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
using ControlBehaviour = BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    [System.Drawing.ToolboxBitmap(typeof(Rect), "Resources.Rechteck.png")]
    public partial class DiagramSizes : WindowlessComponent, ISubordinateComponent, ILegendEntryHitInfo, IHighlightableRegions
    {
        #region private attributes
        private Charts.BaseOneDimChart m_chart;
        bool m_bUseGivenSizes;

        bool m_bShowBeschriftungNull;
        Color m_textColor;
        #endregion

        /// <summary>
        /// Registers the type once with the property spec description provider before any instance
        /// is used.
        /// </summary>
        static DiagramSizes()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramSizes));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagramSizes()
        {
            Caption = WindowlessControls_Resources.Diagrammgroessentableau;
            Border = new Pen(Color.Black);
            Border.Alignment = PenAlignment.Inset;
        }

        /// <summary>
        /// Bewegung beim Verschieben in Klartext.
        /// </summary>
        public override ControlBehaviour.MoveMode MoveMode
        {
            get
            {
                return (ControlBehaviour.MoveMode)(ControlBehaviour.MoveMode.MoveLocation);
            }
        }

        public Charts.BaseOneDimChart Chart
        {
            get
            {
                return m_chart;
            }
            set
            {
                m_chart = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Called once per drawn sample value to build its hit info. Null results are skipped, and
        /// when no callback is set no hit regions are recorded.
        /// </summary>
        public CreateHitInfoFunction CreateHitInfo { get; set; }

        private List<double> m_sampleValues = new List<double>();

        /// <summary>
        /// Returns the live list. Edits made through it do not call Invalidate here; the next paint
        /// or measurement reads them.
        /// </summary>
        public List<double> SampleValues
        {
            get
            {
                return m_sampleValues;
            }
        }

        private List<float> m_sampleSizes = new List<float>();

        /// <summary>
        /// User-definable sizes (only used when UseGivenSizes is true)
        /// </summary>
        public List<float> SampleSizes
        {
            get
            {
                return m_sampleSizes;
            }
        }

        private List<string> m_sampleLabels = new List<string>();

        /// <summary>
        /// Diagrammbeschriftung bzw. Datenwerte
        /// </summary>
        public List<string> SampleLabels
        {
            get
            {
                return m_sampleLabels;
            }
        }

        public bool UseGivenSizes
        {
            get
            {
                return m_bUseGivenSizes;
            }
            set
            {
                m_bUseGivenSizes = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Flag, ob die Beschriftungen auch für Null Dateneinträge dargestellt werden sollen
        /// </summary>
        public bool ShowBeschriftungNull
        {
            get
            {
                return m_bShowBeschriftungNull;
            }
            set
            {
                m_bShowBeschriftungNull = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The answer comes from the given chart, not from this component.
        /// </summary>
        public static bool ShowBeschriftungNullPropertyHasEffect(IMultiChart mc)
        {
            return mc.ShowNullLabelPropertyHasEffect();
        }

        private string m_labelSuffix = "";
        public string LabelSuffix
        {
            get
            {
                return m_labelSuffix;
            }
            set
            {
                m_labelSuffix = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Default label font is Segoe UI at size 10.
        /// </summary>
        BriveVik.Drawing.Font drawFont = new BriveVik.Drawing.Font(BriveVik.Drawing.FontFamily.GenericSegoeUI, 10);

        public BriveVik.Drawing.Font Font
        {
            get
            {
                return drawFont;
            }
            set
            {
                drawFont = value;
                Invalidate();
            }
        }

        BriveVik.Drawing.Brush brushDiagrams = DiagramLegendDefaults.DefaultNeutralBrush;

        public BriveVik.Drawing.Brush Brush
        {
            get
            {
                return brushDiagrams;
            }
            set
            {
                brushDiagrams = value;
                Invalidate();
            }
        }

        public BriveVik.Drawing.Color TextColor
        {
            get
            {
                return m_textColor;
            }
            set
            {
                m_textColor = value;
            }
        }

        #region Component's Overrides

        /// <summary>
        /// AdaptLocation can assign Location, which resizes again. The flag makes that nested
        /// OnResize skip its own AdaptLocation.
        /// </summary>
        bool m_bInResize;

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);

            if (m_bInResize)
            {
                return;
            }

            m_bInResize = true;

            AdaptLocation();

            m_bInResize = false;
        }

        public override BriveVik.Drawing.Drawing2D.ParallelogramF GetCorrectedLocation(BriveVik.Drawing.Drawing2D.ParallelogramF par)
        {
            // Without a control or measurement target the legend cannot be measured, so the
            // location is returned unchanged.
            if (Control == null || Control.MeasurementTarget == null)
            {
                return par;
            }

            ParallelogramF objResPar = (ParallelogramF)par.Clone();
            PointF fptPivot = objResPar.Pivot;

            SizeF fptChartSize = PreferredSize;
            // When ResizeLocation is chosen and a nonlinear size logic is set, each measured side
            // is passed through that logic. Without graphics it receives a null graphics argument.
            if (NonlinearGraphicScaleSizingBehaviour == NonlinearGraphicScaleSizingBehaviours.ResizeLocation && ObjNonlinearSizeLogic != null)
            {
                fptChartSize = new SizeF(ObjNonlinearSizeLogic.GetSize(null, fptChartSize.Width), ObjNonlinearSizeLogic.GetSize(null, fptChartSize.Height));
            }
            objResPar.Width = fptChartSize.Width;
            objResPar.Height = fptChartSize.Height;
            // Size and pivot are set on a clone, so the result keeps the caller's pivot. A legend
            // measured as 3 by 1.5 around pivot (10,10) stays centered at (10,10).
            objResPar.Pivot = fptPivot;
            return objResPar;
        }

        private ChartSizeLegendParams GetChartSizeLegendParams(BriveVik.Drawing.IGraphics g, PointF fptCenter)
        {
            ChartSizeLegendParams retVal = new ChartSizeLegendParams();
            retVal.Graphics = g;
            // The pen takes the chart's border pen color when a chart and border pen exist and
            // that color has nonzero alpha; otherwise it takes TextColor. Its width is 0.
            retVal.Pen = new BriveVik.Drawing.Pen((m_chart?.BorderPen?.Color.A ?? 0) == 0 ? TextColor : m_chart.BorderPen.Color, 0);
            retVal.Values = m_sampleValues.ToArray();
            // With 3 sample values and only 2 sizes, no sizes are passed and the chart chooses the
            // sizes itself.
            if (UseGivenSizes && m_sampleValues.Count == m_sampleSizes.Count)
            {
                retVal.Sizes = m_sampleSizes.ToArray();
            }
            if (m_sampleLabels != null)
            {
                retVal.Labels = m_sampleLabels.ToArray();
            }
            retVal.LabelSuffix = LabelSuffix;
            retVal.Font = drawFont;
            retVal.ShowNullLabel = ShowBeschriftungNull;
            retVal.TextColor = TextColor;
            retVal.Center = fptCenter;
            retVal.Brush = Brush;
            return retVal;
        }

        private SizeF PreferredSize
        {
            get
            {
                // Measurement uses a desktop graphics, given the composite transform when a
                // control is attached, so the measured size follows the same transform.
                BriveVik.Drawing.IGraphics g = Desktop.GetGraphics();
                if (Control != null)
                {
                    g.Transform = CompositeTransform;
                }

                ChartSizeLegendParams clsParams = GetChartSizeLegendParams(g, Location.Pivot);
                clsParams.CalcOnly = true;

                // A temporary SimplePie stands in when no chart is set, so a size can still be
                // measured.
                Charts.BaseOneDimChart chart = m_chart ?? new SimplePie();

                RectangleF rect = InternalDrawChartAdaptScale(chart, clsParams);
                g.Dispose();

                return rect.Size;
            }
        }

        /// <summary>
        /// #969559 - Chart mit Mittelpunkt am unteren Rand platzieren
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="clsParams"></param>
        /// <returns></returns>
        private RectangleF InternalDrawChartAdaptScale(BaseOneDimChart chart, ChartSizeLegendParams clsParams)
        {
            VerticalCenterOptions verticalCenterOrg = VerticalCenterOptions.CenterOnCenter;
            // Bar charts are switched to center on their null line for the legend; their original
            // setting is remembered for the restore in finally.
            if (chart is BaseBar baseBar)
            {
                verticalCenterOrg = baseBar.VerticalCenter;
                baseBar.VerticalCenter = VerticalCenterOptions.CenterOnNullline;
            }

            float fWorldPerCm = LayoutMetric.WorldPerUnit(BriveVik.Common.Graphics.Metric.MetricUnit.Cm_);
            // Chart sizes are multiplied by world units per cm for the contour. The finally block
            // divides them back, so with 2 units per cm sizes are doubled while painting and
            // halved again even if painting throws.
            chart.ScaleSizes(fWorldPerCm);
            try
            {
                RectangleF ret = chart.PaintChartSizeContour(clsParams);
                return ret;
            }
            finally
            {
                chart.ScaleSizes(1 / fWorldPerCm);

                // Change back to original setting
                if (chart is BaseBar baseBarOrg)
                {
                    baseBarOrg.VerticalCenter = verticalCenterOrg;
                }
            }
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            // Hit regions are cleared on every paint, so regions from an earlier layout are gone
            // even when no chart is set.
            EntryHitInfoManager.Clear();
            if (m_chart == null)
            {
                return;
            }

            PointF ptCenter = Location.Pivot;

            // The the original transforms
            IGraphicsStateEx origState = GraphicsStateHelper.SaveTransform(e.Graphics);

            try
            {
                ChartSizeLegendParams clsParams = GetChartSizeLegendParams(e.Graphics, ptCenter);
                // Same parameters as in PreferredSize, but here the contour is actually drawn and
                // the drawn regions are returned.
                clsParams.CalcOnly = false;

                InternalDrawChartAdaptScale(m_chart, clsParams);

                // Regions are used only when there is exactly one per sample value, so index n
                // pairs region n with value n.
                if (clsParams.OutDrawnRegions != null && clsParams.OutDrawnRegions.Length == clsParams.Values.Length && CreateHitInfo != null)
                {
                    for (int n = 0; n < clsParams.OutDrawnRegions.Length; n++)
                    {
                        LegendBuilderHitInfo info = CreateHitInfo(clsParams.Values[n]);
                        if (info != null)
                        {
                            EntryHitInfoManager.Add(clsParams.OutDrawnRegions[n], info);
                        }
                    }
                }
            }
            finally
            {
                // The saved transform is restored even if drawing throws, so later components are
                // not drawn with this legend's transform.
                GraphicsStateHelper.RestoreTransform(e.Graphics, origState);
            }
        }

        /// <inheritdoc />
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper objWriter = new LTXmlWriterHelper(writer);

            objWriter.WriteBaseClass(base.WriteXml);
        }

        /// <inheritdoc />
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper objReader = new LTXmlReaderHelper(reader);

            objReader.ReadElements(base.ReadXml);
        }

        public TypeConverter TypeConverter { get; set; }

        #endregion

        /// <summary>
        /// The hit info manager is created on first use and shared by painting, hit testing and
        /// highlighting.
        /// </summary>
        private EntryHitInfoManager EntryHitInfoManager => _hitInfoMgr ?? (_hitInfoMgr = new EntryHitInfoManager());

        /// <summary>
        /// Answers point queries from the regions recorded during the last paint.
        /// </summary>
        LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
        {
            LegendBuilderHitInfo retValue = EntryHitInfoManager.GetHitInfo(pt);
            return retValue;
        }

        /// <summary>
        /// Highlightable regions come from the same manager, so they match the regions from the
        /// last paint.
        /// </summary>
        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            IEnumerable<IHighlightableRegion> retValue = ((IHighlightableRegions)EntryHitInfoManager).GetHighlightableRegions();
            return retValue;
        }

        private EntryHitInfoManager _hitInfoMgr;
    }
}
