/*
 * Draws a straight line between its start and end points, with the cap at each end taken from the
 * pen kept in m_borderStyle. The two cap properties read and write that pen's StartCap and EndCap,
 * raise a change notification and repaint. Invalidation and the rectangle derived from the
 * endpoints are both enlarged by a buffer width, so the stroke's edges are repainted too. Drawing
 * picks a path by dash style: solid lines draw under the current transform, while dashed lines
 * draw in device coordinates with a scaled pen width. The viewport and border hooks do nothing,
 * and XML persistence is left to the base class.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Properties;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    /// <summary>
    /// Liniare Grafik, die in drei Ausprägungen darstellbar ist:
    /// arrow, normale Linie mit Pfeil am Beginn bzw. am Ende
    /// </summary>
    [BriveVik.WindowlessComponents.Special.Mouse.SelectionMode.SelectionMouseModeHandler(typeof(BriveVik.WindowlessComponents.Special.Mouse.Selektion.LinearSizeSelectionHandler))]
    [DefaultResourceClass(typeof(Resources))]
    public class Arrow : WindowlessLinearComponent, IIconProvider
    {
        /// <summary>
        /// Registers the type with the property description provider once, before any instance
        /// exists.
        /// </summary>
        static Arrow()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Arrow));
        }

        /// <summary>
        /// Starts with the resource caption and a black pen; the cap properties read from and write
        /// to this pen.
        /// </summary>
        public Arrow()
        {
            this.Caption = Resources.LiniePfeil;
            this.m_borderStyle = new Pen(Color.Black);
        }

        [CategoryResAttribute("Darstellung")]
        [LTPropertyResAttribute("Anfang")]
        [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(NotEditableTypeConverter))]
        public LineCap LineCapStart
        {
            get { return m_borderStyle.StartCap; }
            set
            {
                // The notification is raised before the assignment, so the old cap can still be
                // read from the pen as the first value.
                this.RaisePropertyChanged("LineCapStart", this.m_borderStyle.StartCap, value);
                this.m_borderStyle.StartCap = value;
                this.Invalidate();
            }
        }

        [CategoryResAttribute("Darstellung")]
        [LTPropertyResAttribute("Ende")]
        [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(NotEditableTypeConverter))]
        public LineCap LineCapEnd
        {
            get { return m_borderStyle.EndCap; }
            set
            {
                this.RaisePropertyChanged("LineCapEnd", this.m_borderStyle.EndCap, value);
                this.m_borderStyle.EndCap = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Nothing is invalidated while Location is null; otherwise the normalized area is widened
        /// by BufferWidth (for example by 3 for a 3-wide pen), so the stroke and caps reaching past
        /// the geometry get repainted.
        /// </summary>
        public override void Invalidate()
        {
            ParallelogramF loc = this.Location;
            if (loc == null) return;

            loc = loc.Normalized.Inflate(this.BufferWidth);
            base.Invalidate(loc);
        }

        public override Pen Border
        {
            set
            {
                base.Border = value;
                // After the pen changes, the location is derived again from the endpoints, using
                // the new pen.
                this.SetLocationByEndPoints(0.0f);
            }
        }

        /// <summary>
        /// Uses the pen width when it is nonzero; for a zero-width pen, one unit is mapped through
        /// the inverse composite transform into local units, falling back to 1 when there is no
        /// transform.
        /// </summary>
        private float BufferWidth
        {
            get
            {
                if (this.Border.Width != 0.0f)
                    return this.Border.Width;
    
                Matrix mx = this.InverseCompositeTransform;
                if (mx == null)
                    return 1.0f;
                return this.InverseCompositeTransform.TransformSize(1.0f);
            }
        }

        /// <summary>
        /// Angle is in radians, as Math.Sin and Math.Cos require; with Angle 0 and a buffer of 4
        /// this inflates by 0 horizontally and 2 vertically, so only the sides across the line grow
        /// by half the stroke.
        /// </summary>
        protected override RectangleF AlterEnpointDeterminedGstv(RectangleF gstv)
        {
            gstv.Inflate(this.BufferWidth * (float)Math.Sin(this.Angle) / 2, this.BufferWidth * (float)Math.Cos(this.Angle) / 2);
            return gstv;
        }

        protected override void BeginViewport(PaintArgs e)
        { }

        protected override void EndViewport(PaintArgs e)
        { }

        private void internalDrawContentSolid(PaintArgs e)
        {
            this.BeforeDrawBorder(e);
            try
            {
                // The pen is derived from Border by WideLineCapSupport rather than used directly.
                var pen = WideLineCapSupport.PreparePen(
                    e.Graphics.DrawingFactory,
                    this.Border, 2.0f);
                PointF a = StartPoint.TransformPoint(e.Graphics.Transform);
                PointF b = EndPoint.TransformPoint(e.Graphics.Transform);
                // Draws in local coordinates, letting the graphics transform map the endpoints.
                e.Graphics.DrawLine(pen, this.StartPoint, this.EndPoint);
            }
            finally
            {
                // Runs in finally so every BeforeDrawBorder is paired with AfterDrawBorder even
                // when drawing throws.
                this.AfterDrawBorder(e);
            }
        }

        /// <summary>
        /// The transform is saved and reset, the endpoints are mapped with the saved matrix, and
        /// the line is drawn in device space.
        /// </summary>
        private void internalDrawContentDashed(PaintArgs e)
        {
            IGraphicsStateEx gs = e.Graphics.SaveTransform(true);
            try
            {
                e.Graphics.ResetTransform();
                Drawing.Drawing2D.Matrix mx = gs.Matrix;
                PointF a = StartPoint.TransformPoint(mx);
                PointF b = EndPoint.TransformPoint(mx);
                float f = mx.Elements[0];

                this.BeforeDrawBorder(e);
                var pen = WideLineCapSupport.PreparePen(
                    e.Graphics.DrawingFactory,
                    this.Border, 2.0f);
                // Scales the width by the matrix's first element; at a zoom of 2, a pen 3 wide
                // becomes 6, keeping its on-screen thickness once the transform is reset.
                pen.Width *= f;
                e.Graphics.DrawLine(pen, a, b);
            }
            finally
            {
                this.AfterDrawBorder(e);
                // Restores the saved transform last, after AfterDrawBorder, so later drawing sees
                // the original matrix again.
                e.Graphics.RestoreTransform(gs);
            }
        }

        /// <summary>
        /// Solid pens take the transformed path, and any other dash style takes the device-space
        /// path.
        /// </summary>
        protected override void internalDrawContent(PaintArgs e)
        {
            if (this.Border.DashStyle == DashStyle.Solid)
            {
                this.internalDrawContentSolid(e);
                return;
            }
            this.internalDrawContentDashed(e);
        }

        /// <summary>
        /// Left empty because the line itself is already drawn with the Border pen.
        /// </summary>
        protected override void internalDrawBorder(PaintArgs e)
        { }

        /// <summary>
        /// Adds no elements of its own; the helper wraps the base serialization.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            h.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return GetStaticIcon(args);
        }

        /// <summary>
        /// Builds the icon from the XAML resource at the requested size and background, keyed by
        /// the type's full name.
        /// </summary>
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef(
                typeof(Arrow).FullName,
                Resources.PfeilXaml, args.Size,
                args.BackColor);
        }
    }
}
