/*
 * Draws one object at a fixed size, given as FixedExtent in MeasurementUnit, so its size does not
 * follow the map scale. The extent is turned into component coordinates by ToComponentCoordinates
 * and, if an ObjNonlinearSizeLogic is set, passed through it. GetCorrectedLocation uses that size
 * for layout, adding a minimum and a 5 % margin, and internalDrawContent uses it for painting.
 * OnPerformLayout and OnResize both re-run the base AdaptLocation so the location is fitted again
 * after layout or resizing. The object is drawn as a TransparentImage, as an EditableLineStyle
 * line, or through its type editor, and a plain ellipse is drawn when no editor is found. Only the
 * extent and unit are stored as XML attributes.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents;
using System;
using System.Xml;
using Rectangle = BriveVik.Drawing.Rectangle;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    /// <summary>
    /// Stellt ein Linienmuster (oder auch eine Farbpalette) unveränderbarer Größe da und ist
    /// unabhängig vom aktuellen Kartenmaßstab.
    /// </summary>
    public class FixedSizeCombiImage : WindowlessComponent, ISubordinateComponent, INonlinearGraphicScaleDependentElement {
        static FixedSizeCombiImage() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(FixedSizeCombiImage));
        }
        public FixedSizeCombiImage() : base() {
            Caption = WindowlessControls_Resources.BildMitFesterGroesse;
        }

        /// <summary>
        /// Am Location-Rechteck nicht clippen.
        /// </summary>
        protected override bool ClipAtLocation {
            get { return false; }
        }

        /// <summary>
        /// Ordnet <see cref="WindowlessComponent"/> anhand seiner Eigenschaften derart ein, das es einer externen Größenveränderung standhält.
        /// </summary>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF par) {
            // Without a control or measurement target there is no scale to convert with, so the
            // base class decides the placement.
            if(Control == null || Control.MeasurementTarget == null) return base.GetCorrectedLocation(par);
            ParallelogramF loc = (ParallelogramF)par.Clone();
            // Primäre Größe
            PointF oldPivot = loc.Pivot;
            // Example: a FixedExtent of 2 × 1 cm at 50 coordinates per cm gives 100 × 50 component
            // units.
            SizeF newSize = ToComponentCoordinates(m_fixedExtent);
            // During layout there is no Graphics object, so the size logic gets null. It is
            // applied only when the behaviour is ResizeLocation.
            if(NonlinearGraphicScaleSizingBehaviour == NonlinearGraphicScaleSizingBehaviours.ResizeLocation && m_objNonlinearSizeLogic != null) {
                newSize.Width = m_objNonlinearSizeLogic.GetSize(null, newSize.Width);
                newSize.Height = m_objNonlinearSizeLogic.GetSize(null, newSize.Height);
            }

            // Mindestabmessung
            newSize.Width = Math.Max(newSize.Width, 0.01f);
            // The 0.01 floor keeps an empty or negative extent from collapsing the location to
            // zero size.
            newSize.Height = Math.Max(newSize.Height, 0.01f);

            // 5 % Zuschlag
            newSize.Width *= 1.05f;
            // Example: 100 × 50 becomes 105 × 52.5, which leaves a small margin around the drawn
            // object.
            newSize.Height *= 1.05f;

            loc.Width = newSize.Width;
            loc.Height = newSize.Height;
            // The pivot is assigned again after the size change so the resized location keeps the
            // original pivot.
            loc.Pivot = oldPivot;
            return loc;
        }
        /// <summary>
        /// Returns true if the base layout or the adaptation changed anything. Changed events are
        /// held back while AdaptLocation runs, and the finally block resumes them even if it
        /// throws.
        /// </summary>
        protected override bool OnPerformLayout() {
            bool ok = base.OnPerformLayout();
            SuspendChangedEvent();
            try {
                ParallelogramF loc = Location.CloneTyped();
                AdaptLocation();
                // A snapshot taken before AdaptLocation is compared with the current Location to
                // tell whether the adaptation moved or resized the component.
                bool changed = !loc.Equals(Location);
                ok |= changed;
            } finally {
                ResumeChangedEvent();

            }
            return ok;
        }
        /// <summary>
        /// Re-entry guard: AdaptLocation may itself resize the component, and without this flag
        /// OnResize would recurse.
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
        /// <param name="sizeMetric">Eine Abmessung</param>
        SizeF ToComponentCoordinates(SizeF sizeMetric) { return new SizeF(ToComponentCoordinates(sizeMetric.Width), ToComponentCoordinates(sizeMetric.Height)); }

        /// <summary>
        /// World values pass through unchanged. Pixel values go through the inverse composite
        /// transform. Every other unit is scaled by coordinates per cm, and ChangeUnit converts the
        /// result for units other than cm. Example: 2 cm at 50 coordinates per cm gives 100.
        /// </summary>
        float ToComponentCoordinates(float fMetric) {
            if(Control == null || Control.MeasurementTarget == null) return fMetric;
            if(MeasurementUnit == MetricUnitEx.World) return fMetric;
            if(MeasurementUnit == MetricUnitEx.Pixel) return InverseCompositeTransform.TransformSize(fMetric);
            float res = fMetric * LayoutMetricHelper.GetCoordsPerCm(this);
            if(MeasurementUnit != MetricUnitEx.Cm) res = res.ChangeUnit(MeasurementUnit.ToMetricUnit(), MetricUnit.Pixel);
            return res;
        }

        /// <summary>
        /// The type editor is cached when DrawableObject is set, so painting does not look it up
        /// each time.
        /// </summary>
        LTTypeEditor m_tDrawableObjectEditor = null;
        object m_drawableObject = null;

        /// <summary>
        /// Zu zeichnendes Objekt; gezeichnet wird es über seinen Typ-Editor.
        /// </summary>
        public object DrawableObject {
            get { return m_drawableObject; }
            set {
                m_drawableObject = value;
                // A null object or a type without an editor leaves the editor null, and
                // internalDrawContent then falls back to FillEllipse.
                m_tDrawableObjectEditor = (value != null ? TypeEditorHelper.GetTypeEditor(value.GetType()) : null);
            }
        }

        /// <summary>
        /// Pinsel für zu zeichnenden Flächen.
        /// </summary>
        public Brush Brush {
            get { return m_farbe; }
            set {
                // Null is rejected because painting uses the brush without a check, in
                // GetRepresentativeColor, the line pen and FillEllipse.
                if(value == null) throw new ArgumentNullException();
                m_farbe = value;
            }
        }

        /// <summary>
        /// The default brush is transparent, so the fallback ellipse stays invisible until a brush
        /// is set.
        /// </summary>
        Brush m_farbe = PredefinedBrushes.Transparent;

        public override MoveMode MoveMode {
            get { return MoveMode.Locked; }
        }

        MetricUnitEx m_measurementUnit;
        public MetricUnitEx MeasurementUnit {
            set {
                m_measurementUnit = value;
                Invalidate();
            }
            get { return m_measurementUnit; }
        }
        SizeF m_fixedExtent;

        /// <summary>
        /// Feste Abmessung in <see cref="MeasurementUnit"/>.
        /// </summary>
        public SizeF FixedExtent {
            get { return m_fixedExtent; }
            set {
                m_fixedExtent = value;
                Invalidate();
            }
        }

        public override SizeMode SizeMode {
            get { return SizeMode.Auto; }
        }

        public NonlinearGraphicScaleSizingBehaviours NonlinearGraphicScaleSizingBehaviour { get; set; } = NonlinearGraphicScaleSizingBehaviours.ResizeLocation;
        INonlinearGraphicScaleDependentSizeLogic m_objNonlinearSizeLogic = null;

        public INonlinearGraphicScaleDependentSizeLogic ObjNonlinearSizeLogic {
            get { return m_objNonlinearSizeLogic; }
            set { m_objNonlinearSizeLogic = value; }
        }

        /// <summary>
        /// Uses the same extent conversion as layout. Here the size logic gets the real Graphics
        /// and runs whenever it is set, whatever the sizing behaviour. The layout's minimum and 5 %
        /// margin are not applied.
        /// </summary>
        protected override void internalDrawContent(PaintArgs e) {
            SizeF size = ToComponentCoordinates(m_fixedExtent);
            if(m_objNonlinearSizeLogic != null) {
                size.Width = m_objNonlinearSizeLogic.GetSize(e.Graphics, size.Width);
                size.Height = m_objNonlinearSizeLogic.GetSize(e.Graphics, size.Height);
            }
            // The size is converted to device units. Anything below s_minDrawPixSize in either
            // direction is skipped.
            SizeF sizeBekannt = size.TransformSize(e.Graphics.Transform);

            if(sizeBekannt.Width < s_minDrawPixSize || sizeBekannt.Height < s_minDrawPixSize) return;
            ParallelogramF loc = (ParallelogramF)Location.Clone();
            loc.Width = size.Width;
            loc.Height = size.Height;
            // locTransformed is used only by the type-editor branch. That branch resets the
            // transform, so it needs device coordinates.
            ParallelogramF locTransformed = loc.Transform(CompositeTransform);

            if(m_tDrawableObjectEditor != null) {
                if(m_drawableObject is TransparentImage) {
                    (m_drawableObject as TransparentImage).DrawImages(new TransparentImageDrawArgs(e.Graphics, size, Location.Pivot, m_farbe.GetRepresentativeColor()));
                } else if(m_drawableObject is EditableLineStyle) {
                    EditableLineStyle style = m_drawableObject as EditableLineStyle;
                    // The pen width equals the fixed height. The line runs horizontally across the
                    // Location bounds at the pivot's Y.
                    Pen pn = new BriveVik.Drawing.Pen(Brush, size.Height);
                    RectangleF rec = Location.Bounds;
                    GeographicCombinedPenStyleAdapter.DrawLine(e.Graphics, pn, style.CombinedPenStyle, rec.Left, Location.Pivot.Y, rec.Right, Location.Pivot.Y);
                } else {
                    // The transform is saved before ResetTransform, and the finally block restores
                    // it so later drawing is not left in device space.
                    IGraphicsStateEx gst = GraphicsStateHelper.SaveTransform(e.Graphics);
                    try {
                        e.Graphics.ResetTransform();
                        m_tDrawableObjectEditor.PaintValue(m_drawableObject, e.Graphics, new Rectangle(locTransformed.Bounds));
                    } finally {
                        GraphicsStateHelper.RestoreTransform(e.Graphics, gst);
                    }
                }
            } else {
                // Fallback when no type editor exists: an ellipse filled with the brush over the
                // fixed-size bounds.
                e.Graphics.FillEllipse(m_farbe, loc.Bounds);
            }
        }
        static float s_minDrawPixSize = 0.001f; // Darunter wird nicht mehr gezeichnet (Pixel)

        public override void WriteXml(XmlWriter writer) {
            LTXmlWriterHelper Val = new LTXmlWriterHelper(writer);
            Val.WriteAttributeString("cx", FixedExtent.Width);
            Val.WriteAttributeString("cy", FixedExtent.Height);
            Val.WriteEnumValue<MetricUnitEx>("MeasurementUnit", MeasurementUnit);
            Val.WriteBaseClass(base.WriteXml);
        }
        /// <summary>
        /// Attributes that are missing keep the current extent, and a missing unit falls back to
        /// Cm. The fields are written directly, so no Invalidate is raised while reading.
        /// </summary>
        public override void ReadXml(XmlReader reader) {
            LTXmlReaderHelper Val = new LTXmlReaderHelper(reader);
            m_fixedExtent.Width = Val.GetAttribute("cx", m_fixedExtent.Width);
            m_fixedExtent.Height = Val.GetAttribute("cy", m_fixedExtent.Height);
            m_measurementUnit = Val.GetEnumValue("MeasurementUnit", MetricUnitEx.Cm);
            Val.ReadElements(base.ReadXml);
        }
    }
}
