#region Using Directives

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Collections.Generic;

#endregion Using Directives

namespace BriveVik.Maps.Providers.Geometry
{
    /// <summary>
    /// Clips GraphicsPath subpaths segment by segment. Segments that fall fully outside are
    /// dropped, so one subpath can split into several.
    /// </summary>
    public static class PathClippingOps
    {
        #region Private Fields

        /// <summary>
        /// The start type is 0 and the line type is 1. Any other type, such as a bezier or one with
        /// flags, ends a run of line points.
        /// </summary>
        private static readonly byte PathPointType_Line = 1;
        private static readonly byte PathPointType_Start = 0;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Only points of exactly the plain line type count as middle points. Types with flag bits
        /// set, for example a closing flag, do not.
        /// </summary>
        private static bool IsZwischenpunkt(byte b) => (b == PathPointType_Line);

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Skipping duplicates joins neighbouring segments that share an endpoint, so the points of
        /// a subpath are not doubled.
        /// </summary>
        private static void AddPathPoint(PointF ptNew, byte tpNew, ref PointF lastPt, List<PointF> newPathPoints, List<byte> newPathTypes)
        {
            // Never add two points that are the same!
            if (ptNew == lastPt)
                return;

            newPathPoints.Add(ptNew);
            newPathTypes.Add(tpNew);
            lastPt = ptNew;
        }

        /// <summary>
        /// Clips a path to the rectangle. Both points that are outside are completly clipped.
        /// </summary>
        /// <remarks>Does not change the original gp!</remarks>
        /// <param name="gp">GraphicsPath to clip</param>
        /// <param name="clip">rectangle to clip against</param>
        /// <param name="fact">needed to create the new GraphicsPath</param>
        /// <returns>clipped graphicsPath</returns>
        public static IGraphicsPath Clip(this IGraphicsPath gp, RectangleF clip, IDrawingFactory fact)
        {
            PointF[] gpPoints = gp.PathPoints;
            byte[] gpTypes = gp.PathTypes;
            int nOrigPointCount = gp.PointCount;

            List<PointF> newPPoints = new List<PointF>(nOrigPointCount);
            // most paths should never have more (maybe a bit more) points than before or only have small lost (clipped paths with few points are typical)
            List<byte> newPTypes = new List<byte>(nOrigPointCount);
            PointF lastPt = new PointF(float.NaN, float.NaN);
            for (int i = 0; i < nOrigPointCount; i++)
            {
                // From i, nFirst moves past the line points that follow. The segments from i to
                // nFirst-1 are then clipped as one run. The outer i then moves to the end of the
                // run, so the next run starts after it.
                int nFirst = i + 1;
                while (nFirst < nOrigPointCount && IsZwischenpunkt(gpTypes[nFirst]))
                    nFirst++;

                bool bFirstPoint = true;
                for (int j = i + 1; j < nFirst; j++)
                {
                    {
                        PointF ptOne = gpPoints[j - 1];
                        PointF ptTwo = gpPoints[j];
                        if (CohenSutherland.CohenSutherlandLineClip(clip, ref ptOne, ref ptTwo))
                        {
                            // The first kept segment of a run starts a new subpath. Later ones
                            // keep their own type, so a gap caused by clipping is joined by a
                            // line.
                            byte tOne = bFirstPoint ? PathPointType_Start : gpTypes[j - 1];
                            byte tTwo = gpTypes[j];

                            AddPathPoint(ptOne, tOne, ref lastPt, newPPoints, newPTypes);
                            AddPathPoint(ptTwo, tTwo, ref lastPt, newPPoints, newPTypes);
                            bFirstPoint = false;
                        }
                    }
                }
                i = nFirst - 1;
            }
            return fact.CreateGraphicsPath(newPPoints.ToArray(), newPTypes.ToArray(), gp.FillMode);
        }

        #endregion Public Methods
    }
}
