/*
 * Represents one polygon feature of a PolygonLayer as a selectable map element, and shows its
 * computed statistics and its fill colour in property grids and tables. Area is left to the layer
 * by feature ID, while the part and coordinate counts read the element's Shape and dispose it
 * afterwards. Colour is read from the first areal style among the element's current styles. Both
 * writable colour paths hand the new brush to the layer as a colour rule keyed by the element's
 * Key string instead of changing the style directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.Maps.Providers.SHP.Element
{
    [DefaultResourceClass(typeof(Element_Resources))]
    public class PolygonalElement : SelectableElement, IElementArea, IColoredElementMutual, IColoredElement
    {
        /// <summary>
        /// The same layer the base receives, kept with its concrete type for the area calculation;
        /// null only if the constructor was given null.
        /// </summary>
        private PolygonLayer m_pl;

        public PolygonalElement(PolygonLayer pl, FeatureID featureID)
            : base(pl, featureID)
        {
            m_pl = pl;
        }


        /// <summary>
        /// Runs once, before the type is first used, and registers this class with the dynamic
        /// property provider.
        /// </summary>
        static PolygonalElement()
        {
            ShpElementDynamicPropertyDescriptionProvider.Register(typeof(PolygonalElement));
        }

        /// <summary>
        /// Flächeninhalt
        /// </summary>
        [TypeConverter(typeof(Common.TypeConverter.QuadratSizeFloatConverterQKm))]
        [CalculatedElementProperty]
        [CategoryRes("Statistik")]
        [LTPropertyRes("Fleache", Order = 4)]
        [MergableProperty(false)]
        [Maps.Providers.SpecialSupports.InitialTableVisibility(true)]
        public double Area
        {
            get
            {
                // Throws instead of returning 0 when the element was built without a layer, so a
                // missing layer never shows as an empty area.
                if (m_pl == null)
                    throw new InvalidOperationException();
                return m_pl.CalcArea(FID);
            }
        }

        /// <summary>
        /// Falls das Polygon in mehrere Polgone zerfällt, ist die Anzahl hier verfügbar.
        /// </summary>
        [CategoryRes("Statistik")]
        [LTPropertyRes("Teilpolygone", "", Order = 4)]
        [CalculatedElementProperty]
        [MergableProperty(false)]
        [TypeConverter(typeof(BriveVik.Data.FormatSettings.GanzzahlFormatSetting))]
        [Maps.Providers.SpecialSupports.InitialTableVisibility(false)]
        public int AnzahlTeilpolygone
        {
            get
            {
                // A null shape counts as 0 parts; the using block disposes the shape once
                // ShellCount has been read.
                using (PolyPolygonF shape = Shape)
                    return shape == null ? 0 : shape.ShellCount;
            }
        }

        /// <summary>
        /// Die Anzahl von Punkten, die das gesamte Polygon beschreiben.
        /// </summary>
        [CategoryRes("Statistik")]
        [LTPropertyRes("Koordinaten", "", Order = 5, CacheValues = true)]
        [CalculatedElementProperty]
        [MergableProperty(false)]
        [TypeConverter(typeof(BriveVik.Data.FormatSettings.GanzzahlFormatSetting))]
        [Maps.Providers.SpecialSupports.InitialTableVisibility(false)]
        [Maps.Providers.SpecialSupports.PreferredTableColumnDisplayWidth(120)]
        public int AnzahlKoordinaten
        {
            get
            {
                using (PolyPolygonF shape = Shape)
                    return shape == null ? 0 : shape.TotalPointCount;
            }
        }

        [CategoryRes("Darstellung")]
        [LTPropertyRes("Farbe", Order = 3)]
        [Editor(typeof(Common.TypeEditors.EditableBrushDropDownEditor), typeof(Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(Common.TypeConverter.EditableBrushRGBTypeConverter))]
        [LayoutProperty]
        public EditableBrush BaseColor
        {
            get
            {
                // Only the first areal style counts; any further areal styles of the element are
                // ignored.
                IArealStyle ist = GetCurrentStyles().OfType<IArealStyle>().FirstOrDefault();
                // No areal style, or one without a brush, yields null instead of an empty brush.
                if (ist?.Brush == null)
                    return null;
                EditableBrush result = new EditableBrush(ist.Brush);
                return result;
            }
            set
            {
                // Assigning the colour already shown, including null when none is shown, adds no
                // rule.
                EditableBrush old = BaseColor;
                if (object.Equals(old, value))
                    return;

                // The style itself is not modified: the brush goes to the layer as a colour rule
                // keyed by the Key string, or by null when Key is null.
                m_layer.EnqueueAddColorRule(Key?.ToString(), (Brush)value);
            }
        }



        Brush IColoredElement.Brush
        {
            get
            {
                IEnumerable<IStyle> ies =
                    GetCurrentStyles();
                // Same style selection as BaseColor, but returns the raw brush without wrapping
                // it; null when no areal style exists.
                Brush result = ies.OfType<IArealStyle>().Select(_ast => _ast.Brush).FirstOrDefault();
                return result;
            }
        }

        IColoredElementChangedNotifier IColoredElement.ChangeNotifier
        {
            get
            {
                // Uses the base layer reference rather than m_pl; null when that layer is not a
                // PolygonLayer.
                PolygonLayer pl = m_layer as PolygonLayer;
                return pl?.GetColoredElementChangedNotifier();
            }
        }

        /// <summary>
        /// Same route as the BaseColor setter but without the equality check, so an unchanged brush
        /// still queues a rule.
        /// </summary>
        void IColoredElementMutual.SetBrush(Brush b)
        {
            m_layer.EnqueueAddColorRule(Key?.ToString(), b);
        }
    }
}
