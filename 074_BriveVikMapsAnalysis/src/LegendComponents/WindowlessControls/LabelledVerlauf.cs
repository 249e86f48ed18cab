/*
 * Draws a vertical color-gradient bar with labelled sample values for a ColorGradientDescription.
 * GetCorrectedLocation sizes the component from the bar size in GetVerlaufRectSize plus the widest
 * label from LongestText. internalDrawContent maps values onto the bar with GetYIntervallRect,
 * over a range that spans both the statistics and the samples. Ascending order is drawn by
 * mirroring the bar about its center, and each label is mirrored again about its own anchor. Each
 * draw refills EntryHitInfoManager, which the hit-test and highlight interfaces query.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    using BriveVik.Classify;
    using BriveVik.Classify.WinForms;
    using BriveVik.Common;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Graphics.Text;
    using BriveVik.Common.Graphics.Transformation;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Drawing.Winforms;
    using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Legends;
    using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml;
    using FontHelper = System.FontHelper;
    using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
    using Mirroring = BriveVik.WindowlessComponents.Special.Predefined.Mirroring;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    public class LabelledVerlauf : WindowlessComponent, ITextualMultilineElement, ISubordinateComponent, ILegendEntryHitInfo, IHighlightableRegions
    {
        private ColorGradientDescription m_legendDescription = null;
        private List<IComparable> _sampleValues = null;
        private Font m_font = new Font(FontFamily.GenericSegoeUI, 10);
        private Brush m_textBrush = null;
        private SortOrder m_sortOrder = SortOrder.Ascending;
        /// <summary>
        /// Added to HeightScale for every row in GetVerlaufRectSize, so it is measured in font
        /// sizes, not in absolute units.
        /// </summary>
        private float m_fLineSpacing = 0;
        private float m_fWidthScale = 1.5f;
        private float m_fHeightScale = 2f;

        public const float MinimumScale = 0.1f;
        public const float MaximumScale = 10f;
        public const float DefaultWidthScale = 1.5f;
        public const float DefaultHeightScale = 2f;

        /// <summary>
        /// A transparent fill and border leave only the drawn bar and labels visible.
        /// </summary>
        public LabelledVerlauf()
        {
            Fill = PredefinedBrushes.Transparent;
            Border = new Pen(PredefinedBrushes.Transparent);
        }

        protected override bool ClipAtLocation
        {
            get { return false; }
        }

        public ColorGradientDescription LegendDescription
        {
            get { return m_legendDescription; }
            set { m_legendDescription = value; }
        }

        public bool ShowBezeichnung { get; set; }

        /// <summary>
        /// Null values give an empty string. Without a description, or with a formatter that cannot
        /// produce strings, ToString is used; otherwise the description's formatter is used.
        /// </summary>
        private string Format(IComparable c)
        {
            if (c == null)
            {
                return string.Empty;
            }

            var desc = m_legendDescription;
            if (desc == null)
            {
                return c.ToString();
            }

            if (desc.Formatter == null || !desc.Formatter.CanConvertTo(typeof(string)))
            {
                return c.ToString();
            }

            return desc.Formatter.ConvertToString(c);
        }


        public List<IComparable> Samples
        {
            // An explicitly set list takes precedence. Otherwise a new list is built on every call
            // from the statistics minimum and maximum, each added only if it is IComparable, so
            // changes to that returned list are not kept.
            get
            {
                if (_sampleValues != null)
                {
                    return _sampleValues;
                }

                var result = new List<IComparable>();

                if (LegendDescription?.Statistics?.Minimum is IComparable)
                {
                    result.Add(LegendDescription?.Statistics?.Minimum as IComparable);
                }

                if (LegendDescription?.Statistics?.Maximum is IComparable)
                {
                    result.Add(LegendDescription?.Statistics?.Maximum as IComparable);
                }
                return result;
            }

            set
            {
                _sampleValues = value;
            }
        }


        /// <summary>
        /// Used only when its count equals Samples.Count, and then by matching index; otherwise
        /// each label falls back to Format.
        /// </summary>
        public List<string> SampleTexts { get; set; }

        public Font Font
        {
            get { return m_font; }
            set
            {
                // Font.Size is used directly as a layout length, so only world or pixel units are
                // expected.
                TraceHelper.Assert(value == null || value.Unit == GraphicsUnit.World || value.Unit == GraphicsUnit.Pixel);
                m_font = value;
                Invalidate();
            }
        }

        public Brush TextBrush
        {
            get { return m_textBrush; }
            set { m_textBrush = value; }
        }

        public SortOrder SortOrder
        {
            get { return m_sortOrder; }
            set
            {
                // An unchanged value returns early and does not invalidate.
                if (SortOrder == value)
                {
                    return;
                }

                m_sortOrder = value;
                Invalidate();
            }
        }
        
        public float LineSpacing
        {
            get { return m_fLineSpacing; }
            set { m_fLineSpacing = value; }
        }

        /// <summary>
        /// Multiplied by Font.Size to give the bar width; a size of 10 with the default 1.5 gives
        /// 15. Values outside 0.1 to 10 throw.
        /// </summary>
        [DefaultValue(DefaultWidthScale)]
        public float WidthScale
        {
            get { return m_fWidthScale; }
            set
            {
                if (value < MinimumScale || value > MaximumScale)
                {
                    throw new ArgumentOutOfRangeException();
                }
                m_fWidthScale = value;
            }
        }

        [DefaultValue(DefaultHeightScale)]
        public float HeightScale
        {
            get { return m_fHeightScale; }
            set
            {
                if (value < MinimumScale || value > MaximumScale)
                {
                    throw new ArgumentOutOfRangeException();
                }
                m_fHeightScale = value;
            }
        }

        /// <summary>
        /// Guards against reentry while AdaptLocation runs from inside OnResize.
        /// </summary>
        private bool m_bInResize = false;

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

        /// <summary>
        /// Measures every label with the same text choice used for drawing, under the component's
        /// CompositeTransform, and disposes the desktop graphics afterward.
        /// </summary>
        private float LongestText
        {
            get
            {
                float fNeeded = 0;
                var g = Desktop.GetGraphics();
                g.Transform = CompositeTransform;
                for (int j = 0; j < Samples.Count; j++)
                {
                    string s = null;
                    if (SampleTexts == null || SampleTexts.Count != Samples.Count)
                    {
                        s = Format(Samples[j]);
                    }
                    else
                    {
                        s = SampleTexts[j];
                    }
                    if (!string.IsNullOrEmpty(s))
                    {
                        var size = g.MeasureString(s, Font);
                        fNeeded = System.Math.Max(fNeeded, size.Width);
                    }
                }
                g.Dispose();
                return fNeeded;
            }
        }

        private SizeF GetVerlaufRectSize()
        {
            // At least three rows are reserved. With 2 samples, size 10, HeightScale 2 and spacing
            // 0, the height is 3*10*2 = 60 and the width is 10*1.5 = 15.
            float fHeight = System.Math.Max(Samples.Count, 3) * Font.Size * ((HeightScale) + m_fLineSpacing);
            float fWidth = Font.Size * WidthScale;
            return new SizeF(fWidth, fHeight);
        }

        public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
        {
            // Without a measurement target, no text can be measured, so the location is returned
            // unchanged.
            if (Control == null || Control.MeasurementTarget == null)
            {
                return par;
            }

            var parNew = (ParallelogramF)par.Clone();

            var szVerlauf = GetVerlaufRectSize();

            // Width is the bar plus half a font size of gap plus the widest label. For example, 15
            // + 5 + 40 = 60.
            float renderExpansion = Font.Size * 0.5f;
            szVerlauf.Width += renderExpansion;
            szVerlauf.Width += LongestText;

            // The bar starts half a font size below the top, so one font size of height leaves
            // half a line above and below for labels centred on the end ticks.
            szVerlauf.Height += Font.Size;

            // The location only grows, never shrinks below the content size.
            parNew.Width = System.Math.Max(parNew.Width, szVerlauf.Width);
            parNew.Height = System.Math.Max(parNew.Height, szVerlauf.Height);

            return parNew;
        }

        protected override void internalBeginDraw(PaintArgs e)
        {
        }

        protected override void internalEndDraw(PaintArgs e)
        {
        }

        static IComparable Min(IComparable c1, IComparable c2)
        {
            return c1.CompareTo(c2) >= 0 ? c2 : c1;
        }

        static IComparable Max(IComparable c1, IComparable c2)
        {
            return c1.CompareTo(c2) <= 0 ? c2 : c1;
        }

        /// <summary>
        /// Maps a value span linearly onto the rectangle's height. With a complete span of 0..100,
        /// a top of 0 and a height of 200, the span 25..50 gives top 50 and bottom 100, so the
        /// height is 50. Abs keeps the height positive when the span is given reversed.
        /// </summary>
        private RectangleF GetYIntervallRect(double teilMin, double teilMax, double completeMin, double completeMax, RectangleF frtComplete)
        {
            float fTop = (float)(frtComplete.Top + (teilMin - completeMin) / (completeMax - completeMin) * frtComplete.Height);
            float fBottom = (float)(frtComplete.Top + (teilMax - completeMin) / (completeMax - completeMin) * frtComplete.Height);

            return new RectangleF(frtComplete.X, fTop, frtComplete.Width, System.Math.Abs(fBottom - fTop));
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);
            // Hit regions are cleared before the early returns, so a legend without statistics
            // reports no stale regions.
            EntryHitInfoManager.Clear();

            if (LegendDescription == null || LegendDescription.Statistics == null)
            {
                return;
            }


            var rt = Location.Bounds.TransformRect(e.Graphics.Transform);
            // Layout is based on the viewport bounds.
            rt = Viewport.Bounds;

            var szVerlauf = GetVerlaufRectSize();
            var rtVerlauf = new RectangleF(rt.X, rt.Y + Font.Size / 2, szVerlauf.Width, szVerlauf.Height);

            // Ascending order is produced by mirroring, not by reversing the entries.
            bool bMirror = SortOrder == SortOrder.Ascending;

            var entries = LegendDescription.Entries;


            var bHasValues = Samples != null && Samples.Count > 0;
            // Samples are read as if sorted, with the first as the lowest and the last as the
            // highest. Without samples, the MaxValue and MinValue sentinels leave the statistics
            // range unchanged in the Min and Max below.
            double dValuesMin = bHasValues ? NumericSimulation.ForceToDouble(Samples[0], Samples[0].GetType()) : double.MaxValue;
            double dValuesMax = bHasValues ? NumericSimulation.ForceToDouble(Samples[Samples.Count - 1], Samples[Samples.Count - 1].GetType()) : double.MinValue;
            double dMin = NumericSimulation.ForceToDouble(LegendDescription.Statistics.Minimum, LegendDescription.Statistics.Minimum.GetType());
            double dMax = NumericSimulation.ForceToDouble(LegendDescription.Statistics.Maximum, LegendDescription.Statistics.Maximum.GetType());

            if (double.IsNaN(dMin) || double.IsNaN(dMax))
            {
                return;
            }
            // The bar spans both the statistics and the samples, so samples outside the statistics
            // still fall on it. With statistics 0..100 and samples up to 120, the range is 0..120
            // and the gradient covers only the upper 5/6.
            var dRangeMin = System.Math.Min(dMin, dValuesMin);
            var dRangeMax = System.Math.Max(dMax, dValuesMax);
            // Entry portions are fractions of the statistics width only, not of the widened range.
            var dWidth = dMax - dMin;

            var rtVerlaufWtransform = rtVerlauf;
            // From here on, drawing happens in device coordinates: the bar is transformed and the
            // transform is reset. The font is scaled by the first matrix element to match.
            rtVerlauf = rtVerlauf.TransformRect(e.Graphics.Transform);

            var rtSizeTransformed = Location.Transform(e.Graphics.Transform).Bounds;
            var fontScaled = FontHelper.Scale(Font, e.Graphics.Transform.Elements[0]);
            var stateSuspend = GraphicsStateHelper.SaveTransform(e.Graphics, true);
            var inverted = e.Graphics.Transform.Inverted();
            e.Graphics.ResetTransform();
            var mirroring = new Mirroring();
            if (bMirror)
            {
                // The mirror is anchored at the bar's center, so the bar flips in place.
                mirroring.BeginMirror(e.Graphics, rtVerlauf.GetCenter());
            }

            try
            {
                // The unclassified brush fills the whole bar first and stays visible wherever the
                // gradient pieces leave gaps.
                var brush = LegendDescription.UnclassifiedEntry?.Display?.Brush;
                if (brush != null)
                {
                    e.Graphics.FillRectangle(brush, rtVerlauf);
                }

                // gradiented box
                for (int j = 1; j < entries.Count; j++)
                {
                    double dTeilMin = dMin + entries[j - 1].Portion * dWidth;
                    double dTeilMax = dMin + entries[j].Portion * dWidth;

                    var rtInterval = GetYIntervallRect(dTeilMin, dTeilMax, dRangeMin, dRangeMax, rtVerlauf);
                    if (rtInterval.Height <= 0)
                    {
                        continue;
                    }
                    var intervalColor1 = entries[j - 1].Color;
                    var intervalColor2 = entries[j].Color;

                    var rtDrawing = rtInterval;
                    rtDrawing.Inflate(0, 1); // during fills, there will be no space between the rectangles

                    // An angle of 90 runs the gradient vertically, from the earlier entry's color
                    // to the later one's.
                    var brush2 = new LinearGradientBrush(rtDrawing, intervalColor1, intervalColor2, 90);
                    e.Graphics.FillRectangle(brush2, rtInterval);
                    brush2.Dispose();
                    brush2 = null;
                }

                var pen = new Pen(TextBrush, 0);
                e.Graphics.DrawRectangle(pen, rtVerlauf.X, rtVerlauf.Y, rtVerlauf.Width, rtVerlauf.Height);

                var brushText = TextBrush;

                var stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
                stringFormat.LineAlignment = StringAlignment.Center;
                // Far and centre alignment put the label's end edge and vertical middle on the
                // anchor point.
                stringFormat.Alignment = StringAlignment.Far;

                // Samples
                for (int i = 0; i < Samples.Count; i++)
                {
                    var val = Samples[i];
                    if (val == null)
                    {
                        continue;
                    }
                    var dSample = NumericSimulation.ForceToDouble(val, val.GetType());
                    var rtInterval = GetYIntervallRect(dSample, dSample, dRangeMin, dRangeMax, rtVerlauf);
                    // Samples that map outside the bar are skipped, with a slack of MinimumScale
                    // (0.1) in device units.
                    if (rtInterval.Y < rtVerlauf.Top - MinimumScale || rtInterval.Y > rtVerlauf.Bottom + MinimumScale)
                    {
                        continue;
                    }

                    string s = null;
                    if (SampleTexts == null || SampleTexts.Count != Samples.Count)
                    {
                        s = Format(val);
                    }
                    else
                    {
                        s = SampleTexts[i];
                    }

                    var size = e.Graphics.MeasureString(s, fontScaled);
                    // Labels end at the right edge of the transformed location, at the sample's
                    // height.
                    var pt = new PointF(rtSizeTransformed.Right, rtInterval.Top);
                    var mirrLine = new Mirroring();
                    if (bMirror)
                    {
                        // Mirroring the label again about its own anchor lets the text appear
                        // unflipped inside the mirrored bar.
                        mirrLine.BeginMirror(e.Graphics, pt);
                    }
                    TextPaint.Draw(e.Graphics, s, fontScaled, brushText, pt, stringFormat);
                    if (bMirror)
                    {
                        mirrLine.EndMirror(e.Graphics);
                    }

                    // The tick runs from the bar's left edge up to where the measured label text
                    // begins.
                    e.Graphics.DrawLine(pen, rtVerlauf.Left, pt.Y, pt.X - size.Width, pt.Y);
                }
                pen.Dispose();
                stringFormat.Dispose();
            } finally
            {
                // In the finally block, the mirror is undone before the saved transform is
                // restored, even if drawing throws.
                if (bMirror)
                {
                    mirroring.EndMirror(e.Graphics);
                }

                GraphicsStateHelper.RestoreTransform(e.Graphics, stateSuspend);
            }


            // Hit regions use the bar rectangle from before the device transform, so they are in
            // component coordinates.
            FillEntryHitInfoManager(rtVerlaufWtransform, dMin, dWidth);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString(nameof(LineSpacing), LineSpacing);
            h.WriteAttributeString(nameof(ShowBezeichnung), ShowBezeichnung);
            // Only these three own attributes are written before the base class content; ReadXml
            // reads the same names back.
            h.WriteEnumValue(nameof(SortOrder), SortOrder);

            #region BaseClass
            h.WriteBaseClass(base.WriteXml);
            #endregion
        }

        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);

            // The field is set directly, so this does not invalidate. The current value serves as
            // the default when the attribute is missing. SortOrder goes through its setter, which
            // invalidates only on a change.
            m_fLineSpacing = h.GetAttribute(nameof(LineSpacing), LineSpacing);
            ShowBezeichnung = h.GetAttribute(nameof(ShowBezeichnung), ShowBezeichnung);
            SortOrder = h.GetEnumValue<SortOrder>(nameof(SortOrder));

            #region BaseClass
            h.ReadElements(base.ReadXml);
            #endregion
        }

        #region EntryHitInfo
        /// <summary>
        /// Registers one hit region per class when the description can be converted to a
        /// ClassificationDescription; otherwise it registers none.
        /// </summary>
        private void FillEntryHitInfoManager(RectangleF rtVerlaufLocalCoors, double dKlassenlosMin, double dKlassenlosWidth)
        {
            var conv = new DescriptionConverter();
            if (!conv.CanConvertTo(LegendDescription, ClassificationDescription.DescriptionType_ClassificationDescription))
            {
                return;
            }

            ClassificationDescription desc = conv.ConvertTo(LegendDescription, ClassificationDescription.DescriptionType_ClassificationDescription) as ClassificationDescription;
            if (desc == null)
            {
                return;
            }

            int count = desc.Entries.Count;
            var rt = rtVerlaufLocalCoors;
            // The bar height is split evenly by entry count and stepped downward. A height of 60
            // with 3 entries gives regions of 20 at y, y+20 and y+40.
            rt.Height /= count;
            for (int i = 0; i < desc.Entries.Count; ++i)
            {
                EntryHitInfoManager.Add(rt, new LegendBuilderHitInfo(desc, desc.Entries[i]));
                rt.Offset(0, rt.Height);
            }
        }

        private EntryHitInfoManager EntryHitInfoManager
        {
            get
            {
                // Created on first use, so hit tests before the first draw query an empty manager.
                if (_hitInfoMgr == null)
                {
                    _hitInfoMgr = new EntryHitInfoManager();
                }
                return _hitInfoMgr;
            }
        }
        private EntryHitInfoManager _hitInfoMgr = null;

        LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
        {
            return EntryHitInfoManager.GetHitInfo(pt);
        }

        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            return ((IHighlightableRegions)EntryHitInfoManager).GetHighlightableRegions();
        }
        #endregion
    }
}
