/*
 * Represents one line feature as a selectable element with a computed length and a custom hit test
 * based on the pen width of its linear styles. Both read the outline built from the feature
 * geometry and dispose it when done.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Element
{
    /// <summary>
    /// Linien
    /// </summary>
    [DefaultResourceClass(typeof(Element_Resources))]
    public class PolylineElement : SelectableElement, IElementBorder, ICustomPickTest
    {
        private PolylineLayer m_pl;

        public PolylineElement(PolylineLayer pl, FeatureID featureID)
            : base(pl, featureID)
        {
            m_pl = pl;
        }


        static PolylineElement()
        {
            ShpElementDynamicPropertyDescriptionProvider.Register(typeof(PolylineElement));
        }

        /// <summary>
        /// Länge
        /// </summary>
        [TypeConverter(typeof(Common.TypeConverter.SizeFloatConverterM))]
        [CalculatedElementProperty]
        [CategoryRes("Statistik")]
        [LTPropertyRes("Laenge", Order = 4)]
        [MergableProperty(false)]
        [Maps.Providers.SpecialSupports.InitialTableVisibility(true)]
        public double Length
        {
            get
            {
                double result = 0;
                // Casting the layer throws if it does not implement IGeographicStructure; with a
                // spatial reference each part is measured by DistanceCalculation.CalcLength,
                // otherwise by its planar Length in layer units.
                SpatialReference sr = ((IGeographicStructure)Layer).ProjectionSettings;
                using (PolyPolylineF outline = Outline)
                    if (sr != null)
                        result = outline.Polylines.Sum(_pl => DistanceCalculation.CalcLength(_pl.Points, sr, 6378137));
                    else
                        result = outline.Polylines.Sum(_pl => _pl.Length);
                return result;
            }
        }

        public PolyPolylineF Outline
        {
            get
            {
                // The source geometry is disposed after conversion; the returned outline belongs
                // to the caller, which must dispose it, as Length and IsPicked do.
                using (OGRWrapper.Geometries.Geometry geometry1 = GetGeometry())
                {
                    PolyPolylineF result = GeometryHelper.GetOutline(geometry1);
                    return result;
                }
            }
        }

        #region ICustomPickTest
        /// <summary>
        /// Reports a hit when the point lies within half the pen width of the outline for any
        /// linear style; styles that are not linear never cause a hit.
        /// </summary>
        bool ICustomPickTest.IsPicked(CustomPickTestArgs e)
        {
            PolyPolylineF outline = null;
            try
            {
                foreach (IStyle istyl in GetCurrentStyles())
                {
                    if (istyl is ILinearStyle ls)
                    {
                        float width = ls.Pen.Width;
                        width = ToLayerCoordinates(ls.Pen.Width, ls.Unit, e.StylingContext);
                        // The click tolerance acts as a floor: a converted width of 1 with
                        // tolerance 3 gives halfwidth 3, so a point at distance 2 still counts as
                        // picked.
                        float halfwidth = Math.Max(width / 2, e.MinimumClickTolerance);  // With ineffective Width style 0, assume worst case
                        // The outline is built at most once and reused for every further linear
                        // style.
                        if (outline == null)
                            outline = Outline;
                        double distance = outline.GetDistanceTo(e.Point);
                        if (distance < halfwidth)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            finally
            {
                // Disposes the outline on every exit, including the early true return; it stays
                // null when no linear style was found.
                if (outline != null)
                    outline.Dispose();
            }
        }
        #endregion
    }
}
