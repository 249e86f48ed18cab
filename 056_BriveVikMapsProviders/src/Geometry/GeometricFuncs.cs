/*
 * Two static helpers for PolyPolygonF: a touch test that writes both shapes to the trace when the
 * native call fails, and an extension that sends every point through a projection. They share no
 * state, so each call stands alone.
 */
#region Using Directives

using BriveVik.Geometry;
using BriveVik.Projection;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

#endregion Using Directives

namespace BriveVik.Maps.Providers.Geometry
{
    /// <summary>
    /// Provides static geometric helper methods for PolyPolygonF
    /// </summary>
    public static class GeometricFuncs
    {
        #region Public Methods

        /// <summary>
        /// Checks whether the polypolygons touch. On native errors both polypolygons are dumped to the trace.
        /// </summary>
        public static bool Touches(PolyPolygonF maske, PolyPolygonF entity)
        {
            // A null mask counts as not touching, so the caller gets false instead of an
            // exception.
            if (maske == null)
                return false;
            try
            {
                return maske.Touches(entity);
            }
            catch (SEHException sehException)
            {
                // Both shapes are dumped before rethrowing, so the trace holds the exact input
                // that made the native call fail.
                string dump = string.Format(
                    "Touches:\nPoly1 = {0} \n\nPoly2 = {1}\n",
                    maske.Dump(true),
                    entity.Dump(true));
                Trace.TraceError(dump);

                // The native exception is kept as the inner exception of the new one.
                throw new Exception(sehException.Message, sehException);
            }
        }

        /// <summary>
        /// Projects the polypolygonfs point.
        /// </summary>
        public static PolyPolygonF Project(this PolyPolygonF ppoly, Projection.Projection proj)
        {
            // A null or identity projection returns the input instance itself, not a copy.
            if (proj == null || proj.IsIdentity)
                return ppoly;

            PolyPolygonF ppolyResult = new PolyPolygonF();

            // Polygons are rebuilt in the same order with the same point counts: a shape made of
            // polygons of 5 and 4 points yields polygons of 5 and 4 projected points.
            for (int i = 0; i < ppoly.PolygonCount; i++)
            {
                var polyg = ppoly.GetPolygon(i);
                var transPoints = new BriveVik.Drawing.PointF[polyg.PointCount];
                // project all points.
                for (int j = 0; j < polyg.PointCount; j++)
                {
                    transPoints[j] = proj.Transform(polyg.Points[j]);
                }

                ppolyResult.Add(new PolygonF(transPoints));
            }

            return ppolyResult;
        }

        #endregion Public Methods
    }
}
