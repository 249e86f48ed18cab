/*
 * Adapts a logical layer to IPolylineGroupProvider: for the requested keys it collects each
 * element's outline, converting polygon shapes into polylines, and returns their union as one
 * polyline group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Layer
{
    internal class PolylineGroupWrapper : IPolylineGroupProvider
    {
        public PolylineGroupWrapper(ILogicalLayer layer)
        {
            Layer = layer;
        }

        public ILogicalLayer Layer { get; internal set; }

        #region IPolylineGroupProvider Members

        public IPolylineGroup GetOutlineFor(IEnumerable keys)
        {
            var lst = new List<PolyPolylineF>();

            // Keys with no element are skipped. An element that is not polyline-bound is cast to
            // IPolygonBound, and a null shape adds nothing.
            foreach (var key in keys)
            {
                var element = Layer.Elements[key];
                if (element != null)
                {
                    var pbound = element as IPolylineBound;
                    if (pbound != null)
                    {
                        lst.Add(pbound.Outline);
                    }
                    else
                    {
                        var polyOutline = ((IPolygonBound)element).Shape;
                        if (polyOutline != null)
                        {
                            var polyline = new PolyPolylineF(polyOutline);
                            lst.Add(polyline);
                        }
                    }
                }
            }

            // All collected outlines are merged by PolyPolylineF.Union before wrapping, so
            // overlapping outlines of neighbouring keys end up in one group.
            var ppl = PolyPolylineF.Union(lst);
            return new DefaultPolylineGroup(ppl);
        }

        #endregion
    }
}
