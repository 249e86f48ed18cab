/*
 * Exposes a TextElement's text, font, text effect, background, border and shadow settings as
 * editable properties for a property grid, forwarding each get and set to the element held in
 * m_te. The static constructor registers the type with LtPropertySpecTypeDescriptionProvider, and
 * the attributes on each property give its category, label resource, editor and converter. Sizes
 * are shown in points and converted to and from the element's coordinates through
 * LayoutMetricHelper. Pen-backed settings change by building a replacement Pen.
 */
using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;
using BriveVik.Common.TypeConverter;
using BriveVik.Common;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Graphics;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class TextElementSurrogateEinstellungen
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or any static
        /// member is used, so registration is done before an instance can reach a property grid.
        /// </summary>
        static TextElementSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TextElementSurrogateEinstellungen));
        }

        /// <summary>
        /// The edited element that every property reads and writes through; the constructor does no
        /// null check, so a null element fails on the first property access.
        /// </summary>
        protected TextElement m_te;

        public TextElementSurrogateEinstellungen(TextElement te)
        {
            m_te = te;
        }

        /// <summary>
        /// Named in the Condition of the Text property's attribute; the base returns 1 and derived
        /// classes can override it to change that condition.
        /// </summary>
        protected virtual int ShowTextProperty => 1;

        [CategoryText]
        [LTPropertyRes("Inhalt",
            Condition = "ShowTextProperty"
            )]
        [Editor(typeof(ScriptingMultilineTextEditorWinforms), typeof(Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(MultilineTextConverter))]
        [ScriptingContextProviderProperty("ScriptingContextProvider")]
        public string Text { get => m_te.Text; set => m_te.Text = value; }

        /// <summary>
        /// Named in the ScriptingContextProviderProperty attribute on Text; it yields null when the
        /// element is not a ScriptableTextElement, because the as-cast gives null rather than
        /// throwing.
        /// </summary>
        IScriptingContextProvider ScriptingContextProvider { get => (m_te as ScriptableTextElement)?.ScriptingContextProvider; }

        [CategoryText]
        [LTPropertyRes("Ausrichtung"
            )]
        [TypeConverter(typeof(Common.TypeConverter.HorizontalStringAlignmentTypeConverter))]
        public StringAlignment HorizontalAlignment { get => m_te.HorizontalAlignment; set => m_te.HorizontalAlignment = value; }

        [CategorySchrift]
        [LTPropertyRes("Schriftart"
            )]
        [Editor(typeof(FontEditor), typeof(Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font Font
        {
            // Font conversion uses the element itself as the metric context, whereas the distance
            // properties below use m_te.Parent.
            get => LayoutMetricHelper.GetCoordsFontInPoints(m_te.Font, m_te);
            set => m_te.Font = LayoutMetricHelper.GetPointFontInCoords(value, m_te);
        }

        [CategorySchrift]
        [LTPropertyRes("Schriftfarbe", Order = 11
            )]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color TextColor
        {
            // The brush need not be solid, so the getter reports a single representative colour;
            // setting any colour replaces the brush with a SolidBrush, so any other kind of brush
            // is lost.
            get => m_te.TextBrush.GetRepresentativeColor();
            set => m_te.TextBrush = new SolidBrush(value);
        }

        [CategoryTexteffekt]
        [LTPropertyRes("Art"
            )]
        [TypeConverter(typeof(TextShadowTypeConverter))]
        public TextShadow TextShadow { get => m_te.TextShadow; set => m_te.TextShadow = value; }

        [CategoryTexteffekt]
        [LTPropertyRes("Breite")]
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterPt))]
        [Editor(typeof(LineWidthEditorPt), typeof(Drawing.Design.LTTypeEditor))]
        public float TextShadowWidth
        {
            // Stored in coordinates relative to the parent and shown in points, converted on both
            // get and set.
            get => LayoutMetricHelper.GetCoordsDistanceInPoints(m_te.TextShadowWidth, m_te.Parent);
            set => m_te.TextShadowWidth = LayoutMetricHelper.GetPointDistanceInCoords(value, m_te.Parent);
        }

        [CategoryTexteffekt]
        [LTPropertyRes("Farbe")]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush TextShadowBrush
        {
            get => m_te.TextShadowBrush;
            set => m_te.TextShadowBrush = value;
        }

        [CategoryHintergrund]
        [LTPropertyRes("Fuellung", Order = 10)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual Brush Fill
        {
            get => m_te.Fill;
            set => m_te.Fill = value;
        }

        [CategoryRahmen]
        [LTPropertyRes("Farbe", Order = 11)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color BorderColor
        {
            get => m_te.Border.Color;
            // Pens are replaced, not modified: the new Pen keeps the current width and takes the
            // chosen colour, so BorderColor and BorderWidth each keep the other's value.
            set => m_te.Border = new Pen(value, m_te.Border.Width);
        }

        [CategoryRahmen]
        [LTPropertyRes("Breite", Order = 12)]
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterPt0AsHaarlinie))]
        [Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(Drawing.Design.LTTypeEditor))]
        public virtual float BorderWidth
        {
            get => LayoutMetricHelper.GetCoordsDistanceInPoints(m_te.Border.Width, m_te.Parent);
            set
            {
                // Negative widths throw before any conversion; zero passes through and is
                // converted like any other value.
                if (value < 0) throw new ArgumentException();

                m_te.Border = new Pen(m_te.Border.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, m_te.Parent));
            }
        }

        [CategoryRahmen]
        [LTPropertyRes("Schattenfarbe", Order = 31)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color ShadowColor
        {
            get => m_te.Shadow.Color;
            // As with the border, the shadow pen is rebuilt with its existing width so only the
            // colour changes.
            set => m_te.Shadow = new Pen(value, m_te.Shadow.Width);
        }

        [CategoryRahmen]
        [LTPropertyRes("Schattenabstand", Order = 32)]
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterPt))]
        [Editor(typeof(LineWidthEditorPt), typeof(Drawing.Design.LTTypeEditor))]
        public virtual float ShadowWidth
        {
            get => LayoutMetricHelper.GetCoordsDistanceInPoints(m_te.Shadow.Width, m_te.Parent);
            set
            {
                // Same rule as BorderWidth: negative distances throw, and the new Pen keeps the
                // shadow's current colour.
                if (value < 0) throw new ArgumentException();

                m_te.Shadow = new Pen(m_te.Shadow.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, m_te.Parent));
            }
        }
    }
}
