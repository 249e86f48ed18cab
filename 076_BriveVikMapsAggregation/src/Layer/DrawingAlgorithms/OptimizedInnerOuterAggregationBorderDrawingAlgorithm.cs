using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;


namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
   /// <summary>
   /// Zeichnet die Distriktumrisse mit dem Stil der Innengrenzen wie <see cref="DefaultAggregationBorderDrawingAlgorithm"/>
   /// und danach die Außengrenze (Maske der Wurzelebene) mit dem Stil der Außengrenzen darüber. Damit sind
   /// unterschiedliche Innen- und Außenstile möglich, ohne jede Kante einzeln zuzuordnen.
   /// </summary>
   class OptimizedInnerOuterAggregationBorderDrawingAlgorithm : DefaultAggregationBorderDrawingAlgorithm
   {
      public override bool UsableFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         if (AggregationBorderDrawingAlgorithmHelper.HasPendingCombinedPaints(args))
            return false;

         // Die Außengrenze kommt aus der Maske der Wurzelebene.
         return args.BorderLayer.Structure.RootLayer is IInvariantMaskProvider;
      }

      protected override void OnAfterDraw(AggregationBorderDrawingAlgorithmArgs args)
      {
         base.OnAfterDraw(args);

         if (!AggregationBorderDrawingAlgorithmHelper.IsOuterStyleVisible(args))
            return;
         if (m_outwardStyleScaled == null || m_outwardStyleScaled.Pen == null || m_outwardStyleScaled.Pen.Color.A == 0)
            return;

         var mp = args.BorderLayer.Structure.RootLayer as IInvariantMaskProvider;
         var maskInfo = mp == null ? null : mp.GetMask();
         var maskPoly = maskInfo == null ? null : maskInfo.Mask;
         if (maskPoly == null || maskPoly.IsEmpty)
            return;

         if (maskInfo.ProjectionSettings != null &&
             args.BorderLayer.ProjectionSettings != null &&
             !ProjectionComparer.Instance.Equals(maskInfo.ProjectionSettings, args.BorderLayer.ProjectionSettings))
         {
            var proj = ProjectionCache.Instance.Get(maskInfo.ProjectionSettings, args.BorderLayer.ProjectionSettings);
            maskPoly = maskPoly.Transform(proj);
         }

         var g = args.DrawArgs.Graphics;
         foreach (var poly in maskPoly.Polygons)
         {
            if (!g.IsVisibleSafe(poly.BoundingBox))
               continue;
            var pts = poly.Points;
            if (pts.Length < 2)
               continue;
            // Geschlossen zeichnen, damit die letzte Kante nicht fehlt.
            g.DrawLines(m_outwardStyleScaled.Pen, pts.Concat(new[] { pts[0] }).ToArray());
         }
      }
   }
}
