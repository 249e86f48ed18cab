using System;
using System.Linq;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns {
    public static class AnzahlInLayerFactory {
        /// <summary>
        /// erstellt die geeignete Implementierung für die im Obj enthaltene Ebene, sodass es die Enthaltensein-Funktion und die Schlüssel-Aufzählung zur Verfügung stellt
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IAnzahlInTarget GetImplementation(object obj) {
            var lay = obj as GeographicLayer;
            if(lay != null && !lay.Deleted) {
                // nur für Flächen und Shapes
                bool hasShape = lay.LogicalLayer is ILogicalAreaLayer && !(lay.LogicalLayer is IAnalysisLayer);
                hasShape |= lay is ShapeOutputLayer;
                if(hasShape)
                    return new GeographicLayerAnzahlInTarget
                    {
                        Layer = lay
                    };
            }
            return null;
        }
    }
    /// <summary>
    /// Stellt die Funktion des Enthaltenseins für Layer von geographischen Ebenen bereit
    /// </summary>
    public abstract class BaseLayerAnzahlInTarget : IAnzahlInTarget {
        /// <summary>
        /// liefert die Shape eines Objektes
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected abstract Geometry.PolyPolygonF GetTargetShape(object key);
        /// <summary>
        /// Liefert das Projektionssystem der zu prüfenden Elemente
        /// </summary>
        /// <returns></returns>
        protected abstract Projection.SpatialReference GetSpatialReference();
        /// <summary>
        /// liefert die Anzahl der in einer Shape enthaltenen Punkte
        /// </summary>
        public int GetContainedPointCount(object targetKey, PointEnumeration sourcePointEnumeration, Projection.SpatialReference srSource) {
            if(targetKey == null) throw new ArgumentNullException("targetKey");
            if(sourcePointEnumeration == null) throw new ArgumentNullException("sourcePointEnumeration");
            var sr = GetSpatialReference();
            Projection.Projection projection = null;
            // in die Geräte-Koordinaten projezieren, damit die Suche im Layer funktioniert
            if(sr != null && srSource != null && !Projection.ProjectionComparer.Instance.Equals(sr, srSource)) projection = Projection.ProjectionCache.Instance.Get(srSource, sr);

            var shape = GetTargetShape(targetKey);
            if(shape == null) return -1;
            if(shape.IsEmpty) return 0;
            Drawing.RectangleF bb = shape.BoundingBox;

            // The bounding box is mapped back into source coordinates so that the enumeration can
            // pre-filter in its own system. Each point is then projected forward for the exact
            // test.
            if(projection != null) bb = projection.RetransformBounds(bb);
            var anz = 0;
            foreach(Drawing.PointF pt1 in sourcePointEnumeration(bb)) {
                Drawing.PointF pt = pt1;
                if(projection != null) pt = projection.Transform(pt);
                if(shape.Contains(pt))
                    anz++;
            }
            return anz;
        }
    }
    /// <summary>
    /// stellt die Enthaltenseinsfunktion für andere geographische Ebenen bereit
    /// </summary>
    class GeographicLayerAnzahlInTarget : BaseLayerAnzahlInTarget {
        public GeographicLayerAnzahlInTarget() { }
        public GeographicLayerAnzahlInTarget(GeographicLayer layer) {
            Layer = layer;
        }
        public GeographicLayer Layer { get; set; }
        private static Geometry.PolyPolygonF GetShape(ILayerElement lel) {
            var poly = lel as IPolygonBound;
            return poly != null ? poly.Shape : (Geometry.PolyPolygonF)(lel as IRectBound).ParentPlacement;
        }
        protected override Geometry.PolyPolygonF GetTargetShape(object key) {
            // Layer must be set before the first count is requested.
            if(Layer == null) throw new InvalidOperationException();
            var lel = Layer.LogicalLayer.Elements[key];
            if(lel == null) return null;
            return GetShape(lel);
        }
        protected override Projection.SpatialReference GetSpatialReference() {
            // A null logical layer gives a null reference and disables projection.
            return Layer.LogicalLayer?.ProjectionSettings;
        }
    }
}
