using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents;
using WindowlessComponent = BriveVik.WindowlessComponents.WindowlessComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Stellvertreterklasse für die Darstellungsseite eines WindowlessComponent.
    /// Die abgeleiteten Einstellungsseiten (Rechteck, Nordpfeil, Maßstab, Text, Rasterebene) legen
    /// ihre Eigenschaften auf m_wc an; diese Klasse hält das Element, seine Dienste und seine Verben
    /// und zeigt Füllung, Rahmen und Schatten des Elements, wo es deren Bearbeitung erlaubt.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class GenericSurrogateDarstellung : VerbHost, IWindowlessComponentSurrogate
    {
        static GenericSurrogateDarstellung()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GenericSurrogateDarstellung));
        }

        /// <summary>
        /// Referenz auf das WC Originalobjekt
        /// </summary>
        protected WindowlessComponent m_wc;

        public GenericSurrogateDarstellung(WindowlessComponent wc)
        {
            if (wc == null) throw new ArgumentNullException(nameof(wc));
            ShowExtendedProperties = SettingsGrid.GetShowExtendedProperties();
            m_wc = wc;
            GenericSurrogate.AutoAddVerbs(this, m_wc);
        }

        public WindowlessComponent WindowlessComponent => m_wc;

        /// <summary>
        /// If some general properties need not be shown, set this to false.
        /// </summary>
        public bool ShowExtendedProperties { get; protected set; }

        /// <summary>
        /// Condition of the fill, border and shadow rows: the element's own (0 hides them).
        /// </summary>
        protected int AllowUserEditAppearance => m_wc.AllowUserEditAppearance;

        // The rows are named as on the text and image pages, so a merged page of several elements joins them.
        [CategoryHintergrund]
        [LTPropertyRes("Fuellung", Order = 10, Condition = "AllowUserEditAppearance")]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual Brush Fill
        {
            get => m_wc.Fill;
            set => m_wc.Fill = value;
        }

        // The border is written as a changed copy of its pen, so an arrow keeps its line caps.
        Pen ChangedBorder(Action<Pen> change)
        {
            Pen pen = (Pen)m_wc.Border.Clone();
            change(pen);
            return pen;
        }

        [CategoryRahmen]
        [LTPropertyRes("Farbe", Order = 11, Condition = "AllowUserEditAppearance")]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color BorderColor
        {
            get => m_wc.Border.Color;
            set => m_wc.Border = ChangedBorder(p => p.Color = value);
        }

        [CategoryRahmen]
        [LTPropertyRes("Breite", Order = 12, Condition = "AllowUserEditAppearance")]
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterPt0AsHaarlinie))]
        [Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
        public virtual float BorderWidth
        {
            get => LayoutMetricHelper.GetCoordsDistanceInPoints(m_wc.Border.Width, m_wc.Parent);
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException();
                m_wc.Border = ChangedBorder(p => p.Width = LayoutMetricHelper.GetPointDistanceInCoords(value, m_wc.Parent));
            }
        }

        [CategoryRahmen]
        [LTPropertyRes("Linienstil", Order = 13, Condition = "AllowUserEditAppearance")]
        [Editor(typeof(DashStyleEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(DashStyleTypeConverter))]
        public virtual DashStyle BorderDashStyle
        {
            get => m_wc.Border.DashStyle;
            set => m_wc.Border = ChangedBorder(p => p.DashStyle = value);
        }

        [CategoryRahmen]
        [LTPropertyRes("Schattenfarbe", Order = 31, Condition = "AllowUserEditAppearance")]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color ShadowColor
        {
            get => m_wc.Shadow.Color;
            set => m_wc.Shadow = new Pen(value, m_wc.Shadow.Width);
        }

        [CategoryRahmen]
        [LTPropertyRes("Schattenabstand", Order = 32, Condition = "AllowUserEditAppearance")]
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterPt))]
        [Editor(typeof(LineWidthEditorPt), typeof(LTTypeEditor))]
        public virtual float ShadowWidth
        {
            get => LayoutMetricHelper.GetCoordsDistanceInPoints(m_wc.Shadow.Width, m_wc.Parent);
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException();
                m_wc.Shadow = new Pen(m_wc.Shadow.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, m_wc.Parent));
            }
        }

        /// <inheritdoc/>
        protected override object InternalGetService(Type serviceType)
        {
            object res = m_wc?.GetService(serviceType);
            if (res != null) return res;

            return base.InternalGetService(serviceType);
        }

        /// <inheritdoc/>
        public WindowlessComponent GetWindowlessComponent()
        {
            return m_wc;
        }
    }
}
