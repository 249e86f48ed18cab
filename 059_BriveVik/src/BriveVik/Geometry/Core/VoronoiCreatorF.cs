/*
 * Collects points and turns them into lines of a Delaunay/Voronoi diagram or a spanning tree.
 * Generate snapshots the points in the order Add received them and passes their coordinates, the
 * clip rectangle, the mode and m_bMaintainOrientation to GeometryKernel. It then maps each
 * returned edge back to the caller's IPointF objects through the edge's indices A and B.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public partial class VoronoiCreatorF
    {
        /// <summary>
        /// Fügt einen Punkt in die Triangulation ein.
        /// </summary>
        public void Add(IPointF pt)
        {
            this.CheckUnmanaged();
            this.m_insertedPoints.Add(pt);
            // m_lCurrentPt is set to the new count, so after the third Add it holds 3.
            this.m_lCurrentPt = this.m_insertedPoints.Count;
        }

        /// <summary>
        /// Berechnet die Linien. nMode 0: Delaunay-Linien mit ihren Voronoi-Linien, am Rechteck clip gekappt
        /// (RectangleF.Empty: ungekappt); 1: Euclidean-MinimumSpanningTree; 2: Centralized-MinimumSpanningTree.
        /// </summary>
        public VoronoiCreatorFLine[] Generate(RectangleF clip, int nMode)
        {
            this.CheckUnmanaged();
            IPointF[] points = this.m_insertedPoints.ToArray();
            PointF[] sites = points.Select(p => new PointF(p.X, p.Y)).ToArray();
            List<GeometryKernel.KVoronoiEdge> edges = GeometryKernel.CFVoronoiCreator_generate(sites, clip, nMode, this.m_bMaintainOrientation);
            VoronoiCreatorFLine[] lines = new VoronoiCreatorFLine[edges.Count];
            for (int i = 0; i < edges.Count; i++)
            {
                VoronoiCreatorFLine line = new VoronoiCreatorFLine();
                line.StartPoint = points[edges[i].A];
                line.EndPoint = points[edges[i].B];
                line.VoronoiStartPoint = edges[i].V1;
                line.VoronoiEndPoint = edges[i].V2;
                lines[i] = line;
            }
            // Keeps this instance reachable until the lines are built.
            GC.KeepAlive(this);
            return lines;
        }
    }
}
