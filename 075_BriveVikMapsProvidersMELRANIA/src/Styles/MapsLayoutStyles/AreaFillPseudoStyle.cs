/*
 * AreaFillPseudoStyle lets an area layer's shadow settings and one fill for all of its areas be
 * edited as a single style. Create builds an AreaFillPseudoDarstellung from a MelraniaAreaLayer,
 * taking the shadow colour and width and a brush that all areas share. The style is built from
 * that darstellung and edits the object held in its Darstellung. Apply then writes the shadow
 * values back to the layer and gives every area slot the one brush. Because the style edits its
 * own Darstellung, Apply should be given the style's AreaFillPseudoDarstellung rather than the
 * object passed to the constructor. As an IArealStyle it draws only the fill, with a transparent
 * pen.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    [DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
    [StyleUnitUnused]
    internal class AreaFillPseudoStyle : BaseStyle, IArealStyle
    {
        /// <summary>
        /// Turns off label editing, unit editing and the visibility and scale-range fields. The
        /// base defaults for these are true or 1.
        /// </summary>
        public AreaFillPseudoStyle(AreaFillPseudoDarstellung pseudoDarstellung)
            : base(pseudoDarstellung)
        {
            AllowEditUnit = false;
            ShowLabel = false;
            ShowScaleDependentStyle = 0;
            ShowVisible = 0;
        }

        /// <summary>
        /// The cast holds because the only constructor takes an AreaFillPseudoDarstellung.
        /// </summary>
        public AreaFillPseudoDarstellung AreaFillPseudoDarstellung => (AreaFillPseudoDarstellung)Darstellung;
        /// <summary>
        /// The copy is built from the current darstellung through the constructor, so it gets a new
        /// Guid and the same reduced set of editable fields.
        /// </summary>
        public override object Clone() => new AreaFillPseudoStyle(AreaFillPseudoDarstellung);

        static AreaFillPseudoStyle()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AreaFillPseudoStyle));
        }

        #region IArealStyle

        /// <summary>
        /// A null AllAreasBrush, which Create produces when the areas have different brushes, is
        /// passed on here unchanged.
        /// </summary>
        Brush IArealStyle.Brush => AllAreasBrush;

        Pen IArealStyle.Pen => Pens.Transparent;

        /// <summary>
        /// Renders through a temporary BasicArealStyle set up with the same brush and transparent
        /// pen, so no outline is drawn.
        /// </summary>
        public IArealStyleRenderer CreateRenderer()
        {
            BasicArealStyle basic = new BasicArealStyle();
            basic.Brush = AllAreasBrush;
            basic.Pen = Pens.Transparent;
            return basic.CreateRenderer();
        }

        #endregion

        /// <summary>
        /// Returning 0 hides InternalID even when extended editing is allowed.
        /// </summary>
        public override int ShowInternalID => 0;

        /// <summary>The style list shows the style's name (its legend text), as the other styles do.</summary>
        public override string ToString() => Name;

        [CategoryDarstellung]
        [PropertyEffectWidth]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
        public float Schattenbreite
        {
            get { return AreaFillPseudoDarstellung.Schattenbreite; }
            set
            {
                // Floats are compared exactly, so any different value raises the Changing/Changed
                // pair.
                if (value == Schattenbreite)
                    return;
                RaisePropertyChanging("Schattenbreite");
                AreaFillPseudoDarstellung.Schattenbreite = value;
                RaisePropertyChanged("Schattenbreite");
            }
        }

        [CategoryDarstellung]
        [PropertyShadowColor]
        [Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(Common.TypeConverter.ColorRGBTypeConverter))]
        public Color Schattenfarbe
        {
            get { return AreaFillPseudoDarstellung.Schattenfarbe; }
            set
            {
                if (value == Schattenfarbe)
                    return;
                RaisePropertyChanging("Schattenfarbe");
                AreaFillPseudoDarstellung.Schattenfarbe = value;
                RaisePropertyChanged("Schattenfarbe");
            }
        }

        [CategoryDarstellung]
        [PropertyFill]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush AllAreasBrush
        {
            get { return AreaFillPseudoDarstellung.AllAreasBrush; }
            set
            {
                // There is no equality check here, so every assignment raises both events, even
                // when the brush is the same.
                RaisePropertyChanging("AllAreasBrush");
                AreaFillPseudoDarstellung.AllAreasBrush = value;
                RaisePropertyChanged("AllAreasBrush");
            }
        }
    }

    internal class AreaFillPseudoDarstellung : IDarstellung
    {
        public bool Invisible { get; set; }
        public string Comment { get; set; }

        public string Legendentext { get; set; }

        public ushort ID { get; set; }

        public Color Schattenfarbe { get; set; }

        public float Schattenbreite { get; set; }

        public Brush AllAreasBrush { get; set; }

        /// <summary>
        /// Both visibility bounds start at SpecialVisibilities.Unlimited, because Create does not
        /// set them.
        /// </summary>
        public float VisibleTo { get; set; } = SpecialVisibilities.Unlimited;

        public float VisibleFrom { get; set; } = SpecialVisibilities.Unlimited;

        public MStyleUnits StyleUnit { get; set; }

        /// <summary>
        /// A copy with its own brush.
        /// </summary>
        public object Clone()
        {
            var clone = (AreaFillPseudoDarstellung)MemberwiseClone();
            // A null brush stays null.
            clone.AllAreasBrush = (Brush)AllAreasBrush?.Clone();
            return clone;
        }
    }

    internal static class AreaFillPseudoStyleExtensions
    {
        /// <summary>
        /// Returns White for a layer with no elements, the one brush all areas share, or null if
        /// any differ. For example, brushes A, A, B: the loop matches A at index 1 and returns null
        /// at index 2.
        /// </summary>
        private static Brush CalcAllAreasBrush(MelraniaAreaLayer areaLayer)
        {
            if (areaLayer.Elements.Count == 0)
                return Brushes.White;

            Brush res = areaLayer.GetAreaBrush(0);
            for (uint i = 1, count = areaLayer.Elements.Count; i < count; i++)
            {
                if (!CommonBrush.Equals(areaLayer.GetAreaBrush(i), res))
                    return null;
            }

            return res;
        }

        public static AreaFillPseudoDarstellung Create(MelraniaAreaLayer areaLayer)
        {
            AreaFillPseudoDarstellung ss = new AreaFillPseudoDarstellung
            {
                Legendentext = MapsLayoutStyles_Resources.Standarddarstellung,
                Schattenfarbe = areaLayer.Schattenfarbe,
                Schattenbreite = areaLayer.Schattenbreite,
                AllAreasBrush = CalcAllAreasBrush(areaLayer)
            };
            return ss;
        }

        /// <summary>
        /// The brush array's length comes from AllAreaBrushes, not Elements.Count, and every slot
        /// holds the same brush object, which is null if the areas differed when the darstellung
        /// was created and the brush was never set.
        /// </summary>
        public static void Apply(this AreaFillPseudoDarstellung pseudoDarstellung, MelraniaAreaLayer areaLayer)
        {
            areaLayer.Schattenfarbe = pseudoDarstellung.Schattenfarbe;
            areaLayer.Schattenbreite = pseudoDarstellung.Schattenbreite;

            Brush[] brushes = new Brush[areaLayer.AllAreaBrushes.Length];
            for (int i = 0; i < areaLayer.AllAreaBrushes.Length; i++)
            {
                brushes[i] = pseudoDarstellung.AllAreasBrush;
            }
            // A new array is assigned through the setter rather than writing into the existing
            // one.
            areaLayer.AllAreaBrushes = brushes;
        }
    }
}
