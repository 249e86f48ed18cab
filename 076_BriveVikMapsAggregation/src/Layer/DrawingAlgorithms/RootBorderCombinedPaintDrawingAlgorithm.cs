using System;
using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;


namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
   /// <summary>
   /// Wie <see cref="RootBorderBasedDrawingAlgorithm"/>, zeichnet aber die Grenzen aller Grenzebenen, die auf
   /// derselben Wurzelebene beruhen und gerade zum Zeichnen anstehen, in einem einzigen Durchlauf der
   /// Wurzelebene. Je Grenze gewinnt der Stift der zuletzt angemeldeten Ebene.
   /// </summary>
   class RootBorderCombinedPaintDrawingAlgorithm : RootBorderBasedDrawingAlgorithm
   {
      /// <summary>
      /// Je Wurzelebene die angemeldeten, noch nicht gezeichneten Grenzebenen.
      /// </summary>
      private static readonly Dictionary<object, List<PendingPaint>> s_pending =
         new Dictionary<object, List<PendingPaint>>();

      private class PendingPaint
      {
         public AggregationBorderLayer Layer;
         public BorderPenSelector Selector;
      }

      /// <summary>
      /// TRUE, wenn für die Wurzelebene der Grenzebene ein kombiniertes Zeichnen einer anderen Grenzebene
      /// ansteht; dann darf diese Ebene nicht selbst zeichnen.
      /// </summary>
      public static bool HasPendingCombinedPaints(AggregationBorderDrawingAlgorithmArgs args)
      {
         var structure = args.BorderLayer.Structure;
         if (structure == null || structure.RootLayer == null)
            return false;
         lock (s_pending)
         {
            List<PendingPaint> l;
            if (!s_pending.TryGetValue(structure.RootLayer, out l))
               return false;
            foreach (var p in l)
            {
               if (!ReferenceEquals(p.Layer, args.BorderLayer))
                  return true;
            }
            return false;
         }
      }

      public override bool UsableFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         // Nur die erweiterte Schnittstelle erlaubt einen Stift je Grenze und damit mehrere Ebenen zugleich.
         return args.BorderLayer.Structure.RootLayer is IAggregatedBorderPainterEx;
      }

      public override void Draw(AggregationBorderDrawingAlgorithmArgs args)
      {
         var root = args.BorderLayer.Structure.RootLayer;
         var rootEx = root as IAggregatedBorderPainterEx;
         if (rootEx == null)
            return;

         var selector = CreatePenDelegate(args);
         List<PendingPaint> paints;
         lock (s_pending)
         {
            if (!s_pending.TryGetValue(root, out paints))
            {
               paints = new List<PendingPaint>();
               s_pending[root] = paints;
            }
            paints.RemoveAll(p => ReferenceEquals(p.Layer, args.BorderLayer));
            if (selector != null)
               paints.Add(new PendingPaint { Layer = args.BorderLayer, Selector = selector });
            // Eine Kopie zeichnen; bis zum Ende des Durchlaufs bleiben die Ebenen angemeldet.
            paints = new List<PendingPaint>(paints);
         }

         try
         {
            if (paints.Count == 0)
               return;

            rootEx.DrawBorders(args.DrawArgs, (k1, k2) =>
            {
               for (int i = paints.Count - 1; i >= 0; --i)
               {
                  Pen p = paints[i].Selector.GetPen(k1, k2);
                  if (p != null)
                     return p;
               }
               return null;
            });
         }
         finally
         {
            lock (s_pending)
            {
               s_pending.Remove(root);
            }
         }
      }
   }
}
