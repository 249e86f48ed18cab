/*
 * Provides a spatial index over a result table whose rows are drawn as virtual children of an
 * analysis layer. Spatial queries go through AnalysisLayerQuerySource, which asks the layer for
 * children in a rectangle or at a point and wraps each one as a _VChildSpatialElement. The
 * children come from the layer's virtual-child quadtree or, when that is null, from the layer's
 * child hierarchy. Elements built from a row index keep that index directly. Elements built from a
 * found child map the child's Index back to a result-table row through the analysis's
 * IResultTableIndexMapping. Looking up a row's child reads the row's key column and passes its
 * value to the layer's GetVChild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Maps.Providers.Data.Indices.Impementation;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Data.ResultTables.Internal;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Data;
using BriveVik.WindowlessComponents.Special;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Data.Indexing
{
    class AnalysisLayerSpatialIndex : SimpleSpatialIndexBase
    {
        public AnalysisLayerSpatialIndex(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The layer parameter accepts any IVirtualChildProvidingLayer, but a non-null layer that
        /// is not a SelfDrawnAnalysisLayer is rejected. A null layer passes here, but
        /// CreateSpatialElement(int) later throws for it.
        /// </summary>
        public AnalysisLayerSpatialIndex(string name, ResultTable dataSource, IVirtualChildProvidingLayer layer)
            : base(name, dataSource)
        {
            base.DataSource = dataSource;
            this.Layer = layer;

            if (layer != null && this.AnalysisLayer == null)
            {
                throw new ArgumentException("layer muss ein SelfDrawnAnalysisLayer sein.");
            }
        }

        protected override void InternalUpdateIndex()
        {
            base.InternalUpdateIndex();
        }

        public IVirtualChildProvidingLayer Layer
        {
            get;
            private set;
        }

        public SelfDrawnAnalysisLayer AnalysisLayer
        {
            get
            {
                return this.Layer as SelfDrawnAnalysisLayer;
            }
        }

        /// <summary>
        /// Falls back to WGS84 latitude/longitude when there is no analysis layer or when its
        /// ProjectionSettings is null.
        /// </summary>
        SpatialReference SpatialReference
        {
            get
            {
                return this.AnalysisLayer?.ProjectionSettings ?? SpatialReference.LatLonWGS84;
            }
        }

        /// <summary>
        /// Intersect accuracy returns the children whose area overlaps the bounds. Any layer type
        /// other than SelfDrawnAnalysisLayer raises NotSupportedException.
        /// </summary>
        private IEnumerable<IVirtualChild> GetElementsIn(RectangleF bounds)
        {
            var asl = this.Layer as SelfDrawnAnalysisLayer;
            if (asl != null)
            {
                return asl.GetChildsIn(bounds, HitTestAccuracy.Intersect).OfType<IVirtualChild>();
            }
            else
                throw new NotSupportedException();
        }

        protected override int GetCount()
        {
            return base.DataSource.Count;
        }

        /// <summary>
        /// Translates a child's object index into a result-table row through the analysis's
        /// mapping. If the analysis does not implement IResultTableIndexMapping, it asserts and
        /// returns the object index unchanged, so the object index is then treated as the row
        /// index.
        /// </summary>
        private int ObjectIndexToResultIndex(int objectIndex)
        {
            var map = this.AnalysisLayer?.Analyse as IResultTableIndexMapping;
            if (map == null)
            {
                TraceHelper.Assert(false);
                return objectIndex;
            }

            var result = map.ObjectIDToResultTableIndex(objectIndex);
            return result;
        }

        /// <summary>
        /// For a MapBasedAnalysisTable the key column is its KeyColumnName. For a
        /// RecordbasedAnalysisTable it is the column named by the first primary-key entry. Any
        /// other table type, or an empty primary key, gives null.
        /// </summary>
        private string GetKeyColumnName()
        {
            var mbrt = this.DataSource as MapBasedAnalysisTable;
            if (mbrt != null)
            {
                return mbrt.KeyColumnName;
            }
            else
            {
                var rbrt = this.DataSource as RecordbasedAnalysisTable;
                if (rbrt != null)
                {
                    var pk = this.DataSource.PrimaryKey?.FirstOrDefault();
                    if (pk != null)
                        return this.DataSource.Columns[pk]?.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// With no key column name the key is null, and that null is still passed on to GetVChild.
        /// A key column name that does not resolve to a column throws.
        /// </summary>
        private object GetObjectID(int resultTableRowIndex)
        {
            var keyColumnName = this.GetKeyColumnName();
            if (keyColumnName == null)
            {
                return null;
            }

            var keyColumn = this.DataSource.Columns[keyColumnName];
            if (keyColumn == null)
            {
                throw new Exception("KeyColumn nicht gefunden.");
            }

            var currentRow = DataSource[resultTableRowIndex];
            var key = keyColumn.PropertyDescriptor.GetValue(currentRow);
            return key;
        }


        /// <summary>
        /// The row index must lie in [0, Count), where Count comes from DataSource.Count. Returns
        /// null when the layer has no child for the row's key. The element stores n as OuterIndex,
        /// so reading its Index needs no mapping.
        /// </summary>
        protected override ISpatialElement CreateSpatialElement(int n)
        {

            if (n < 0 || n >= Count)
                throw new ArgumentOutOfRangeException();

            var key = GetObjectID(n);

            if (Layer == null)
                throw new ArgumentOutOfRangeException();

            var vc = Layer.GetVChild(key);
            if (vc == null)
                return null;

            var elem = new _VChildSpatialElement(vc, this.SpatialReference,n);
            return elem;
        }

        /// <summary>
        /// This overload serves the query source, where only the child is known. The element
        /// receives the mapper instead of a row index and resolves its row only when Index is read.
        /// </summary>
        protected ISpatialElement CreateSpatialElement(IVirtualChild vc)
        {
            if (vc == null)
                return null;

            var elem = new _VChildSpatialElement(vc, this.SpatialReference, this.ObjectIndexToResultIndex);
            return elem;
        }

        protected override ISpatialQuerySource CreateSpatialQuerySource()
        {
            return new AnalysisLayerQuerySource(this);
        }

        delegate int ObjectIndexToResultIndexMapper(int objectIndex);

        class _VChildSpatialElement : ISpatialElement
        {
            /// <summary>
            /// OuterIndex keeps its initial -1 here, so Index always goes through the mapper.
            /// </summary>
            public _VChildSpatialElement(IVirtualChild elem, SpatialReference projectionSettings, ObjectIndexToResultIndexMapper	indexMapper)
            {
                if (elem == null)
                    throw new ArgumentNullException("elem");
                if (indexMapper == null)
                    throw new ArgumentNullException("indexMapper");

                this.VChild = elem;
                this.ProjectionSettings = projectionSettings;
                this.IndexMapper = indexMapper;
            }

            /// <summary>
            /// A negative row index is rejected with ArgumentNullException. IndexMapper stays null,
            /// so Index depends on OuterIndex being at least zero.
            /// </summary>
            public _VChildSpatialElement(IVirtualChild	elem, SpatialReference projectionSettings, int outerIndex)
            {
                if (elem == null)
                    throw new ArgumentNullException("elem");
                if (outerIndex < 0)
                    throw new ArgumentNullException("outerIndex");


                this.VChild = elem;
                this.ProjectionSettings = projectionSettings;
                this.OuterIndex = outerIndex;
            }



            public IVirtualChild VChild
            {
                get;
                private set;
            }

            public int OuterIndex
            {
                get;
                private set;
            } = -1;

            public ObjectIndexToResultIndexMapper IndexMapper
            {
                get;
                private set;
            }

            public object Key
            {
                get
                {
                    return this.VChild.Key;
                }
            }

            /// <summary>
            /// For example, OuterIndex 3 returns 3. With OuterIndex -1 and a child Index of 7, it
            /// returns IndexMapper(7).
            /// </summary>
            public int Index
            {
                get
                {
                    if (this.OuterIndex >= 0)
                        return this.OuterIndex;

                    var result = this.IndexMapper(this.VChild.Index);
                    return result;
                }
            }

            public SpatialReference ProjectionSettings
            {
                get;
                private set;
            }

            /// <summary>
            /// Only a WindowlessComponent with a Location has bounds. Anything else yields
            /// Rectangle.Empty, converted to RectangleF.
            /// </summary>
            public RectangleF GetBounds()
            {
                return ((this.VChild as WindowlessComponent)?.Location?.Bounds) ?? (RectangleF)Rectangle.Empty;
            }

            /// <summary>
            /// Only Line or Point is reported, never a polygon, which is consistent with GetPolygon
            /// returning null.
            /// </summary>
            public GeometricDimension GetGeometricDimension()
            {
                if (this.VChild is ILinearComponent)
                    return GeometricDimension.Line;
                else
                    return GeometricDimension.Point;
            }

            public Geometry.PolyPolygonF GetPolygon()
            {
                return null;
            }

            /// <summary>
            /// An IPolylineBound outline takes precedence. Otherwise an ILinearComponent becomes a
            /// two-point polyline from StartPoint to EndPoint, and any other child gives null.
            /// </summary>
            public Geometry.PolyPolylineF GetPolyline()
            {
                var plb = this.VChild as IPolylineBound;
                if (plb != null)
                {
                    return plb.Outline;
                }
                else
                {
                    var lnc = this.VChild as ILinearComponent;
                    if (lnc != null)
                        return new Geometry.PolylineF(new PointF[] { lnc.StartPoint, lnc.EndPoint });
                    else
                        return null;
                }
            }

            /// <summary>
            /// The Location's Pivot serves as the element's single coordinate; without a Location
            /// this is PointF.Empty.
            /// </summary>
            public PointF GetCoordinate()
            {
                return ((this.VChild as WindowlessComponent)?.Location?.Pivot) ?? PointF.Empty;
            }
        }

        /// <summary>
        /// Every member dereferences Owner.AnalysisLayer, so this source needs an owner built with
        /// a SelfDrawnAnalysisLayer.
        /// </summary>
        class AnalysisLayerQuerySource : ISpatialQuerySource
        {
            public AnalysisLayerQuerySource(AnalysisLayerSpatialIndex owner)
            {
                this.Owner = owner;
            }

            public AnalysisLayerSpatialIndex Owner
            {
                get;
                private set;
            }

            public SelfDrawnAnalysisLayer AnalysisLayer
            {
                get
                {
                    return Owner.AnalysisLayer;
                }
            }

            public SpatialReference ProjectionSettings
            {
                get
                {
                    return this.AnalysisLayer.ProjectionSettings;
                }
            }

            /// <summary>
            /// The quadtree is fetched immediately, but Select is deferred: each child is wrapped
            /// by CreateSpatialElement(IVirtualChild) only as the result is enumerated. Row indices
            /// are therefore resolved through the mapper.
            /// </summary>
            public IEnumerable<ISpatialElement> GetObjectsIn(RectangleF bereich)
            {
                var AnalysisLayerVchildQT = this.AnalysisLayer.GetVirtualChildQuadtree();

                if (AnalysisLayerVchildQT == null) // dann sind die Elemente in voller Hierarchie verfgbar
                {
                    return AnalysisLayer.GetChildsIn(bereich).OfType<IVirtualChild>().Select(Owner.CreateSpatialElement);
                }
                else
                {
                    return AnalysisLayerVchildQT.GetIn(bereich).Select(Owner.CreateSpatialElement);
                }
            }

            /// <summary>
            /// The hierarchy path uses an Exact hit test at the point. The quadtree path uses its
            /// own GetAt. Both wrap children the same way as GetObjectsIn.
            /// </summary>
            public IEnumerable<ISpatialElement> GetObjectsAt(PointF punkt)
            {
                var AnalysisLayerVchildQT = this.AnalysisLayer.GetVirtualChildQuadtree();
                if (AnalysisLayerVchildQT == null) // dann sind die Elemente in voller Hierarchie verfgbar
                {
                    var hta = new HitTestArgs(punkt, HitTestAccuracy.Exact);

                    return this.AnalysisLayer.GetChildsAt(hta).OfType<IVirtualChild>().Select(Owner.CreateSpatialElement);
                }
                else
                {
                    return AnalysisLayerVchildQT.GetAt(punkt).Select(Owner.CreateSpatialElement);
                }
            }


        }
    }
}
