/*
 * A rectangle-based element whose drawn size comes from a fixed extent in a measurement unit, not
 * from the map scale. GetCorrectedLocation turns that extent into a location size with a minimum,
 * a 5 % margin and the preferred aspect of RectElementAppearance, keeping the pivot. GetFormBounds
 * computes the actual drawn bounds centred on the pivot. OnResize re-adapts the location.
 * FixedSizeText reuses this sizing in text mode: setting the extent derives its width from the
 * measured text aspect, and the text is drawn centred at the pivot instead of border and fill.
 */
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using System;
using System.Xml;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    /// <summary>
    /// Stellt einen Kreis da und ist unabhängig vom aktuellen Kartenmaßstab.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(Rect), "Resources.Rechteck.png")]
    public class FixedSizeRect : Rect, ISubordinateComponent, INonlinearGraphicScaleDependentElement {
        static FixedSizeRect() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(FixedSizeRect));
        }

        public NonlinearGraphicScaleSizingBehaviours NonlinearGraphicScaleSizingBehaviour { get; set; } = NonlinearGraphicScaleSizingBehaviours.ResizeLocation;

        /// <summary>
        /// Defaults are a black inset border and a gray fill.
        /// </summary>
        public FixedSizeRect() : base() {
            Caption = WindowlessControls_Resources.RechteckKreis;
            Border = new Pen(Color.Black);
            Border.Alignment = BriveVik.Drawing.Drawing2D.PenAlignment.Inset;
            Fill = new SolidBrush(Color.Gray);
        }

        public override MoveMode MoveMode {
            get { return MoveMode.Locked; }
        }

        public MetricUnitEx MeasurementUnit {
            set {
                m_measurementUnit = value;
                Invalidate();
            }
            get { return m_measurementUnit; }
        }
        MetricUnitEx m_measurementUnit;

        /// <summary>
        /// Virtual so FixedSizeText can recompute the width before the value is stored.
        /// </summary>
        public virtual SizeF FixedExtent {
            set {
                m_fixedExtent = value;
                Invalidate();
            }
            get { return m_fixedExtent; }
        }
        SizeF m_fixedExtent;
        /// <summary>
        /// Re-entry guard: AdaptLocation may trigger another resize, and the flag stops the
        /// recursion.
        /// </summary>
        bool m_bInResize = false;
        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew) {
            base.OnResize(sizeOld, sizeNew);
            if(m_bInResize) return;
            m_bInResize = true;
            AdaptLocation();
            m_bInResize = false;
        }

        /// <summary>
        /// Rechnet eine Abmessung von <see cref="MeasurementUnit"/> in Komponentenkoordinaten um.
        /// </summary>
        /// <param name="fMetric">Eine Abmessung</param>
        float ToComponentCoordinates(float fMetric) {
            // Pixel values go through the inverse composite transform. Other units are scaled by
            // coordinates per cm, and ChangeUnit converts the result for units other than cm.
            // Example: 1 cm at 40 coordinates per cm gives 40.
            if(Control == null || Control.MeasurementTarget == null) return fMetric;
            if(MeasurementUnit == MetricUnitEx.Pixel) return InverseCompositeTransform.TransformSize(fMetric);
            float res = fMetric * LayoutMetricHelper.GetCoordsPerCm(this);
            if(MeasurementUnit != MetricUnitEx.Cm) res = res.ChangeUnit(MeasurementUnit.ToMetricUnit(), MetricUnit.Pixel);
            return res;
        }

        /// <summary>
        /// Ordnet <see cref="WindowlessComponent"/> anhand seiner Eigenschaften derart ein, das es einer externen Größenveränderung standhält.
        /// </summary>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF par) {
            // Without a measurement target the incoming parallelogram is returned as is.
            if(Control == null || Control.MeasurementTarget == null) return par;
            ParallelogramF loc = (ParallelogramF)par.Clone();
            // Primäre Größe
            PointF oldPivot = loc.Pivot;
            float newWidth = ToComponentCoordinates(m_fixedExtent.Width), newHeight = ToComponentCoordinates(m_fixedExtent.Height);

            // The size logic gets null because no Graphics exists during layout. It applies only
            // with ResizeLocation.
            if(NonlinearGraphicScaleSizingBehaviour == NonlinearGraphicScaleSizingBehaviours.ResizeLocation && m_objNonlinearSizeLogic != null) {
                newWidth = m_objNonlinearSizeLogic.GetSize(null, newWidth);
                newHeight = m_objNonlinearSizeLogic.GetSize(null, newHeight);
            }

            // Mindestabmessung
            newWidth = Math.Max(newWidth, 0.01f);
            newHeight = Math.Max(newHeight, 0.01f);

            // 5 % Zuschlag
            newWidth *= 1.05f;
            // Example: 40 × 40 after conversion becomes 42 × 42.
            newHeight *= 1.05f;

            loc.Width = newWidth;
            loc.Height = newHeight;
            loc.Pivot = oldPivot;
            // The location is finally reshaped to the aspect ratio preferred by the current
            // RectElementAppearance.
            return loc.SetToPreferredWidthHeightQuotient(RectElementAppearance);
        }

        INonlinearGraphicScaleDependentSizeLogic m_objNonlinearSizeLogic = null;

        public INonlinearGraphicScaleDependentSizeLogic ObjNonlinearSizeLogic {
            get { return m_objNonlinearSizeLogic; }
            set { m_objNonlinearSizeLogic = value; }
        }
        /// <summary>
        /// Without Graphics the base bounds are used. Otherwise the extent is converted and the
        /// size logic is applied whenever it is set. Then one side is shrunk to match the preferred
        /// aspect: with quotient 2 and 100 × 100 the height becomes 50, and with 0.5 the width
        /// becomes 50. The 5 % layout margin is not added here.
        /// </summary>
        protected override RectangleF GetFormBounds(IGraphics g) {
            if(g == null) return base.GetFormBounds(null);
            float width = ToComponentCoordinates(m_fixedExtent.Width), height = ToComponentCoordinates(m_fixedExtent.Height);
            if(m_objNonlinearSizeLogic != null) {
                width = m_objNonlinearSizeLogic.GetSize(g, width);
                height = m_objNonlinearSizeLogic.GetSize(g, height);
            }
            float preferredWidthHeightQuotient = RectElementAppearance.GetPreferredWidthHeightQuotient();
            if(preferredWidthHeightQuotient > 1) height /= preferredWidthHeightQuotient;
            else if(preferredWidthHeightQuotient < 1) width *= preferredWidthHeightQuotient;

            PointF pivot = Location.Pivot;
            return new RectangleF(pivot.X - width / 2, pivot.Y - height / 2, width, height);
        }
        public override void WriteXml(XmlWriter writer) {
            LTXmlWriterHelper Val = new LTXmlWriterHelper(writer);

            Val.WriteAttributeString("cx", FixedExtent.Width);
            Val.WriteAttributeString("cy", FixedExtent.Height);
            Val.WriteEnumValue<MetricUnitEx>("MeasurementUnit", MeasurementUnit);
            Val.WriteBaseClass(base.WriteXml);
        }
        /// <summary>
        /// A missing cx or cy keeps the current value, and a missing unit defaults to Cm. The
        /// fields are set directly, so a derived FixedExtent setter is not run while reading.
        /// </summary>
        public override void ReadXml(XmlReader reader) {
            LTXmlReaderHelper Val = new LTXmlReaderHelper(reader);
            m_fixedExtent.Width = Val.GetAttribute("cx", m_fixedExtent.Width);
            m_fixedExtent.Height = Val.GetAttribute("cy", m_fixedExtent.Height);
            m_measurementUnit = Val.GetEnumValue("MeasurementUnit", MetricUnitEx.Cm);
            Val.ReadElements(base.ReadXml);
        }
    }

    /// <summary>
    /// A fixed-size element that, in Text appearance, draws a text string instead of its border and
    /// fill.
    /// </summary>
    public class FixedSizeText : FixedSizeRect, ITextualElement, ISubordinateComponent {
        public FixedSizeText() : base() {
            RectElementAppearance = RectElementAppearance.Text;
        }

        public string Text {
            get { return m_text; }
            set { m_text = value; }
        }
        string m_text = "ABC";
        public Font Font {
            get { return m_font; }
            set { m_font = value; }
        }
        /// <summary>
        /// Only the family and style of this font are used. The measuring and drawing code replace
        /// its size.
        /// </summary>
        Font m_font = new Font("Arial", 12);
        public Brush TextBrush {
            get { return m_textBrush; }
            set { m_textBrush = value; }
        }
        Brush m_textBrush = Brushes.Black;

        /// <summary>
        /// Breitenberechnungsbasis..
        /// </summary>
        public override SizeF FixedExtent {
            // In text mode with non-empty text, the width is derived from the height: height ×
            // measured text width / text height × 1.2. Example: text measured at 36 × 12 px with
            // height 1 gives width 3.6. Only the ratio matters, so measuring at 12 px is enough.
            // Changing Text later does not update the width until FixedExtent is set again.
            set {
                if(!string.IsNullOrEmpty(Text) && RectElementAppearance == RectElementAppearance.Text) {
                    using(var g = Desktop.GetGraphics()) {
                        g.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.High;
                        g.TextRenderingHint = BriveVik.Drawing.Text.TextRenderingHint.AntiAlias;
                        using(var f2 = new BriveVik.Drawing.Font(m_font.FontFamily, 12, m_font.Style, GraphicsUnit.Pixel)) {
                            SizeF sizeText = g.MeasureString(Text, f2, new PointF(0, 0), BriveVik.Drawing.StringFormat.GenericTypographic);
                            value.Width = value.Height * sizeText.Width / sizeText.Height * 1.2f;
                        }
                    }
                }
                base.FixedExtent = value;
            }
        }
        protected override void internalDrawBorder(PaintArgs e) {
            // In text mode the rectangle border is not drawn.
            if(RectElementAppearance != RectElementAppearance.Text) base.internalDrawBorder(e);
        }
        protected override void internalDrawFill(PaintArgs e) {
            if(RectElementAppearance != RectElementAppearance.Text) base.internalDrawFill(e);
        }
        protected override void internalDrawContent(PaintArgs e) {
            // Drawing needs coordinates per cm, which require a measurement target.
            if(Control == null || Control.MeasurementTarget == null) return;

            if(RectElementAppearance != RectElementAppearance.Text) {
                internalBeginDrawContent(e);
            } else {
                // The em size is the fixed height, at least 0.01, times coordinates per cm.
                // Example: 0.5 at 40 coordinates per cm gives 20 px.
                float emSize = Math.Max(FixedExtent.Height, 0.01f) * LayoutMetricHelper.GetCoordsPerCm(this);
                BriveVik.Drawing.Font f = new BriveVik.Drawing.Font(m_font.FontFamily, emSize, m_font.Style, GraphicsUnit.Pixel);
                var sf = (BriveVik.Drawing.StringFormat)BriveVik.Drawing.StringFormat.GenericTypographic.Clone();
                // NoClip with centred alignment on both axes places the text centred on the pivot
                // and lets it extend past the location.
                sf.FormatFlags |= BriveVik.Drawing.StringFormatFlags.NoClip;
                sf.LineAlignment = BriveVik.Drawing.StringAlignment.Center;
                sf.Alignment = BriveVik.Drawing.StringAlignment.Center;
                BriveVik.Common.Graphics.Text.TextPaint.Draw(e.Graphics, Text, f, TextBrush, Location.Pivot, sf);
            }
        }
    }
}
