/*
 * Draws the borders of an aggregation layer so that each edge shared by two districts is stroked
 * only once, and edges lying on the root layer's mask outline get the outward style instead of the
 * default one. Draw works in three steps. First, it stores every visible polygon edge in a
 * dictionary keyed by the edge's midpoint and marked inner, then overwrites the keys of mask edges
 * as outer. Second, it walks the district edges again and appends each edge's start point to an
 * inner or an outer point/type list. It marks inner edges as ignored once taken, so the
 * neighbour's reverse copy is skipped. Third, both lists are stroked as paths with separate pens.
 * The clipping helpers drop edges and points that lie wholly beyond one side of the enlarged clip
 * rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
   class CoordHashDrawingAlgorithm : IAggregationBorderDrawingAlgorithm
   {
      const int SchonGezeichnet = int.MaxValue;

      public CoordHashDrawingAlgorithm()
      {
         DrawDoubleLinesOnlyOnce = true;
      }

      /// <summary>
      /// Usable only when the helper reports no pending combined paints and the structure's root
      /// layer is an IInvariantMaskProvider that can deliver its mask efficiently, since Draw
      /// classifies outer edges by that mask.
      /// </summary>
      public bool UsableFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         if (AggregationBorderDrawingAlgorithmHelper.HasPendingCombinedPaints(args))
            return false;

         var mp = args.BorderLayer.Structure.RootLayer as IInvariantMaskProvider;
         if (mp==null || !mp.CanGetMaskEfficient())
            return false;

         return true;
      }

      /// <summary>
      /// Not efficient when inner and outer styles are equal, because then the inner/outer split
      /// makes no visible difference, nor when drawing quality is HighSpeed.
      /// </summary>
      public bool EfficientFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         if (args.BorderLayer.DefaultStyle.Equals(args.BorderLayer.OutwardStyle))
            return false;

         if (args.DrawArgs.DrawingQuality == BriveVik.Common.Interfaces.ControlBehaviour.DrawingQualities.HighSpeed)
            return false;
         
         return true;
      }
      
      /// <summary>
      /// Draw applies args.Filter only in its second pass; the first pass still records the edges
      /// of all visible districts.
      /// </summary>
      public bool SupportsFilter
      {
         get { return true; }
      }


      /// <summary>
      /// Drops the run of Start entries at the end of the type list, together with their points,
      /// since a start marker with no following line draws nothing. Example: types [Start, Line,
      /// Line, Start, Start] lose the last two entries; a list ending in Line is left unchanged.
      /// </summary>
      void RemoveEmptyStartPoints(List<PointF> pts, List<byte> types)
      {
         int i = types.Count - 1;
         int removecount = 0;
         for (; i >= 0; --i)
         {
            if (types[i] != (byte)PathPointType.Start)
               break;
            ++removecount;
         }

         // i now indexes the first trailing Start, or equals Count when the last entry is not a
         // Start.
         ++i;
         if (removecount == 0)
            return;

         types.RemoveRange(i, removecount);
         pts.RemoveRange(i, removecount);
      }

      /// <summary>
      /// Returns which single side of frtClip both points lie beyond: 1 above Top, 2 below Bottom,
      /// 3 left of Left, 4 right of Right, tested in that order. Returns 0 when they are not both
      /// past the same edge. Example: (5,-3) and (8,-1) with Top 0 give 1. A segment with a nonzero
      /// result cannot cross the clip rectangle.
      /// </summary>
      static int GetPointsOutsideArea(PointF pt1, PointF pt2, RectangleF frtClip)
      {
         if (pt1.Y < frtClip.Top && pt2.Y < frtClip.Top)
            return 1;
         else if (pt1.Y > frtClip.Bottom && pt2.Y > frtClip.Bottom)
            return 2;
         else if (pt1.X < frtClip.Left && pt2.X < frtClip.Left)
            return 3;
         else if (pt1.X > frtClip.Right && pt2.X > frtClip.Right)
            return 4;

         return 0;
      }

      /// <summary>
      /// Shortens a straight run outside the clip. If the last two entries are Line points, and the
      /// new point lies beyond the same clip edge as both the last and the second-last point, the
      /// last point is removed. The path then goes straight from the second-last point to ptNew
      /// without entering the visible area. Lists of different length throw; fewer than two points
      /// or a trailing Start leave them unchanged.
      /// </summary>
      void RemoveInvisiblePointsBefore(PointF ptNew, RectangleF frtClip, List<PointF> ptsCurrent, List<byte> typesCurrent)
      {
         if (ptsCurrent.Count != typesCurrent.Count)
            throw new InvalidOperationException();
         if (ptsCurrent.Count < 2)
            return;

         int c = typesCurrent.Count;
         if (typesCurrent[c - 1] != (byte)PathPointType.Line ||
             typesCurrent[c - 2] != (byte)PathPointType.Line)
            return;

         int nOutside = GetPointsOutsideArea(ptNew, ptsCurrent[c - 1], frtClip);
         if (nOutside == 0)
            return;

         int nOutside2 = GetPointsOutsideArea(ptNew, ptsCurrent[c - 2], frtClip);
         if (nOutside2 != nOutside)
            return;

         ptsCurrent.RemoveAt(c - 1);
         typesCurrent.RemoveAt(c - 1);
      }


      /// <summary>
      /// True when segment nLineStartIndex and the segments just before and after it all lie beyond
      /// the same clip edge. Chaining the three pair tests means all four points points[i-1] to
      /// points[i+2] are outside on that one side.
      /// </summary>
      static bool CanSkipFullClippedLine(PointF[] points, int nLineStartIndex, RectangleF frtClip)
      {
         // Die ersten Punkteverbindung kann man pauschal nicht überspringen,
         // weil vorher evtl. weitere Linien hinzugefügt werden
         if (nLineStartIndex == 0)
            return false;

         // Die letzten drei PUnkteverbingung kann man pauschal nicht überspringen,
         // weil danach evtl. weitere Linien hinzugefügt werden
         if (nLineStartIndex + 2 >= points.Length)
            return false;

         // Alle Punkte müssen bezüglich frtClip auf der gleichen Seite liegen.
         // Ausgang falscher Test: Die umgebenden Linien sind gezeichnet als
         // Ergebnis einer ANDEREN benachbarten Region innerhalb der Aggregation.
         int nOutsidePt1 = GetPointsOutsideArea(points[nLineStartIndex - 1], points[nLineStartIndex], frtClip);
         // Example: with clip Top 0 and Y values -5, -4, -6, -2 for the four points, all three
         // pairs give 1, so the segment is skipped.
         bool bCanSkip = nOutsidePt1 != 0;
         bCanSkip = bCanSkip && nOutsidePt1 == GetPointsOutsideArea(points[nLineStartIndex], points[nLineStartIndex + 1], frtClip);
         bCanSkip = bCanSkip && nOutsidePt1 == GetPointsOutsideArea(points[nLineStartIndex + 1], points[nLineStartIndex + 2], frtClip);

         return bCanSkip;
      }

      /// <summary>
      /// Innen marks an edge for the default pen and Aussen one for the outward pen. Ignorieren
      /// marks an inner edge already emitted by one district, so its neighbour skips it. Unbekannt
      /// is only the state before a polygon's first edge.
      /// </summary>
      enum LineTypes
      {
         Innen,
         Aussen,
         Ignorieren,
         Unbekannt
      };

      /// <summary>
      /// Midpoint of a segment, used as the dictionary key. Both directions of an edge, as two
      /// neighbouring polygons traverse it, give the same key. Example: (4,2)-(0,0) and (0,0)-(4,2)
      /// both give (2,1). Keys match only when neighbours share exact coordinates.
      /// </summary>
      static PointF GetLineRepresentative(PointF start, PointF ende)
      {
         PointF ptOben = start.X <= ende.X ? start : ende;
         PointF ptUnten = start.X <= ende.X ? ende : start;
         return new PointF((ptOben.X + ptUnten.X) / 2, (ptOben.Y + ptUnten.Y) / 2);
      }

      public bool DrawDoubleLinesOnlyOnce
      {
         get;
         set;
      }

      public void Draw(AggregationBorderDrawingAlgorithmArgs args)
      {
         if (args == null)
            throw new ArgumentNullException("args");
         if (args.BorderLayer == null)
            throw new ArgumentException("7856428650: args.BorderLayer==null", "args");
         if (args.DrawArgs.Graphics == null)
            throw new ArgumentException("7856428651: args.Graphics==null", "args");

         var gf = args.DrawArgs.Graphics.GetTechnology();
         // Only non-Winforms graphics let DrawLargePath split paths of 10000 or more points up
         // front.
         bool bWinforms = gf == GraphicsTechnology.Winforms;


         // 1. Alle Punkte von Außenlinien in Hashtable
         Dictionary<PointF, LineTypes> hashAllePunkte =
            new Dictionary<PointF, LineTypes>((int)args.BorderLayer.Structure.Elements.Count * 100);

         // Hairline width used by Inflate for zero-width pens: 100 divided by the first element of
         // the graphics transform, so a value of 4 gives 25.
         float fScale = 100 / args.DrawArgs.Graphics.Transform.Elements[0];

         // The clip bounds are enlarged by the width of both pens, so edges just outside the view
         // still count as visible and thick lines reaching into it are kept.
         var frtClip = args.DrawArgs.Graphics.ClipBounds;
         frtClip = Inflate(frtClip, args.BorderLayer.OutwardStyle as ILinearStyle, fScale);
         frtClip = Inflate(frtClip, args.BorderLayer.DefaultStyle as ILinearStyle, fScale);

         bool bInnenVisible = AggregationBorderDrawingAlgorithmHelper.IsInnerStyleVisible(args);
         bool bAussenVisible = AggregationBorderDrawingAlgorithmHelper.IsOuterStyleVisible(args);
         // When neither style is visible nothing is drawn and no edges are collected.
         if (!bInnenVisible && !bAussenVisible)
            return;

         // Pass 1 ignores args.Filter, so an edge that a drawn district shares with a filtered-out
         // one is still classed inner.
         foreach (ILayerElement district in args.BorderLayer.Elements)
         {
            if (!args.DrawArgs.Graphics.IsVisibleSafe(district.ParentPlacement))
               continue;

            using (var area = district.Shape)
            {
               foreach (var polygon in area.Polygons)
               {
                  if (!args.DrawArgs.Graphics.IsVisibleSafe(polygon.BoundingBox))
                     continue;

                  var points = polygon.Points;
                  for (int i = 0; i < points.Length; ++i)
                  {
                     // The modulo wraps the last point to the first, so the closing edge of the
                     // ring is included.
                     int nIndexNext = ((i + 1) % points.Length);
                     // Zero-length edges produce neither a key nor a point.
                     if (points[i] == points[nIndexNext])
                        continue;

                     if (CanSkipFullClippedLine(points, i, frtClip))
                        continue;

                     PointF ptMedian = GetLineRepresentative(points[i], points[nIndexNext]);
                     // Every district edge starts as inner; a neighbour's reverse edge maps to the
                     // same key, so a shared edge occupies one entry.
                     hashAllePunkte[ptMedian] = LineTypes.Innen;
                  }
               }
            }
         }

         // A null provider, mask info or mask polygon skips outer classification, leaving every
         // edge inner.
         var invarmask = args.BorderLayer.Structure.RootLayer as IInvariantMaskProvider;
         var maskInfo = invarmask == null ? null : invarmask.GetMask();
         var maskPoly = maskInfo == null ? null : maskInfo.Mask;
         if (maskPoly != null)
         {
            // The mask is reprojected into the border layer's projection when both settings are
            // known and differ, so its edge midpoints can match the district coordinates.
            if (maskInfo?.ProjectionSettings != null &&
                args.BorderLayer.ProjectionSettings != null &&
                !ProjectionComparer.Instance.Equals(maskInfo.ProjectionSettings, 
                                                    args.BorderLayer.ProjectionSettings))
            {
               var proj = ProjectionCache.Instance.Get(maskInfo.ProjectionSettings, 
                                                       args.BorderLayer.ProjectionSettings);
               maskPoly = maskPoly.Transform(proj);
            }

            foreach (var polygon in maskPoly.Polygons)
            {
               if (!args.DrawArgs.Graphics.IsVisibleSafe(polygon.BoundingBox))
                  continue;

               var points = polygon.Points;
               for (int i = 0; i < points.Length; ++i)
               {
                  int nIndexNext = ((i + 1) % points.Length);
                  if (points[i] == points[nIndexNext])
                     continue;

                  if (CanSkipFullClippedLine(points, i, frtClip))
                     continue;

                  PointF ptMedian = GetLineRepresentative(points[i], points[nIndexNext]);
                  // Overwrites inner: an edge on the mask outline is an outer border. Mask edges
                  // with no matching district edge add keys that pass 2 never reads.
                  hashAllePunkte[ptMedian] = LineTypes.Aussen;
               }
            }
         }


         // 2. Durchlauf-> JEDER Punkt als Linie
         int nAnzahl = hashAllePunkte.Count;
         var ptsInnen = new List<PointF>(nAnzahl);
         var typesInnen = new List<byte>(nAnzahl);

         // The outer lists start at a fifth of the key count and grow as needed.
         int nCapacity = hashAllePunkte.Count / 5;
         var ptsAussen = new List<PointF>(nCapacity);
         var typesAussen = new List<byte>(nCapacity);
         
         foreach (ILayerElement district in args.BorderLayer.Elements)
         {
            if (!args.DrawArgs.Graphics.IsVisibleSafe(district.ParentPlacement))
               continue;

            // Only districts in the filter contribute points, though their edges were classified
            // against all visible districts.
            if (args.Filter != null)
            {
               if (!args.Filter.Contains(district.Key))
                  continue;
            }

            using (var area = district.Shape)
            {
               foreach (var polygon in area.Polygons)
               {
                  if (!args.DrawArgs.Graphics.IsVisibleSafe(polygon.BoundingBox))
                     continue;

                  // oldtype is the class of the previous emitted edge of this ring, and bBlockLine
                  // is true while the walk is inside a run of edges already drawn. Both reset per
                  // polygon, so each ring's first drawable edge starts a new subpath.
                  LineTypes oldtype = LineTypes.Unbekannt;
                  bool bBlockLine = false;
                  var points = polygon.Points;
                  for (int i = 0; i < points.Length; ++i)
                  {
                     int nIndexNext = ((i + 1) % points.Length);
                     if (points[i] == points[nIndexNext])
                        continue;

                     // A skipped edge leaves oldtype unchanged, so the run continues and the path
                     // joins the points on both sides of the gap. Consecutive skipped edges share
                     // point pairs, so those points lie beyond the same clip edge and the shortcut
                     // stays outside the view.
                     if (CanSkipFullClippedLine(points, i, frtClip))
                        continue;

                     // Each edge contributes only its start point; its end point is the next
                     // edge's start, or is appended when the run closes.
                     PointF ptCurrent = points[i];
                     PointF ptMedian = GetLineRepresentative(points[i], points[nIndexNext]);
                     LineTypes type = hashAllePunkte[ptMedian];

                     // The edge was already emitted by the neighbour: the open run is closed at
                     // this point, once, and further edges are blocked until an inner or outer one
                     // appears.
                     if (type == LineTypes.Ignorieren)
                     {
                        if (!bBlockLine)
                        {
                           if (oldtype == LineTypes.Aussen)
                           {
                              ptsAussen.Add(ptCurrent);
                              typesAussen.Add((byte)PathPointType.Line);
                           }
                           else if (oldtype == LineTypes.Innen)
                           {
                              ptsInnen.Add(ptCurrent);
                              typesInnen.Add((byte)PathPointType.Line);
                           }
                        }

                        bBlockLine = true;
                     }
                     else if (type == LineTypes.Innen)
                     {
                        byte pathType = (byte)PathPointType.Line;
                        // A new inner subpath begins after an outer run, at the ring's first edge,
                        // or after blocked edges; an outer run still open is finished at this
                        // point first.
                        if (oldtype == LineTypes.Aussen || oldtype == LineTypes.Unbekannt || bBlockLine)
                        {
                           if (oldtype == LineTypes.Aussen && !bBlockLine)
                           {
                              ptsAussen.Add(ptCurrent);
                              typesAussen.Add((byte)PathPointType.Line);
                           }
                           // Start markers left at the end by earlier runs are dropped before
                           // another one is added.
                           RemoveEmptyStartPoints(ptsInnen, typesInnen);
                           pathType = (byte)PathPointType.Start;
                           bBlockLine = false;
                        }
                        else
                        {
                           // Continuing the same run: collapse points that stay beyond one clip
                           // edge.
                           RemoveInvisiblePointsBefore(ptCurrent, frtClip, ptsInnen, typesInnen);
                        }
                        
                        ptsInnen.Add(ptCurrent);
                        typesInnen.Add(pathType);
                        // Marks the edge as taken, so the neighbouring district, which walks it in
                        // reverse, skips it; outer edges are never marked this way.
                        hashAllePunkte[ptMedian] = LineTypes.Ignorieren;
                     }
                     else
                     {
                        byte pathType = (byte)PathPointType.Line;
                        // Any change into the outer class starts a new outer subpath, first
                        // closing an inner run still open at this point.
                        if (oldtype != LineTypes.Aussen)
                        {
                           if ((oldtype == LineTypes.Innen || oldtype == LineTypes.Ignorieren) && !bBlockLine)
                           {
                              ptsInnen.Add(ptCurrent);
                              typesInnen.Add((byte)PathPointType.Line);
                           }
                           RemoveEmptyStartPoints(ptsAussen, typesAussen);
                           pathType = (byte)PathPointType.Start;
                           bBlockLine = false;
                        }
                        else
                        {
                           RemoveInvisiblePointsBefore(ptCurrent, frtClip, ptsAussen, typesAussen);
                        }

                        ptsAussen.Add(ptCurrent);
                        typesAussen.Add((byte)pathType);
                     }

                     oldtype = type;
                  }

                  // Closes the ring: the open run, if not blocked, ends at the first point, which
                  // is the end of the wrap-around edge.
                  if (points.Count() > 0)
                  {
                     if (!bBlockLine)
                     {
                        if (oldtype == LineTypes.Aussen)
                        {
                           ptsAussen.Add(points[0]);
                           typesAussen.Add((byte)PathPointType.Line);
                        }
                        else if (oldtype == LineTypes.Innen || oldtype == LineTypes.Ignorieren)
                        {
                           ptsInnen.Add(points[0]);
                           typesInnen.Add((byte)PathPointType.Line);
                        }
                     }
                  }
               }
            }
         }


         // Drops start markers left at the end of the inner list by the last polygons.
         RemoveEmptyStartPoints(ptsInnen, typesInnen);

         // 3. Path malen (erst Innen, dann Außen)
         Pen penOuter = ((ILinearStyle)args.BorderLayer.OutwardStyle).Pen.CloneTyped();
         penOuter.Width = args.DrawArgs.StylingContext.ToOutputSize(penOuter.Width, args.BorderLayer.OutwardStyle.Unit);

         Pen penDef = ((ILinearStyle)args.BorderLayer.DefaultStyle).Pen.CloneTyped();
         penDef.Width = args.DrawArgs.StylingContext.ToOutputSize(penDef.Width, args.BorderLayer.DefaultStyle.Unit);

         // Debug check over the inner type list: no two neighbouring entries may both be zero.
         for (int i = 1; i < typesInnen.Count; ++i)
            TraceHelper.Assert(typesInnen[i] > 0 || typesInnen[i - 1] > 0, false);

         try
         {
            // Inner lines are drawn before outer ones, so outer borders lie on top where they
            // meet.
            if (bInnenVisible && ptsInnen.Count > 0)
            {
               DrawLargePath(args.DrawArgs.Graphics, !bWinforms, ptsInnen, typesInnen, penDef);
            }

            if (bAussenVisible)
            {
               // A fully transparent outward pen is not drawn.
               if (penOuter.Color.A > 0 && ptsAussen.Count > 0)
               {
                  DrawLargePath(args.DrawArgs.Graphics, !bWinforms, ptsAussen, typesAussen, penOuter);
               }
            }
         }
         catch (Exception exc)
         {
            // A drawing failure is traced and reported with both list sizes and is not rethrown.
            string sMsg = string.Format("CoordHashDrawingAlgorithm.Draw ptsAussen.Count: {0}, ptsInnen.Count: {1}", ptsAussen.Count, ptsInnen.Count);
            TraceHelper.TraceAndReportError(sMsg, exc, true, true);
         }
         finally
         {
            penOuter.Dispose();
            penDef.Dispose();
         }
      }


      /// <summary>
      /// Strokes the lists as one path when they hold fewer than 10000 points or when
      /// bAvoidHugePaths is false. Otherwise, or after an out-of-memory or external error, it draws
      /// consecutive chunks as separate paths.
      /// </summary>
      static private void DrawLargePath(IGraphics g, bool bAvoidHugePaths, List<PointF> pts, List<byte> types, Pen p)
      {
         var ptsArray = pts.ToArray();
         var typesArray = types.ToArray();
         if (ptsArray.Length < 10000 || !bAvoidHugePaths)
         {
            try
            {
               using (var path = g.DrawingFactory.CreateGraphicsPath(ptsArray, typesArray))
                  g.DrawPath(p, path);
               return;
            }
            catch (Exception exc)
            {
               // Only out-of-memory and external errors fall through to chunked drawing, even when
               // bAvoidHugePaths is false. Any other error is reported and leaves the path undrawn.
               if (!(exc is OutOfMemoryException) &&
                   !(exc is System.Runtime.InteropServices.ExternalException))
               {
                  TraceHelper.TraceAndReportError(exc, true, true);
                  return;
               }
            }
         }

         // Die maximale Anzahl von Punkten ANSTATT EINES Pfads
         int nMinCount = Math.Min(pts.Count / 10 + 10, 1000);

         // Chunk size is a tenth of the points plus 10, capped at 1000: 25000 points give 1000, 50
         // points give 15. Chunks overlap by one point because i advances by the size minus one,
         // so neighbouring chunks join; the loop ends when at most one point remains.
         for (int i = 0; i < ptsArray.Length;)
         {
            nMinCount = Math.Min(nMinCount, ptsArray.Length - i);
            if (nMinCount <= 1)
               break;

            int nStartIndex = i;
            int nEndIndex = nMinCount;
            
            // If the chunk's second entry is a Start, its first point would stand alone, so the
            // chunk begins one point later.
            if (nEndIndex >= 2 && types[i + 1] == (byte)PathPointType.Start)
            {
               ++nStartIndex;
               --nEndIndex;
            }
            
            // A Start in the last slot would begin a subpath with no line inside this chunk, so it
            // is dropped.
            if (types[nStartIndex + nEndIndex - 1] == (byte)PathPointType.Start)
               --nEndIndex;
            if (nEndIndex >= 2)
            {
               var partPoints = pts.Skip(nStartIndex).Take(nEndIndex).ToArray();
               var partTypes = types.Skip(nStartIndex).Take(nEndIndex).ToArray();
               // The chunk's first point may be a Line in the full list; it is forced to Start so
               // the chunk begins its own figure.
               partTypes[0] = (byte)PathPointType.Start;

               try
               {
                  var p1 = p;
                  using (var path = g.DrawingFactory.CreateGraphicsPath(partPoints, partTypes))
                  {
                     g.DrawPath(p1, path);
                  }
               }
               catch (Exception e)
               {
                  TraceHelper.TraceAndReportError(e, true, true);
               }
            }

            i += nMinCount - 1;
         }
      }


      /// <summary>
      /// Widens the rectangle by 2.4 times the pen width on every side, using fWidthHaarlinie for
      /// zero-width pens. A missing style, a missing pen or a fully transparent colour leaves it
      /// unchanged. Example: width 2 inflates each side by 4.8.
      /// </summary>
      static RectangleF Inflate(RectangleF frt, ILinearStyle ls, float fWidthHaarlinie)
      {
         if (ls == null || ls.Pen == null || ls.Pen.Color.A == 0)
            return frt;
         
         float fWidth = ls.Pen.Width == 0 ? fWidthHaarlinie : ls.Pen.Width;
         fWidth *= 1.2f;
         frt.Inflate(2 * fWidth, 2 * fWidth);
         return frt;
      }
   }
}
