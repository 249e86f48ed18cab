/*
 * Draws aggregation borders by letting the root layer walk its own borders between root areas and
 * asking, for each pair of areas, which pen to use. CreatePenDelegate clones the inner and outer
 * style pens scaled to output size and wraps them, with the structure and filter, in a
 * BorderPenSelector. That selector maps each root area to its first district and chooses no line,
 * the inner pen or the outer pen. Draw prefers the extended painter with its per-pair callback;
 * the simple painter gets one pen for both kinds plus a district lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;


namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
   /// <summary>
   /// Lässt die Grenzen von der Wurzelebene zeichnen (<see cref="IAggregatedBorderPainterEx"/> bzw.
   /// <see cref="IAggregatedBorderPainter"/>). Für jede Grenze zwischen zwei Wurzelgebieten wird über die
   /// Distriktzugehörigkeit entschieden: gleiche Distrikte - keine Linie, verschiedene Distrikte - Innengrenze,
   /// ein Nachbar fehlt oder ist keinem Distrikt zugeordnet - Außengrenze.
   /// </summary>
   class RootBorderBasedDrawingAlgorithm : IAggregationBorderDrawingAlgorithm
   {
      public virtual bool UsableFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         // A pending combined paint of another border layer on the same root layer rules this
         // algorithm out.
         if (AggregationBorderDrawingAlgorithmHelper.HasPendingCombinedPaints(args))
            return false;

         var root = args.BorderLayer.Structure.RootLayer;
         if (root is IAggregatedBorderPainterEx)
            return true;

         // Die einfache Schnittstelle kennt nur einen Stift je Grenzart; sie passt nur, wenn Innen- und
         // Außengrenzen gleich aussehen.
         return root is IAggregatedBorderPainter &&
                args.BorderLayer.DefaultStyle.Equals(args.BorderLayer.OutwardStyle);
      }

      public virtual bool EfficientFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         // Bei stark reduziertem Gebietsnetz ist das Zeichnen der einzelnen Distriktumrisse billiger.
         return !AggregationBorderDrawingAlgorithmHelper.GebietsmengeStarkReduziert(args);
      }

      public bool SupportsFilter
      {
         get { return true; }
      }

      public virtual void Draw(AggregationBorderDrawingAlgorithmArgs args)
      {
         var root = args.BorderLayer.Structure.RootLayer;
         // Null when neither border kind is visible, so nothing is drawn.
         var painter = CreatePenDelegate(args);
         if (painter == null)
            return;

         try
         {
            var rootEx = root as IAggregatedBorderPainterEx;
            if (rootEx != null)
            {
               rootEx.DrawBorders(args.DrawArgs, painter.GetPen);
               return;
            }

            var rootSimple = root as IAggregatedBorderPainter;
            if (rootSimple != null)
            {
               // UsableFor accepts the simple painter only when both styles are equal, so one pen
               // stands for both; the inner pen is preferred, and the outer one is used when inner
               // borders are hidden.
               Pen p = painter.InnerPen ?? painter.OuterPen;
               if (p == null)
                  return;
               rootSimple.DrawBorders(args.DrawArgs, p, p, painter.GetDistrict);
            }
         }
         finally
         {
            // The pens are clones made for this call, so disposing them leaves the layer's styles
            // untouched; the root layer must not keep them past DrawBorders.
            painter.InnerPen?.Dispose();
            painter.OuterPen?.Dispose();
         }
      }

      /// <summary>
      /// Liefert null, wenn weder Innen- noch Außengrenzen sichtbar sind.
      /// </summary>
      internal static BorderPenSelector CreatePenDelegate(AggregationBorderDrawingAlgorithmArgs args)
      {
         bool bInnenVisible = AggregationBorderDrawingAlgorithmHelper.IsInnerStyleVisible(args);
         bool bAussenVisible = AggregationBorderDrawingAlgorithmHelper.IsOuterStyleVisible(args);
         if (!bInnenVisible && !bAussenVisible)
            return null;

         var ctx = args.DrawArgs.StylingContext;
         Pen penInner = null;
         if (bInnenVisible)
         {
            var ls = (ILinearStyle)args.BorderLayer.DefaultStyle;
            // Cloned before the width is changed, so the style's own pen keeps its width; the
            // width is converted from the style's unit to output size.
            penInner = ls.Pen.CloneTyped();
            penInner.Width = ctx.ToOutputSize(penInner.Width, ls.Unit);
         }
         Pen penOuter = null;
         if (bAussenVisible)
         {
            var ls = (ILinearStyle)args.BorderLayer.OutwardStyle;
            // A fully transparent outer pen stays null, so GetPen returns null for outer borders
            // and none is drawn.
            if (ls.Pen.Color.A > 0)
            {
               penOuter = ls.Pen.CloneTyped();
               penOuter.Width = ctx.ToOutputSize(penOuter.Width, ls.Unit);
            }
         }
         return new BorderPenSelector(args.BorderLayer.Structure, args.Filter, penInner, penOuter);
      }

      /// <summary>
      /// Ordnet Paaren von Wurzelgebieten den Stift ihrer gemeinsamen Grenze zu.
      /// </summary>
      internal class BorderPenSelector
      {
         private readonly AggregationStructure m_structure;
         private readonly IFilter m_filter;
         /// <summary>
         /// Maps root keys to districts, null included for unassigned areas, so each root area is
         /// resolved once per selector.
         /// </summary>
         private readonly Dictionary<object, object> m_districtCache = new Dictionary<object, object>();

         public BorderPenSelector(AggregationStructure structure, IFilter filter, Pen innerPen, Pen outerPen)
         {
            m_structure = structure;
            m_filter = filter;
            InnerPen = innerPen;
            OuterPen = outerPen;
         }

         public Pen InnerPen { get; private set; }
         public Pen OuterPen { get; private set; }

         /// <summary>
         /// Distriktschlüssel des Wurzelgebiets oder null, wenn es keinem Distrikt zugeordnet ist.
         /// </summary>
         public object GetDistrict(object rootKey)
         {
            if (rootKey == null || rootKey is DBNull)
               return null;
            object district;
            if (m_districtCache.TryGetValue(rootKey, out district))
               return district;
            // Only the first non-null, non-DBNull aggregation key counts; an area in several
            // districts is treated as belonging to the first.
            district = AggregationStructure.GetAggregationKeys(m_structure, rootKey)
                                           .FirstOrDefault(k => k != null && !(k is DBNull));
            m_districtCache[rootKey] = district;
            return district;
         }

         private bool Accepts(object district)
         {
            return district != null && (m_filter == null || m_filter.Contains(district));
         }

         public Pen GetPen(object key1, object key2)
         {
            object d1 = GetDistrict(key1);
            object d2 = GetDistrict(key2);
            // A border is drawn only if at least one side's district passes the filter; a null
            // filter accepts every assigned district.
            if (!Accepts(d1) && !Accepts(d2))
               return null;
            // For example, areas k1 in district A and k2 unassigned give the outer pen; k1 and k2
            // both in A give no line; A and B give the inner pen.
            if (d1 == null || d2 == null)
               return OuterPen;
            if (object.Equals(d1, d2))
               return null;
            return InnerPen;
         }
      }
   }
}
