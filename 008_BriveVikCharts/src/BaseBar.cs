/*
 * Defines an abstract base for bar charts that holds the orientation, bar width, label angle,
 * vertical centering and shading settings. It draws a bar-size legend and persists these settings
 * as XML attributes. PaintChartSizeContour makes two passes over the legend values: the first
 * measures visible bars and labels to size the enclosing rectangle, the second rotates the
 * graphics by the orientation angle and draws bars right to left with labels and a zero line. Most
 * setters raise changing/changed notifications only when the value differs, while ReadXml writes
 * the fields directly. A type converter pairs the two vertical-center options with display texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Charts.Internal;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using TextAngleEditor = BriveVik.Common.Controls.TypeEditors.TextAngleEditor;

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof(Charts))]
    public abstract class BaseBar : BaseOneDimChart
    {
        #region Fields

        /// <summary>
        /// Starts as Vertical; ReadXml also falls back to Vertical when the attribute is missing.
        /// </summary>
        Orientation m_orientierung = Orientation.Vertical;

        /// <summary>
        /// Backs AllowUserChangeOrientation, which the Orientation grid attribute names as its
        /// Condition.
        /// </summary>
        private bool m_boolAllowChangeOrientation = true;

        /// <summary>
        /// Width of one bar. PaintChartSizeContour uses it for bar rectangles and separator
        /// spacing, and ScaleSizes multiplies it.
        /// </summary>
        protected float m_fBreite = AssemblyGlobalProperties.DefaultBarWidth;

        /// <summary>
        /// A new instance centers on the null line. An object read from XML without a
        /// VerticalCenter attribute gets CenterOnCenter instead.
        /// </summary>
        private VerticalCenterOptions m_verticalCenterOptions = VerticalCenterOptions.CenterOnNullline;

        /// <summary>
        /// Holds the negation of LabelsAngle, so setting the property to 30 stores -30.
        /// DrawBarLabel and the XML methods use this stored form directly.
        /// </summary>
        private float m_labelsAngle = 0;
        private bool m_bUseShading = false;

        #endregion

        #region Overrides

        /// <summary>
        /// Unlike the other settings, this setter raises no change notifications.
        /// </summary>
        public bool AllowUserChangeOrientation
        {
            get { return m_boolAllowChangeOrientation; }
            set { m_boolAllowChangeOrientation = value; }
        }

        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("Orientierung", Condition = "AllowUserChangeOrientation", Order = 3)]
        public virtual Orientation Orientation
        {
            get { return m_orientierung; }
            set
            {
                // Returning on an equal value keeps listeners from seeing notifications for a
                // no-op assignment.
                if (m_orientierung == value)
                {
                    return;
                }
                RaisePropertyChangingEvent("Orientation");
                m_orientierung = value;
                RaisePropertyChangedEvent("Orientation");
            }
        }

        /// <summary>
        /// Bars always let the user change value scaling.
        /// </summary>
        public override bool AllowUserChangeValueScalingOp()
        {
            return true;
        }

        [CategoryRes("Datenbeschriftung", 2)]
        [LTPropertyRes("Winkel", Order = 39, Condition = "ShowLabellingProperties")]
        [TypeConverter(typeof(TextAngleEnumConverter))]
        [Editor(typeof(TextAngleEditor), typeof(LTTypeEditor))]
        public virtual float LabelsAngle
        {
            // Negates on the way out, so a value set to 45 is stored as -45 and read back as 45.
            get { return -m_labelsAngle; }
            set
            {
                // Compares against the negated input because the field holds the negated angle.
                if (m_labelsAngle == -value)
                {
                    return;
                }
                RaisePropertyChangingEvent("LabelsAngle");
                m_labelsAngle = -value;
                RaisePropertyChangedEvent("LabelsAngle");
            }
        }

        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("Breite", Order = 4)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public float BarWidth
        {
            get
            {
                return m_fBreite;
            }
            set
            {
                // Exact float comparison, so any tiny difference still raises both notifications.
                if (m_fBreite == value)
                {
                    return;
                }
                RaisePropertyChangingEvent("BarWidth");
                m_fBreite = value;
                RaisePropertyChangedEvent("BarWidth");
            }
        }

        /// <summary>
        /// Indiziert, dass eine Säule für einen bestimmten Wert nicht gezeichnet werden soll.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool HideBar(double value)
        {
            // By default no value is hidden. Hidden bars are skipped when the legend is measured
            // and get an empty drawn region.
            return false;
        }

        public bool UseShading
        {
            get { return m_bUseShading; }
            set
            {
                if (m_bUseShading == value)
                {
                    return;
                }
                RaisePropertyChangingEvent("UseShading");
                m_bUseShading = value;
                RaisePropertyChangedEvent("UseShading");
            }
        }

        /// <summary>
        /// Constant value named as the display Condition of _UseShadingUserEdit.
        /// </summary>
        public int ShowUseShading
        {
            get
            {
                return 1;
            }
        }

        [CategoryRes("Schatten", 0)]
        [LTPropertyRes("DreiDimEffekt", Order = 20, Condition = "ShowUseShading")]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool _UseShadingUserEdit
        {
            get { return UseShading; }
            set
            {
                // When AllowUserChangeShading rejects moving from the current to the new value,
                // the edit is dropped without any notification.
                if (!AllowUserChangeShading(UseShading, value))
                {
                    return;
                }
                UseShading = value;
            }
        }

        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("ZentrierenAuf", Order = 12)]
        [TypeConverter(typeof(VerticalCenterOptionsConverter))]
        public VerticalCenterOptions VerticalCenter
        {
            get
            {
                return m_verticalCenterOptions;
            }
            set
            {
                if (m_verticalCenterOptions == value)
                {
                    return;
                }
                RaisePropertyChangingEvent("VerticalCenter");
                m_verticalCenterOptions = value;
                RaisePropertyChangedEvent("VerticalCenter");
            }
        }

        /// <summary>
        /// Bars always size themselves over the min-max interval of the data.
        /// </summary>
        public override BaseOneDimChart.CalcSizeMode ChartCalcSizeMode
        {
            get { return BaseOneDimChart.CalcSizeMode.MinMaxInterval; }
        }

        /// <summary>
        /// Override the GetNormalizedValue to do modifications to got-values.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        protected virtual double GetNormalizedValue(double d)
        {
            // Identity by default. Legend sizes and the null-line label both pass through this
            // hook.
            return d;
        }

        /// <summary>
        /// Returns the smallest and largest data value. For example, values 4, -1 and 2 give -1 and
        /// 4. Data that yields no doubles produces 0 for both ends.
        /// </summary>
        public override ChartSizeSampleMinMaxValues GetChartSizeSampleMinMaxValues(double?[] daten)
        {
            ChartSizeSampleMinMaxValues res = new ChartSizeSampleMinMaxValues();
            IEnumerable<double> values = NullableDoubleConverter.ToDoubles(daten);
            // Guards against computing a minimum and maximum over an empty sequence.
            if(values.Count() == 0)
            {
                res.SmallestChartValue = 0;
                res.LargestChartValue = 0;
                return res;
            }
            res.SmallestChartValue = NullableDoubleConverter.ToDouble(Minimum.CalcMinimum(values));
            res.LargestChartValue = NullableDoubleConverter.ToDouble(Maximum.CalcMaximum(values));
            return res;
        }

        /// <summary>
        /// Draws a legend of sample bars around cslParmas.Center, or only computes its bounds. The
        /// returned rectangle is the full area in unrotated form. When drawing happens,
        /// OutDrawnRegions receives one rectangle per value in value order.
        /// </summary>
        public override RectangleF PaintChartSizeContour(ChartSizeLegendParams cslParmas)
        {
            float fBarCenterHeight = 0;
            float fLabelWidth = 0;
            IGraphics grfc = cslParmas.Graphics;

            // Clones the shared GenericTypographic format before changing it and disposes the
            // clone on both return paths. Labels are right-aligned and vertically centered, with
            // LineLimit cleared.
            StringFormat sfgeneric = (StringFormat)StringFormat.GenericTypographic.Clone();
            sfgeneric.LineAlignment = StringAlignment.Center;
            sfgeneric.Alignment = StringAlignment.Far;
            sfgeneric.FormatFlags = sfgeneric.FormatFlags & ~StringFormatFlags.LineLimit;

            List<RectangleF> drawnRegions = new List<RectangleF>();
            float fMaxPositiveHeight = 0;
            float fMaxNegativeHeight = 0;

            // By default a bar length comes from the value normalized, scaled and converted to a
            // raw size.
            SizeCalculationDelegate getSize = (_n) =>
            {
                return this.CalcSizeRaw(this.ScaleValue(this.GetNormalizedValue(cslParmas.Values[_n])));
            };

            // Caller-supplied sizes replace the computed lengths for both the measuring and the
            // drawing pass.
            if(cslParmas.UseGivenSizes())
            {
                getSize = (_n) =>
                {
                    return cslParmas.Sizes[_n];
                };
            }

            // The measuring pass tracks the tallest bar above and below the baseline separately. A
            // length of zero lands in the negative branch and changes nothing.
            for (int n  = 0; n < cslParmas.Values.Length; n++)
            {
                if (!this.HideBar(cslParmas.Values[n]))
                {
                    float fLength = getSize(n);
                    if (fLength > 0)
                    {
                        fMaxPositiveHeight = System.Math.Max(fMaxPositiveHeight, fLength);
                    }
                    else
                    {
                        fMaxNegativeHeight = System.Math.Max(fMaxNegativeHeight, System.Math.Abs(fLength));
                    }
                    //maximale Breite für die Werte bestimmen
                    String label = cslParmas.GetOutputString(this.FormatSetting, cslParmas.Values[n]);
                    fLabelWidth = System.Math.Max(fLabelWidth, grfc.MeasureString(label, cslParmas.Font).Width);
                }
            }
            // Example: lengths 3, -1 and 2 give 3 above plus 1 below, so 4.
            fBarCenterHeight = fMaxPositiveHeight + fMaxNegativeHeight;

            // Separators are half a bar wide. With 3 values and width 10, the bar set is 3*10 +
            // 4*5 = 50 wide, one separator before, between and after the bars.
            float sepWidth = 0.5f * BarWidth;
            float barSetWidth = cslParmas.Values.Length * BarWidth + (cslParmas.Values.Length + 1) * sepWidth;
            float barLabelWidth = fLabelWidth;
            float fTotalBreadth = barSetWidth + barLabelWidth;
            // Adds one font size of extra length for label overhang.
            float fTotalLength = fBarCenterHeight + cslParmas.Font.Size; // one linefeed added

            //Even in the case, that drawing only is the contour, we need to calculate the total area that would be used.
            RectangleF drawnContourRegion = OrientationExtensionMethods.IsVertical(this.Orientation) ?
                new RectangleF(cslParmas.Center.X - fTotalBreadth / 2, cslParmas.Center.Y - fTotalLength / 2, fTotalBreadth, fTotalLength) :
                new RectangleF(cslParmas.Center.X - fTotalLength / 2, cslParmas.Center.Y - fTotalBreadth / 2, fTotalLength, fTotalBreadth);

            // The region is computed before this exit so CalcOnly callers get the same rectangle.
            // Vertical orientation uses breadth as width; otherwise the two are swapped. Height is
            // zero when every bar is hidden or has zero length.
            if (cslParmas.CalcOnly || fBarCenterHeight == 0) // Kommt vor, wenn alle Säulen ausgeblendet werden.
            {
                sfgeneric.Dispose();
                return drawnContourRegion;
            }

            // All following coordinates are laid out as a vertical chart; the rotation turns them
            // to the actual orientation until EndRotation.
            Rotation rotation = new Rotation(this.Orientation.GetAngle());
            rotation.StartRotation(grfc, cslParmas.Center);

            PointF ptLeftCenterBarCenter, ptpivot;
            // The baseline sits at the right edge of the bar set, at a height that leaves room for
            // the negative part. Example: center Y 100, positive 3 and negative 1 give 100 + 2 - 1
            // = 101, so positive bars reach up to 98 and negative bars down to 102.
            ptLeftCenterBarCenter = new PointF(cslParmas.Center.X - fTotalBreadth / 2 + barSetWidth, cslParmas.Center.Y + (fBarCenterHeight) / 2 - fMaxNegativeHeight - cslParmas.Font.Size * 0);

            ptpivot = ptLeftCenterBarCenter;
            // The first bar's right edge lies one separator inside the right end of the bar set.
            ptpivot.X -= sepWidth;

            for (int n  = 0; n < cslParmas.Values.Length; n++)
            {
                // An empty entry keeps OutDrawnRegions index-aligned with Values. The pivot is not
                // moved, so hidden bars leave no gap.
                if (this.HideBar(cslParmas.Values[n]))
                {
                    drawnRegions.Add(RectangleF.Empty);
                    continue;
                }

                float fLength = getSize(n);

                // A negative length gives a negative height here; GetNormalized turns it into a
                // positive height hanging below the baseline.
                RectangleF frtBar = new RectangleF(ptpivot.X - m_fBreite, ptpivot.Y - fLength, m_fBreite, fLength);
                frtBar = frtBar.GetNormalized();

                // The scope prepares the brush for this bar's rectangle before filling.
                using (var scope = new PrepareBrushInplaceScope(cslParmas.Brush))
                {
                    scope.PrepareForDrawing(grfc, frtBar);
                    grfc.FillRectangle(scope.Brush, frtBar);
                }
                grfc.DrawRectangle(cslParmas.Pen, frtBar.X, frtBar.Y, frtBar.Width, frtBar.Height);

                drawnRegions.Add(frtBar);

                {
                    //Draw labelvalue.
                    String val = cslParmas.GetOutputString(this.FormatSetting, cslParmas.Values[n]);
                    // Each label sits in the right-hand label column, 1.2 font sizes tall and
                    // vertically centered on the bar's end.
                    float labelHeight = cslParmas.Font.Size * 1.2f;
                    RectangleF rtTextArea = new RectangleF(cslParmas.Center.X + fTotalBreadth / 2 - fLabelWidth, ptpivot.Y - fLength - labelHeight / 2, fLabelWidth, labelHeight);
                    TextPaint.Draw(grfc, val, cslParmas.Font, cslParmas.TextBrush, rtTextArea, sfgeneric);
                }

                // Steps left by one bar plus one separator, so bars are laid out from right to
                // left.
                ptpivot.X -= (BarWidth + sepWidth);
            }
 
            // NullLinie zeichnen.
            if(cslParmas.ShowNullLabel)
            {
                // The zero value passes through GetNormalizedValue and is negated before
                // formatting.
                double dNull = -(GetNormalizedValue(0));
                String nLable = cslParmas.GetOutputString(FormatSetting, dNull);
                float labelHeight = cslParmas.Font.Size * 1.2f;
                RectangleF rtTextArea = new RectangleF(cslParmas.Center.X + fTotalBreadth / 2 - fLabelWidth, ptLeftCenterBarCenter.Y - labelHeight / 2, fLabelWidth, labelHeight);
                TextPaint.Draw(grfc, nLable, cslParmas.Font, cslParmas.TextBrush, rtTextArea, sfgeneric);
            }
            // The zero line spans the bar set at the baseline and is drawn whether or not the null
            // label is shown.
            grfc.DrawLine(cslParmas.Pen, cslParmas.Center.X - fTotalBreadth / 2, ptLeftCenterBarCenter.Y,
                cslParmas.Center.X - fTotalBreadth / 2 + barSetWidth, ptLeftCenterBarCenter.Y);
            // Drawn regions are in the unrotated layout coordinates used above.
            rotation.EndRotation(grfc);
            cslParmas.OutDrawnRegions = drawnRegions.ToArray();
            sfgeneric.Dispose();
            return drawnContourRegion;
        }

        /// <summary>
        /// Maps a value index to a bar length, either computed or supplied by the caller.
        /// </summary>
        private delegate float SizeCalculationDelegate(int n);

        /// <summary>
        /// Zeichnet die Beschriftung des Balkendiagramms, wenn es DataLabeling gibt.
        /// </summary>
        /// <param name="nChartPart"></param>
        /// <param name="g"></param>
        /// <param name="ptCenter"></param>
        /// <param name="data"></param>
        /// <param name="args"></param>
        protected void DrawBarLabel(int nChartPart, IGraphics g, PointF ptCenter, double?[] data, PaintChartDrawArgs args)
        {
            // Rotation is LabelsAngle minus the orientation angle, since the field holds the
            // negated LabelsAngle. Example: orientation 90 and LabelsAngle 30 store -30, so the
            // labels rotate by -90 + 30 = -60.
            float angle = this.Orientation.GetAngle();
            float fLabelRotate = -angle - m_labelsAngle;
            RectangleF rtDummy = new RectangleF(ptCenter, SizeF.Empty);
            // Every label is drawn above a zero-size rectangle at ptCenter; the position passed to
            // the delegate is not used.
            DrawLabelCoreDelegate del = delegate(IGraphics _g, String _s, Font _font, Brush _brush, PointF _fpt, StringFormat _sf)
            {
                // Nicht die Rotation verwenden, die schon im Font drinsteckt, sondern den LabelsAngle.
                RotatedTextPaint.DrawAboveRect(_g, _s, _font, _brush, Brushes.Transparent, rtDummy, _sf, fLabelRotate);
                return;
            };
            this.DrawLabel(nChartPart, g, del, ptCenter, data, StringAlignment.Center, StringAlignment.Center, args);
        }

        /// <summary>
        /// Gibt TRUE wenn eine Schattierung in Band gezeichnet werden soll, da entweder kein alpha-channel
        /// unterstützt wird oder die Transparenz nicht funktioniert.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="paintArgs"></param>
        /// <returns></returns>
        protected bool ShouldDrawInBitmap(IGraphics g, PaintChartDrawArgs paintArgs)
        {
            // True only when shading is on, full drawing is requested and the graphics lacks alpha
            // support.
            return (this.UseShading && !paintArgs.DrawContourOnly && !g.IsAlphaChannelSupported());
        }

        /// <summary>
        /// Loaded once on first use with the first caller's drawing factory, then shared by all
        /// instances.
        /// </summary>
        static IImage _s_SchattierungDuplo;
        private static IImage GetSchattierungDuplo(IDrawingFactory df)
        {
            if(_s_SchattierungDuplo == null)
            {
                _s_SchattierungDuplo = ResourceLoader.LoadBitmap("Resources/Schattierung_Balken_Duplo.png", typeof(BaseBar), df);
            }
            return _s_SchattierungDuplo;
        }

        /// <summary>
        /// May be called once per "Draw" cycle to avoid transparancies over transparancies which SVG doesn't support.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="paintArgs"></param>
        /// <param name="frtBar"></param>
        protected void PaintSchattierung(IGraphics g, PaintChartDrawArgs paintArgs, RectangleF frtBar)
        {
            // Does nothing when shading is off or only contours are drawn; otherwise stretches the
            // shading image over the bar.
            if (!this.UseShading || paintArgs.DrawContourOnly)
            {
                return;
            }
            g.DrawImage(GetSchattierungDuplo(g.DrawingFactory), frtBar);
        }

        /// <summary>
        /// Returns the same brush unless it is a linear gradient and the orientation angle is
        /// nonzero. In that case it returns a new clone rotated by the negative angle, so the
        /// gradient counters the graphics rotation.
        /// </summary>
        protected Brush PrepareForBarFill(Brush br, RectangleF frtBlock)
        {
            LinearGradientBrush lgb = br as LinearGradientBrush;

            float angle = this.Orientation.GetAngle();
            if (lgb == null || angle == 0)
            {
                return br;
            }

            Brush brRes = br.Clone() as LinearGradientBrush;
            (brRes as LinearGradientBrush).RotateTransform(-angle);

            return brRes;
        }

        /// <summary>
        /// Wird von Serialisierung aufgerufen und passt alle Größeneigenschaften dieser und der Basisklassen
        /// an einen neuen Wert an. Der Faktor bezieht sich immer auf den ursprünglich aus XML aufgebauten
        /// Wert. Das passt gut zu speziellen Druckauflösungen.
        /// </summary>
        /// <param name="faktor"></param>
        public override void ScaleSizes(double faktor)
        {
            // The base scales first, then the width goes through the property so change
            // notifications fire. Example: width 0.5 with factor 2 becomes 1.0.
            base.ScaleSizes(faktor);
            // Und jetzt die eigenen Werte ändern.
            this.BarWidth = (float)((this.BarWidth) * faktor);
        }

        /// <summary>
        /// Reads the class from the node given and sets ours properties accordingly
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            // Fields are set directly, so reading raises no notifications. Missing UseShading and
            // Breite attributes keep their current values, and LabelsAngle is read in its stored
            // negated form.
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            this.m_orientierung = helper.GetEnumValue<Orientation>("Orientation", BriveVik.Charts.Orientation.Vertical);
            this.m_verticalCenterOptions = helper.GetEnumValue<VerticalCenterOptions>("VerticalCenter", VerticalCenterOptions.CenterOnCenter);
            this.m_labelsAngle = helper.GetAttribute("LabelsAngle", 0f);
            this.m_bUseShading = helper.GetAttribute("UseShading", this.UseShading);
            this.m_fBreite = helper.GetAttribute("Breite", this.m_fBreite);

            // Base-class content is read only after this class's attributes.
            helper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Gibt den XMLWriter mit eigenem Node beschrieben zurück.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            // Writes field values in the same stored form ReadXml expects, including the negated
            // label angle, so a write-read cycle restores the settings.
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteEnumValue<Orientation>("Orientation", this.m_orientierung);
            helper.WriteEnumValue<VerticalCenterOptions>("VerticalCenter", this.VerticalCenter);
            helper.WriteAttributeString("LabelsAngle", this.m_labelsAngle);
            helper.WriteAttributeString("UseShading", this.UseShading);
            helper.WriteAttributeString("Breite", this.m_fBreite);

            // Base-class content is written through the helper after this class's attributes.
            helper.WriteBaseClass((wr) => base.WriteXml(wr));
        }

        public override string GetSegmentName(SegmentNameArgs sa)
        {
            // Plural gets the plural text; every other value falls to the singular.
            switch (sa)
            {
                default:
                    return Charts.BalkenSing;
                case SegmentNameArgs.Plural:
                    return Charts.BalkenPlur;
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Field initializers supply all defaults; the constructor adds nothing.
        /// </summary>
        protected BaseBar()
            : base()
        {
        }

        #endregion
    }

    /// <summary>
    /// Shows the vertical centering choices as readable texts in the property grid.
    /// </summary>
    public class VerticalCenterOptionsConverter : KlartextTypeConverter
    {
        #region Construction

        /// <summary>
        /// The value and text arrays pair up by position, so their order must stay matched.
        /// </summary>
        public VerticalCenterOptionsConverter()
            : base(new object[] { VerticalCenterOptions.CenterOnCenter, VerticalCenterOptions.CenterOnNullline, },
                   new string[] { Charts.Diagrammmittelpunkt, Charts.Nulllinie })
        {
        }

        #endregion
    }
}
