/*
 * A subclass of the general surrogate is used for map objects that are not placeable. It marks the
 * inherited position and size properties MergableProperty(false), so the property grid leaves them
 * out when several objects are selected. It also adds a WKT property that shows the element's
 * polygon or polyline as a WKT string. That property appears only with debug features on, inside a
 * GeographicArea, and when an IPolygonToWktTranslation service is available.
 */
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Projection;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class MapObjectWrapperSurrogateNonPlaceable : MapObjectWrapperSurrogateAllgemein
    {
        static MapObjectWrapperSurrogateNonPlaceable()
        {
            // The subclass registers itself separately, so its own attributes, including the WKT
            // property, are picked up for this type.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MapObjectWrapperSurrogateNonPlaceable));
        }

        public MapObjectWrapperSurrogateNonPlaceable(MapObjectWrapper mow) : base(mow)
        {
        }

        /// <summary>
        /// Each override only forwards to the base value. It exists to attach
        /// MergableProperty(false) to the property.
        /// </summary>
        [MergableProperty(false)]
        public override float _Left
        {
            get { return base._Left; }
            set { base._Left = value; }
        }

        [MergableProperty(false)]
        public override float _Top
        {
            get { return base._Top; }
            set { base._Top = value; }
        }

        [MergableProperty(false)]
        public override float _Height
        {
            get { return base._Height; }
            set { base._Height = value; }
        }

        [MergableProperty(false)]
        public override float _Width
        {
            get { return base._Width; }
            set { base._Width = value; }
        }

        [MergableProperty(false)]
        public override float _LeftLatLon
        {
            get { return base._LeftLatLon; }
            set { base._LeftLatLon = value; }
        }

        [MergableProperty(false)]
        public override float _TopLatLon
        {
            get { return base._TopLatLon; }
            set { base._TopLatLon = value; }
        }

        private IPolygonToWktTranslation GetPolygonToWktTranslation()
        {
            // The service is looked up through the wrapped component; null means no WKT
            // translation is available.
            return m_wc.GetService(typeof(IPolygonToWktTranslation)) as IPolygonToWktTranslation;
        }

        public bool ShowWktString
        {
            get
            {
                // The WKT property stays hidden unless GlobalConfig.DebugFeatures is on.
                if (!GlobalConfig.DebugFeatures)
                    return false;

                var twe = m_wc.FindTypedParent<GeographicArea>();

                if (twe == null)
                    return false;

                var e = LayerElement;

                // Elements that are neither polygon-bound nor polyline-bound have no shape to
                // convert.
                if (!(e is IPolygonBound))
                {
                    if (!(e is IPolylineBound))
                    {
                        return false;
                    }
                }

                if (GetPolygonToWktTranslation() == null)
                    return false;

                return true;
            }

        }

        [MergableProperty(false)]
        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic.CategoryPosition]
        [LTPropertyResAttribute("WktString", Condition = "ShowWktString", Order = 30)]
        [TypeConverter(typeof(DegreeFloatConverter))]
        public string WKT
        {
            get
            {
                // The getter repeats the visibility checks because it can be read even when the
                // grid's Condition hides the property.
                if (!ShowWktString)
                    return null;

                var pg = GetPolygonToWktTranslation();

                if (pg == null)
                    return null;

                var ga = m_wc.FindTypedParent<GeographicArea>();

                if (ga == null || ga.ProjectionSettings == null)
                    return null;

                // The projection comes from the cache, keyed by the area's projection settings and
                // the position-format projection.
                Projection.Projection proj = ProjectionCache.Instance.Get(ga.ProjectionSettings, GeographicArea.FormatPositionProjection);

                // A polygon-bound element is handled first, so an element that has both shapes
                // yields its polygon WKT.
                if (LayerElement is IPolygonBound ipb)
                {
                    // The shape is transformed into the position projection before conversion, so
                    // the WKT holds coordinates in that projection.
                    var pp = ipb.Shape.Transform(proj);
                    var res = pg?.ToWktString(pp);

                    return res;
                }

                if (LayerElement is IPolylineBound ipl)
                {
                    // For polylines the Outline is transformed and converted through ToWktStringL.
                    var pl = ipl.Outline.Transform(proj);
                    var res = pg?.ToWktStringL(pl);

                    return res;
                }

                return null;
            }
        }
    }
}
