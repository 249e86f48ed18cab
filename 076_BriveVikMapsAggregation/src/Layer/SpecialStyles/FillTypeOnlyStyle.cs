using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

namespace BriveVik.Maps.Layout.Styles.Special
{
    /// <summary>
    /// Area style of the aggregation layers: it holds no colours of its own but says how the
    /// colour of each aggregate (its brush) is turned into the brush and pen that paint the area.
    /// </summary>
    [DefaultResourceClass(typeof(BriveVik.Maps.Aggregation.Layer.SpecialStyles.SpecialStyles_Resources))]
    public class FillTypeOnlyStyle : BasicStyle
    {
        static FillTypeOnlyStyle()
        {
            // The style pages show the marked properties alone, as on the other styles.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(FillTypeOnlyStyle));
        }

        /// <summary>
        /// How an aggregate's area is painted. Solid is the plain default.
        /// </summary>
        [TypeConverter(typeof(StylesTypeConverter))]
        public enum Styles
        {
            /// <summary>Filled with the aggregate's brush.</summary>
            Solid,
            /// <summary>Filled uniformly with <see cref="EinheitlichBrush"/>.</summary>
            Fill,
            /// <summary>Hatched in the aggregate's colour, with a border band when a border width is set.</summary>
            Hatch,
            /// <summary>Only a band along the border in the aggregate's colour.</summary>
            Randfaerbung,
            /// <summary>Filled with the aggregate's brush as it is.</summary>
            Brushed,
            /// <summary>Filled from elsewhere: the style paints nothing itself.</summary>
            InternalA,
            /// <summary>Not painted.</summary>
            Invisible,
        }

        /// <summary>
        /// Shows the style values by their German names.
        /// </summary>
        public class StylesTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
        {
            public StylesTypeConverter()
                : base(new object[] { Styles.Solid, Styles.Fill, Styles.Hatch, Styles.Randfaerbung, Styles.Brushed, Styles.InternalA, Styles.Invisible },
                    new string[] { "Gefüllt", "Einheitlich gefüllt", "Schraffiert", "Randfärbung", "Gefüllt mit dem Pinsel des Gebiets", "Intern", "Unsichtbar" })
            {
            }
        }

        private Styles m_style = Styles.Solid;
        private float m_borderWidth;
        private Brush m_einheitlichBrush = new SolidBrush(Color.Transparent);

        public override object Clone()
        {
            // Activator keeps the runtime subclass, which needs a public parameterless constructor.
            var result = (FillTypeOnlyStyle)Activator.CreateInstance(this.GetType());
            CopyMembers(result);
            return result;
        }

        protected virtual void CopyMembers(FillTypeOnlyStyle dst)
        {
            dst.m_style = m_style;
            dst.m_borderWidth = m_borderWidth;
            dst.m_einheitlichBrush = m_einheitlichBrush == null ? null : (Brush)m_einheitlichBrush.Clone();
            CopyBaseMembers(dst);
        }

        public override void Scale(float fakX, float fakY)
        {
            m_borderWidth *= fakY;
        }

        [CategoryDarstellung]
        [PropertyFillStyle]
        [RefreshProperties(RefreshProperties.All)]
        public Styles Style
        {
            get { return m_style; }
            set
            {
                if (m_style == value)
                    return;
                RaisePropertyChanging();
                m_style = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Width of the border band (Hatch, Randfaerbung) in <see cref="BasicStyle.Unit"/>.
        /// </summary>
        public float BorderWidth
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; }
        }

        [CategoryDarstellung]
        [LTPropertyRes("Randbreite", Order = 320, Condition = nameof(ShowBorderWidth))]
        [TypeConverter(typeof(LineWidthConverter))]
        public float _EditBorderWidth
        {
            get { return m_borderWidth; }
            set
            {
                if (m_borderWidth == value)
                    return;
                RaisePropertyChanging();
                m_borderWidth = value;
                RaisePropertyChanged();
            }
        }

        private bool ShowBorderWidth => m_style == Styles.Hatch || m_style == Styles.Randfaerbung;

        /// <summary>
        /// The brush of the uniform fill (<see cref="Styles.Fill"/>).
        /// </summary>
        [CategoryDarstellung]
        [PropertyFill(Order = 311, Condition = nameof(ShowEinheitlichBrush))]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush EinheitlichBrush
        {
            get { return m_einheitlichBrush; }
            set
            {
                if (m_einheitlichBrush == value)
                    return;
                RaisePropertyChanging();
                m_einheitlichBrush = value;
                RaisePropertyChanged();
            }
        }

        private bool ShowEinheitlichBrush => m_style == Styles.Fill;

        /// <summary>
        /// Turns the aggregate's brush into the brush and pen to paint with; either may be null
        /// (nothing filled, no outline).
        /// </summary>
        public void Prepare(IStylingContext stylingContext, Brush aggregateBrush, out Brush brush, out Pen pen)
        {
            brush = null;
            pen = null;
            switch (m_style)
            {
                case Styles.Solid:
                case Styles.Brushed:
                    brush = aggregateBrush;
                    break;
                case Styles.Fill:
                    brush = m_einheitlichBrush;
                    break;
                case Styles.Hatch:
                    if (aggregateBrush != null)
                    {
                        brush = new HatchBrush(HatchStyle.BackwardDiagonal, CommonBrush.GetRepresentativeColor(aggregateBrush), Color.Transparent);
                        pen = CreateBorderPen(stylingContext, aggregateBrush);
                    }
                    break;
                case Styles.Randfaerbung:
                    if (aggregateBrush != null)
                        pen = CreateBorderPen(stylingContext, aggregateBrush);
                    break;
            }
        }

        private Pen CreateBorderPen(IStylingContext stylingContext, Brush aggregateBrush)
        {
            if (m_borderWidth <= 0f)
                return null;
            float width = stylingContext == null ? m_borderWidth : stylingContext.ToOutputSize(m_borderWidth, Unit);
            // The band lies inside the area, so neighbouring aggregates do not paint over each other.
            return new Pen(CommonBrush.GetRepresentativeColor(aggregateBrush), width) { Alignment = PenAlignment.Inset };
        }

        public override void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            m_style = (Styles)Enum.Parse(typeof(Styles), r.GetAttribute(nameof(Style), Styles.Solid.ToString()));
            m_borderWidth = r.GetAttribute(nameof(BorderWidth), 0f);
            r.ReadDelayed(nameof(EinheitlichBrush), ab => m_einheitlichBrush = ab);
            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString(nameof(Style), m_style.ToString());
            w.WriteAttributeString(nameof(BorderWidth), m_borderWidth);
            w.WriteBaseClass(base.WriteXml);
            if (m_einheitlichBrush != null)
                w.Write(nameof(EinheitlichBrush), m_einheitlichBrush);
        }
    }
}
