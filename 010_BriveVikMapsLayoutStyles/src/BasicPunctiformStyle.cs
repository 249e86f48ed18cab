/*
 * Defines a point symbol style that draws a transparent image at a size given in the style's unit,
 * coloured with a representative colour derived from its brush. The Brush and EditBrush setters
 * and ReadXml recompute that colour, so brush and colour stay in step. The nested Renderer reads
 * the style's size, unit, colour and image at draw time, converts the size to output units and
 * places the image around the given location according to the alignment. The property-grid
 * wrappers (EditBrush, EditSize, EditUnit, TransparentImage) compare before assigning and raise
 * the base class's changing and changed events, while the plain Brush and Size setters do not.
 * Cloning, XML reading and writing, and scaling add the symbol's own state to the base style
 * members.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using System.Drawing.Design;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Geometry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Stellt einen Symbolstil dar.
    /// </summary>
    [DefaultResourceClass(typeof(PropertiesResources))]
    public class BasicPunctiformStyle : BasicStyle, IPunctiformStyle
    {
    

        /// <summary>
        /// Image drawn for the symbol. It starts as the DefaultTransparentImage instance, while the
        /// TransparentImage setter and Clone store copies rather than the object they were given.
        /// </summary>
        private TransparentImage m_ti = DefaultTransparentImage.Instance;

        /// <summary>
        /// Default colour shared by all instances. Both the initial brush and the initial
        /// representative colour come from it, so they agree before any brush is assigned.
        /// </summary>
        private static BriveVik.Drawing.Color s_defColor = BriveVik.Drawing.Color.Red;
        private BriveVik.Drawing.Color m_clrRep = s_defColor;
        private BriveVik.Drawing.Brush m_brush = new SolidBrush(s_defColor);
        /// <summary>
        /// Symbol height in the style's Unit, 1 by default. The drawn width follows from the
        /// image's width-to-height ratio.
        /// </summary>
        private float m_fSize = 1;

        /// <summary>
        /// Pinsel, mit der das Symbol ausgefüllt sein soll.
        /// </summary>
        public BriveVik.Drawing.Brush Brush
        {
            get { return m_brush; }
            set
            {
                m_brush = value;
                // Recomputes the representative colour from the new brush. Unlike EditBrush, this
                // setter neither compares values nor raises change events.
                m_clrRep = CommonBrush.GetRepresentativeColor(m_brush);
            }
        }

        /// <summary>
        /// Stellvertretende Farbe des Styles.
        /// </summary>
        public BriveVik.Drawing.Color RepresentativeColor => m_clrRep;

        /// <summary>
        /// Registers this type with the property-spec type description provider once, before the
        /// type is first used.
        /// </summary>
        static BasicPunctiformStyle()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicPunctiformStyle));
        }

        #region Implementation IStyle

        /// <summary>
        /// Klont das Objekt.
        /// </summary>
        public override object Clone()
        {
            // Typ erzeugen lassen, dadurch kann der "Clone"-Aufruf in Subklassen verwendet werden
            BasicPunctiformStyle nClone = (BasicPunctiformStyle)Activator.CreateInstance(GetType());
            // The instance above comes from GetType(), so a subclass gets a clone of its own type,
            // provided it has a public parameterless constructor. Brush and image are cloned so
            // the copy can be changed independently of this style.
            if (m_brush != null) nClone.m_brush = (BriveVik.Drawing.Brush)m_brush.Clone();
            nClone.m_clrRep = m_clrRep;
            nClone.m_ti = (TransparentImage)m_ti.Clone();
            nClone.Size = Size;

            // Copies name, Guid, service provider, visibility, unit, edit flags and scale range.
            // The cached renderer is not copied, so the clone's CreateRenderer builds a renderer
            // bound to the clone.
            CopyBaseMembers(nClone);

            return nClone;
        }

        /// <summary>
        /// Liest XML.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            // Attribute
            m_fSize = rh.GetAttribute("Size", m_fSize);
            // Registers a handler for the Brush element instead of reading it now. The handler
            // assigns the field directly, so the representative colour has to be refreshed after
            // the elements are read.
            rh.ReadDelayed("Brush", af => m_brush = af);

            // Lets the base class read its attributes through the same reader while the child
            // elements, including the delayed Brush, are processed.
            rh.ReadElements(base.ReadXml);

            // Fallback für alte Versionen:
            m_clrRep = CommonBrush.GetRepresentativeColor(m_brush);

            // Reads the image with the current image as fallback, so a document without a
            // TransparentImage element keeps the default image.
            m_ti = (TransparentImage)rh.Read("TransparentImage", m_ti);
        }

        /// <summary>
        /// Schreibt XML.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wrh = new LTXmlWriterHelper(writer);

            // Attribute
            wrh.WriteAttributeString("Size", m_fSize);

            // Base attributes are written before the Brush and TransparentImage elements below,
            // because XmlWriter accepts attributes only before an element's content.
            wrh.WriteBaseClass(base.WriteXml);

            wrh.Write("Brush", m_brush);
            wrh.Write("TransparentImage", m_ti);
        }

        /// <summary>
        /// Größe des Symbols in Unit.
        /// </summary>
        public float Size
        {
            get { return m_fSize; }
            set { m_fSize = value; }
        }

        /// <summary>
        /// Draws the symbol of the style it was created for. It holds a reference to the style, not
        /// a copy, so later edits to the style show up in the next draw.
        /// </summary>
        protected class Renderer : IPunctiformStyleRenderer
        {
            public Renderer(BasicPunctiformStyle ls) { Style = ls; }
            public BasicPunctiformStyle Style { get; set; }

            /// <summary>
            /// Zeichnet eine MapPunctiform.
            /// </summary>
            public void DrawSymbol(PunctiformStyleDrawArgs e)
            {

                // Converts Size from the style's Unit to output units when a styling context is
                // present. Without a context, the raw Size is used unchanged.
                float size = e.StylingContext != null ? e.StylingContext.ToOutputSize(Style.Size, Style.Unit) : Style.Size;
                BriveVik.Drawing.Color color = Style.RepresentativeColor;
                // A fill colour in the draw arguments overrides the colour derived from the brush.
                if (e.FillColor.HasValue)
                    color = e.FillColor.Value;

                // Size
                BriveVik.Drawing.SizeF outputSize = new BriveVik.Drawing.SizeF(size * Style.TransparentImage.GetRationWidthPerHeight(), size);
                // Width is the height times the image's width-per-height ratio: size 10 with a
                // ratio of 1.5 gives 15 x 10. An override size replaces both values and also
                // switches off AdaptOutputRatio below.
                if (e.OverrideOutputSize.HasValue)
                    outputSize = e.OverrideOutputSize.Value;

                // Location
                PointF location = e.Location;
                // Shifts the point by an offset computed from both alignments and the final output
                // size, so the image is positioned relative to the location as the alignment
                // requests.
                location += AlignmentOffset.GetCenteredRectOffset(e.HorizontalAlignment, e.VerticalAlignment, outputSize);


                // Specify
                TransparentImageDrawArgs args = new TransparentImageDrawArgs(e.Graphics, outputSize, location, color);
                args.AutoCalcShouldConvertToBitmaps();
                // The cache comes from the optional service provider. A missing provider or
                // service leaves it null, which the assertion below reports, but drawing still
                // goes ahead.
                args.BitmapReplacementCache = e.ServiceProvider?.GetService(typeof(BitmapReplacementCache)) as BitmapReplacementCache;
                // The image may adapt its aspect ratio only when the size was computed here, not
                // when the caller fixed it.
                args.AdaptOutputRatio = !e.OverrideOutputSize.HasValue;
                args.LineStyle = e.Outline;
                TraceHelper.Assert(
                    args.BitmapReplacementCache != null, 
                    "Performance-Warning: PunctiformStyleDrawArgs.ServiceProvider sollte einen BitmapReplacementCache liefern!",
                    false);
                // Each read of Style.TransparentImage returns a fresh clone, so drawing never
                // works on the style's own image instance.
                Style.TransparentImage.DrawImages(args);
            }
        }

        /// <summary>
        /// Created on the first CreateRenderer call and returned on every later call, so each style
        /// instance has one renderer.
        /// </summary>
        private Renderer _renderer;

        /// <summary>
        ///  Erzeugt einen PunktstilRenderer 
        /// </summary>
        public IPunctiformStyleRenderer CreateRenderer()
        {
            if (_renderer == null)
                _renderer = new Renderer(this);
            return _renderer;
        }

        #endregion

        /// <summary>
        /// Subclasses override these Allow flags. Each one is named as the Condition of the
        /// matching property-grid attribute.
        /// </summary>
        protected virtual bool AllowEditBrush => true;

        [CategoryDarstellung, PropertyFill(Condition = nameof(AllowEditBrush))]
        [Editor(
            typeof(BrushDropDownEditor),
            typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual Brush EditBrush
        {
            get { return m_brush; }
            set
            {
                // Compares with the brush comparer instead of by reference, so assigning an equal
                // brush raises no events.
                if (CommonBrushComparer.Instance.Compare(value, EditBrush) == 0)
                    return;

                RaisePropertyChanging();
                m_brush = value;
                m_clrRep = CommonBrush.GetRepresentativeColor(m_brush);
                RaisePropertyChanged();
            }
        }

        protected virtual bool AllowEditSize => true;

        [CategoryDarstellung, PropertySymbolSize(Condition = nameof(AllowEditSize))]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
        public float EditSize
        {
            get { return Size; }
            set
            {
                // Uses exact float comparison, and only a changed value raises the change events.
                if (value == EditSize)
                    return;

                RaisePropertyChanging();
                Size = value;
                RaisePropertyChanged();
            }
        }

        [CategoryUnits, PropertyUnit(Condition = nameof(AllowUserEditUnit))]
        [TypeConverter(typeof(UnitsConverter))]
        [Editor(typeof(UnitsEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Units EditUnit
        {
            get { return Unit; }
            // Hands the new unit and this style to EditUnitSupport. RefreshProperties.All makes
            // the property grid reread all properties after the change.
            set { EditUnitSupport.SetUnitAndScaleValues(this, value); }
        }

        protected virtual bool AllowEditTransparentImage => true;

        [CategoryDarstellung, PropertyImage(Condition = nameof(AllowEditTransparentImage))]
        [Editor(typeof(TransparentImageFlexiEditor), typeof(LTTypeEditor))]
        public TransparentImage TransparentImage
        {
            // Returns a copy, so a caller editing the result does not change the style until it
            // assigns the image back.
            get { return (TransparentImage)m_ti.Clone(); }
            set
            {
                // Equals decides whether anything changed, and an equal image is ignored. The
                // stored value is a copy of the assigned image.
                if (Equals(value, m_ti))
                    return;

                RaisePropertyChanging();
                m_ti = (TransparentImage)value.Clone();
                RaisePropertyChanged();
            }
        }

        #region Implementation of IScaleDependentStyle

        /// <summary>
        /// Skaliert den Symbolstil mit dem übergebenen Faktor.
        /// </summary>
        public override void Scale(float fakX, float fakY)
        {
            // Only the vertical factor is used, since Size is the symbol height. For example, size
            // 4 with fakY 2.5 becomes 10, and fakX has no effect.
            m_fSize *= fakY;
        }

        #endregion
    }
}
