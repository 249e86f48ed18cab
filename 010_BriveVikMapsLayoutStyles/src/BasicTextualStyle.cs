/*
 * Defines a text style made of a brush and a font, expected to use pixel or world units; by
 * default it is black 12-pixel Segoe UI. The Brush setter keeps a solid-brush flag in step. The
 * property-grid wrappers change the colour of a solid brush in place and store a copy of an edited
 * font, and both raise the base change events. XML reading follows the same helper pattern as the
 * other styles and passes the loaded font to CheckAutoFontReplacement. The font is also reported
 * as the style's one external resource.
 */
using System;
using BriveVik.Drawing;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Basis-Implementierung eines textuellen Stils.
    /// </summary>
    [DefaultResourceClass(typeof(PropertiesResources))]
    public class BasicTextualStyle : BasicStyle, IMutualTextualStyle, IExternalResourceDependent
    {
        /// <summary>
        /// Registers this type with the property-spec type description provider once, before the
        /// type is first used.
        /// </summary>
        static BasicTextualStyle()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BasicTextualStyle));
        }

        protected Brush m_brush = new SolidBrush(Color.Black);
        protected Font  m_font  = new Font("Segoe UI", 12, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// True when m_brush is a SolidBrush. It is set by the Brush setter and by Clone; EditColor
        /// leaves it alone because it only changes the colour.
        /// </summary>
        protected bool  m_brushIsSolid = true;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public BasicTextualStyle()
        {

        }

        /// <summary>
        /// Dupliziert das Präsentationsstilobjekt.
        /// </summary>
        public override object Clone()
        {
            // Builds a BasicTextualStyle directly and clones brush and font, so the two styles can
            // be edited independently.
            BasicTextualStyle nClone = new BasicTextualStyle();

            nClone.m_brush          = (Brush)m_brush.Clone();
            nClone.m_font           = (Font)m_font.Clone();
            nClone.m_brushIsSolid   = m_brushIsSolid;

            CopyBaseMembers(nClone);

            return nClone;
        }

        public BriveVik.Drawing.Brush Brush
        {
            get { return m_brush; }
            set 
            { 
                m_brush = value;
                // Keeps the solid flag in step with the brush, and a null brush gives false.
                m_brushIsSolid = value is SolidBrush;
            }
        }

        public BriveVik.Drawing.Font Font
        {
            get { return m_font; }
            set 
            {
                m_font = value;
                // Stores the font first and then asserts pixel or world units; null passes the
                // assertion.
                TraceHelper.Assert(value == null || value.Unit == GraphicsUnit.Pixel || value.Unit == GraphicsUnit.World);
            }
        }

        [CategoryDarstellung, PropertyTextColor]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual BriveVik.Drawing.Color EditColor
        {
            // Only a solid brush has a single colour to show, so other brushes report the default
            // colour.
            get { return m_brush is SolidBrush sb ? sb.Color : default(BriveVik.Drawing.Color); }
            set
            {
                // Does nothing for a non-solid brush or an unchanged colour. Otherwise the
                // existing brush's colour is changed in place, so code holding the Brush object
                // sees the new colour.
                if (!(m_brush is SolidBrush sb) || 
                    sb.Color == value)
                    return;

                RaisePropertyChanging();
                sb.Color = value;
                RaisePropertyChanged();
            }
        }

        [CategoryDarstellung, PropertyFont]
        [Editor(typeof(MapFontEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(MapFontConverter))]
        public Font EditFont
        {
            get => m_font;
            set
            {
                // Null is rejected here, while the plain Font setter accepts it.
                if (value == null)
                    throw new ArgumentNullException();

                if (Equals(value, m_font))
                    return;
                TraceHelper.Assert(value == null || value.Unit == GraphicsUnit.Pixel || value.Unit == GraphicsUnit.World);

                RaisePropertyChanging();
                // Stores a copy, so later changes to the caller's font object do not reach the
                // style.
                m_font = value.CloneTyped();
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
            set { EditUnitSupport.SetUnitAndScaleValues(this, value); }
        }

        #region ...from TextualPresentationStyle
        /// <summary>
        /// Liest XML.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            // Brush is assigned through its property so the solid flag follows the loaded brush,
            // while the font goes straight to the field without the unit assertion.
            rh.ReadDelayed("Brush", ab => Brush = ab);
            rh.ReadDelayed("Font",  af => m_font = af);

            rh.ReadElements(base.ReadXml);

            // Runs after ReadElements so it sees the font read from the document.
            rh.CheckAutoFontReplacement(Font);
        }

        /// <summary>
        /// Schreibt XML.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            // Base attributes are written before the Brush and Font elements.
            wh.WriteBaseClass(base.WriteXml);

            wh.Write("Brush", Brush);
            wh.Write("Font",  Font);
        }

        #endregion

        System.Collections.Generic.IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Yields exactly one resource, built from the current font.
            yield return new ExternalFontResource(Font);
        }

        #region Implementation of IScaleDependentStyle

        /// <summary>
        /// Skaliert den Textstil mit dem übergebenen Faktor.
        /// </summary>
        public override void Scale(float fakX, float fakY)
        {
            // Replaces the font with the result of scaling it by fakY, and fakX has no effect.
            m_font = m_font.Scale(fakY);
        }

        #endregion
    }
}
