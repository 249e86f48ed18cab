/*
 * Answers, for a WGS84 point, which keyed elements of a map container or geographic layer lie
 * under it. Both implementations convert the point into the map's internal coordinates through its
 * projection, hit-test there, and return the hit elements' keys as strings. GenericLiegtIn walks a
 * container's children and offers a LiegtInExact hook for filtering. GeographicLayerLiegtIn also
 * applies the layer's inverse transforms and picks through its logical layer. Ready tells callers
 * whether a query can run at all.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Layout.Styles;
using System.Linq;
using BriveVik.Maps.Layout;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    class GenericLiegtIn : ILiegtInLayer
    {
        private WindowlessContainer _Container;
        GeographicArea _Map = null;
        public WindowlessContainer Container
        {
            get { return _Container; }
            set 
            { 
                _Container = value;
                // The enclosing GeographicArea is looked up only when Container is assigned, and
                // later queries use this stored map.
                _Map = _Container?.FindTypedParent<GeographicArea>();
            }
        }

        public bool Ready
        {
            get
            {
                if (Container == null || Container.Deleted == true || _Map?.ProjectionObject == null)
                    return false;

                // Beyond the checks above, a container that tracks its own ready state decides;
                // one that does not is treated as ready.
                IReadyState rs = Container as IReadyState;
                if (rs == null)
                    return true;
                return rs.Ready;
            }
        }

        protected virtual bool LiegtInExact(HitTestArgs e, WindowlessComponent wc, SpatialReference sr)
        {
            // The default accepts every hit; subclasses can override it to test the element more
            // precisely against the map reference.
            return true;
        }

        public IEnumerable<string> GetElementsAt(PointF coordWgs84)
        {
            List<string> res;
            res = new List<string>();

            if (Container == null || Container.Deleted == true || 
                _Map == null || _Map.Deleted == true || _Map.ProjectionObject == null)
                return res;

            PointF ptInternal;
            ptInternal = _Map.ProjectionObject.Retransform(coordWgs84);
            
            HitTestArgs args;
            args = new HitTestArgs(ptInternal, HitTestAccuracy.DefaultAccurasy);
            // Hidden children are hit-tested too.
            args.CheckVisible = false;

            foreach (WindowlessComponent wc in Container.GetChildsAt(args))
            {
                IVirtualChild vc = wc as IVirtualChild;
                // Children without a key cannot be reported; they trip a debug assertion and are
                // skipped.
                if (vc == null || vc.Key == null)
                {
                    TraceHelper.Assert(false);
                    continue;
                }
                if (!LiegtInExact(
                    args, wc,
                    _Map.ProjectionSettings))
                    continue;

                res.Add(vc.Key.ToString());
            }

            return res;
        }
    }

    class GeographicLayerLiegtIn : ILiegtInLayer
    {
        public GeographicLayerLiegtIn()
        {
        }

        GeographicLayer _Layer;
        public GeographicLayer Layer
        {
            get
            {
                return _Layer;
            }
            set
            {
                _Layer = value;
            }
        }

        public bool Ready
        {
            get
            {
                if (Layer == null || Layer.Deleted == true || Layer.GeographicArea?.ProjectionObject == null)
                    return false;

                IReadyState rs = Layer as IReadyState;
                if (rs == null)
                    return true;
                return rs.Ready;
            }
        }

        public IEnumerable<string> GetElementsAt(PointF coordWgs84)
        {
            PointF fpt;
            // No validity checks are made here, so callers are expected to check Ready first, as
            // LiegtInWorker.GetValue does, because Layer and its projection are dereferenced
            // directly.
            fpt = Layer.GeographicArea.ProjectionObject.Retransform(coordWgs84);

            IEnumerable<string> keys = InternalGetElementsAt(fpt);

            return keys;
        }

        IEnumerable<string> InternalGetElementsAt(PointF fpt)
        {
            //--- calc transform ---
            //--transform down to Layer
            Matrix matLayerRaus = ((WindowlessComponent)Layer)?.Parent?.GetChildSpecificInverseTransform((WindowlessComponent)Layer);
            //--transform down into Layer
            Matrix matLayerRein = ((WindowlessContainer)Layer)?.InverseTransform;

            // The point is moved into the layer's own coordinates in two steps: first the parent's
            // transform for this child, then the layer's inverse transform. Identity matrices are
            // skipped.
            if (matLayerRaus != null && matLayerRaus.IsIdentity == false)
                fpt = matLayerRaus.TransformPoint(fpt);
            if (matLayerRein != null && matLayerRein.IsIdentity == false)
                fpt = matLayerRein.TransformPoint(fpt);

            //--- Pre-Check for exact hit ---
            PickArgs pa;
            pa = new PickArgs(fpt, StylingContextExtensions.CreateDummyContext(), Layer.GetService<IMeasurementGraphicsSource>(), 0);

            IEnumerable<ILayerElement> hits;
            hits = Layer.LogicalLayer.Pick(pa).Cast<ILayerElement>();

            IEnumerable<string> keys;
            // ToArray enumerates the hits and converts the keys now, so later enumeration of the
            // result does not run the pick again.
            keys = hits.
                Select((ILayerElement _lel) => ((ILayerElement)_lel).Key.ToString()).ToArray();

            return keys;
        }

        
    }
}
