/*
 * Keeps a lazily built spatial index over the elements of a shape output analysis, so a point can
 * be mapped to the indices of the elements under it. The tree is built on the first access of
 * Quadtree and is keyed by element index. QuadTreeAdapter answers the tree's geometry questions by
 * reading those indices back through GetElement, using the bounds array cached during Build when
 * there is one. Invalidate must be called after the analysis or the spatial reference changes,
 * otherwise stale bounds and geometry stay in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.Drawing.Winforms;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel.Internal
{
	public class ShapeOutputAnalysisQuadtree
	{
		/// <summary>
		/// Read only in Build, so a change takes effect only after the next Invalidate.
		/// </summary>
		public bool CacheElementBounds { get; set; } = true;

		public ShapeOutputAnalysisQuadtree(IShapeOutputAnalysis analysis, SpatialReference spatialReference)
		{
			if (analysis == null)
			{
				throw new ArgumentNullException("analysis");
			}

			Analyse = analysis;
			SpatialReference = spatialReference;
		}

		public IShapeOutputAnalysis Analyse { get; private set; }

		public SpatialReference SpatialReference { get; private set; }

		public void Invalidate()
		{
			if (_quadtree != null)
			{
				_quadtree.Dispose();
				_quadtree = null;
			}
			_bounds = null;
		}

		public IEnumerable<int> GetElementsIndicesAt(PointF fpt)
		{
			if (Analyse == null || Quadtree == null)
			{
				return null;
			}
			// Pick yields the boxed int keys that Build inserted, so casting back to int gives the
			// element index.
			var lst = Quadtree.Pick(fpt).Cast<int>().ToList();

			return lst;
		}

		QuadtreeF _quadtree;
		RectangleF[] _bounds;

		QuadtreeF Quadtree
		{
			get
			{
				if (_quadtree != null)
				{
					return _quadtree;
				}

				Build();
				return _quadtree;
			}
		}

		class QuadTreeAdapter : IQuadtreeFGeometryInformationProvider
		{
			public QuadTreeAdapter(ShapeOutputAnalysisQuadtree layer)
			{
				Parent = layer;
			}

			ShapeOutputAnalysisQuadtree Parent { get; set; }

			public RectangleF GetBoundingBox(object key)
			{
				if (Parent._bounds != null)
				{
					return Parent._bounds[(int)key];
				}

				// Without a cache the full bounds are computed again on every call, and a null
				// element gives an empty rectangle.
				return Parent.GetElement((int)key)?.GetBounds() ?? RectangleF.Empty;
			}
			public PolyPolygonF GetPolyPolygon(object key)
			{
				var poly = Parent.GetElement((int)key)?.ToPolyPolygonF() ?? PolyPolygonF.Empty;

				return poly;
			}
		}

		IShapeOutputElement GetElement(int n)
		{
			IShapeOutputElement result = Analyse?.GetShapeOutputElement(n, SpatialReference);
			return result;
		}

		void Build()
		{
			_quadtree = new QuadtreeF();
			_quadtree.GeometryInformationProvider = new QuadTreeAdapter(this);

			int countElements = Analyse.ObjectCount;

			if (CacheElementBounds)
			{
				_bounds = new RectangleF[countElements];
			}

			for (int i = 0; i < countElements; i++)
			{
				var elem = GetElement(i);
				if (elem == null)
				{
					continue;
				}

				// Elements with empty quick bounds are left out of the tree, so they are never
				// picked; their cache slot stays an empty rectangle.
				var bounds = elem.GetBoundsQuick();

				if (!bounds.IsEmpty)
				{
					if (_bounds != null)
					{
						_bounds[i] = bounds;
					}
					_quadtree.Insert(i);
				}
			}
		}
	}
}
