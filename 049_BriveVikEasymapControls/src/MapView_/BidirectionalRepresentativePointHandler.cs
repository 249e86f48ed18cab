/*
 * Decides, during a polygon selection on a map layer, whether a component counts as inside. A
 * component counts if it passes the usual inner-point test against the mask, or if one of the
 * currently selected objects' pivots lies inside its shape. GetBidirectionalHandler captures those
 * pivots and the layer's composite transform once. The returned delegate then runs for each
 * component, moves the pivots into that component's context transform, and caches the last moved
 * set so contexts sharing a transform reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapView_
{
	internal class BidirectionalRepresentativePointHandler
	{
		/// <summary>
		/// Transform of the layer when the pivots were captured; a context holding this same matrix
		/// uses the pivots unmoved.
		/// </summary>
		private Matrix m_compositeTransform;
		private M2DTree m_maskDefiningPivots;
		/// <summary>
		/// Cache key for m_lastMaskDefiningTransformedPivots; the moved pivot set is rebuilt only
		/// when a context's transform differs from this by Equals.
		/// </summary>
		private Matrix m_lastContextTransform;
		private M2DTree m_lastMaskDefiningTransformedPivots;

		public BidirectionalRepresentativePointHandler(IEnumerable<BriveVik.Drawing.PointF> maskDefiningPivots, Matrix compositeTransform)
		{
			this.m_maskDefiningPivots = new BriveVik.Geometry.M2DTree();
			foreach(BriveVik.Drawing.PointF pt in maskDefiningPivots)
			{
				m_maskDefiningPivots.insert(new BriveVik.Geometry.TaggedPoint(pt));
			}
			m_compositeTransform = compositeTransform;
		}

		public bool IgnoreMask { get; set; }

		private IEnumerable<BriveVik.Drawing.PointF> MaskDefiningPivots
		{
			get
			{
				return m_maskDefiningPivots.Points.Select(_ipt => new BriveVik.Drawing.PointF(_ipt.X, _ipt.Y));
			}
		}

		private bool GetInPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, WindowlessComponent.IGetInPolygonContext context)
		{
			if (!IgnoreMask && WindowlessComponent.InnerPointGetInPolygonHandler(mask, context))
			{
				return true;
			}

			PolyPolygonF component = context.GetShape();
			// Ignoring the mask widens the test to every component with a shape, not only those
			// the mask touches.
			if ((IgnoreMask || mask.Touches(component)) && component != null)
			{
				M2DTree transformedPivots = m_maskDefiningPivots;
				Matrix ctx_transform = context.GetCompositeTransform();
				if (ctx_transform != m_compositeTransform)
				{
					if (Equals(ctx_transform, m_lastContextTransform))
					{
						transformedPivots = this.m_lastMaskDefiningTransformedPivots;
					}
					else
					{
						// Composite first, then the inverse of the context transform: with the
						// composite translating by (10,0) and the context by (4,0), the result
						// translates by (6,0), moving pivot (1,1) to (7,1).
						Matrix drag_transform = m_compositeTransform.Clone();
						Matrix inv_ctx_transform = context.GetCompositeTransform().Inverted();
						drag_transform.Multiply(inv_ctx_transform, MatrixOrder.Append);
						m_lastMaskDefiningTransformedPivots = new BriveVik.Geometry.M2DTree();
						BriveVik.Drawing.PointF[] pts = this.MaskDefiningPivots.ToArray();
						pts = drag_transform.TransformPointsCopy(pts.ToArray());
						foreach(BriveVik.Drawing.PointF pt in pts)
						{
							m_lastMaskDefiningTransformedPivots.insert(new BriveVik.Geometry.TaggedPoint(pt));
						}
						transformedPivots = m_lastMaskDefiningTransformedPivots;
						m_lastContextTransform = ctx_transform;
					}
				}

				// Null when the cache was matched before any moved set had been built.
				if (transformedPivots == null)
				{
					return false;
				}
				// The tree query narrows candidates to the shape's bounding box before the exact
				// Contains test.
				IEnumerable<BriveVik.Geometry.IPointF> points = transformedPivots.getPointsInRect(component.BoundingBox);
				foreach (BriveVik.Geometry.IPointF p in points)
				{
					if (component.Contains(new BriveVik.Drawing.PointF(p.X, p.Y)))
					{
						return true;
					}
				}
			}
			return false;
		}

		public static WindowlessComponent.GetInPolygonHandler GetBidirectionalHandler(GeographicLayer gl, bool ignoreMask = false)
		{
			// Only the layer the control selects into gets a handler; other layers get null.
			if (gl != gl.Control.SelectionTarget)
			{
				return null;
			}
			BriveVik.Drawing.PointF[] pivots = gl.Control.SelectedObjects.Select(_wc => _wc.Location.Pivot).ToArray();
			var handler = new BidirectionalRepresentativePointHandler(pivots, gl.CompositeTransform);
			handler.IgnoreMask = ignoreMask;
			return handler.GetInPolygonHandler;
		}
	}
}
