/*
 * Adds geometric helpers to any IMask. The matrix overloads turn a Matrix into a point-array
 * transformation and pass it to the mask's own GetTransformedInstance, either with a new spatial
 * reference or with the mask's own. GetProjectedInstance builds the transformation from a cached
 * projection between the two spatial references. GetZoomToArea and Contains work from the mask's
 * bounds and its infinite flag.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Masks
{
    public static class IMaskExtensions
    {
        public static IMask GetTransformedInstance(this IMask m, Matrix trans, SpatialReference newProjectionSettings)
        {
            // Each point is mapped through the matrix into a new array; the input array is not
            // written to.
            PointArrayFTransformation tt = new PointArrayFTransformation(
                (PointF[] _pts) =>
                _pts.Select(_pt => trans.TransformPoint(_pt)).ToArray()
            );
           return m.GetTransformedInstance(tt, newProjectionSettings);
        }

        /// <summary>
        /// Applies the matrix and keeps the mask's spatial reference.
        /// </summary>
        public static IMask GetTransformedInstance(this IMask m, Matrix trans)
        {
            return m.GetTransformedInstance(trans, m.ProjectionSettings);
        }

        public static IMask GetProjectedInstance(this IMask m, SpatialReference newProjectionSettings)
        {
            // A target spatial reference is required.
            if (newProjectionSettings == null)
                throw new ArgumentNullException();

            // A mask with no spatial reference cannot be projected. It keeps its coordinates
            // through an identity transformation and simply takes on the new reference.
            if (m.ProjectionSettings == null)
            {
                return m.GetTransformedInstance(new PointArrayFTransformation(delegate(PointF[] pt)
                {
                    return pt;
                }), newProjectionSettings);
            }
            // The projection for this pair of references is fetched from the shared
            // ProjectionCache.
            Projection.Projection proj = ProjectionCache.Instance.Get(m.ProjectionSettings, newProjectionSettings);
            return m.GetTransformedInstance(new PointArrayFTransformation(proj.Transform), newProjectionSettings);
        }

        /// <summary>
        /// Gets the area that must be viewed when the user selects "zoom to".
        /// </summary>
        /// <returns>The area to view</returns>
        public static RectangleF GetZoomToArea(this IMask m, object context)
        {
            // A mask with its own zoom logic decides for itself. Otherwise an infinite mask, or
            // one with an empty bounding box, gives RectangleF.Empty.
            ICustomZoomMask icmk = m as ICustomZoomMask;
            if (icmk != null)
            {
                return icmk.GetZoomToRect(context);
            }
            if (!m.IsInfinite)
            {
                if (!m.Mask.BoundingBox.IsEmpty)
                {
                    return m.Mask.BoundingBox;
                }
            }
            return RectangleF.Empty;
        }
    

        /// <summary>
        /// Whether the point lies in the mask; an infinite mask contains every point.
        /// </summary>
        public static bool Contains(this IMask m, PointF pt)
        {
            if (m.IsInfinite)
                return true;
            // A finite mask whose geometry is null contains no point.
            return m.Mask != null && m.Mask.Contains(pt);
        }
    }
}
