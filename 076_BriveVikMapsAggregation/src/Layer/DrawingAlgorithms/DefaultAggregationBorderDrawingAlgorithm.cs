/*
 * Draws aggregation borders the simple way. For each current district key that passes the filter,
 * it fetches the area shape and strokes each polygon's points with a scaled copy of the default
 * style's pen, so a border shared by two districts is stroked by both. Draw first scales clones of
 * both styles into the protected fields, then runs OnBeforeDraw, the drawing loop and OnAfterDraw,
 * so subclasses overriding the hooks see the scaled styles.
 */
using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;


namespace BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms
{
   /// <summary>
   /// Default <see cref="AggregationLayer"/> drawing algorithm for borders.
   /// </summary>
   class DefaultAggregationBorderDrawingAlgorithm : IAggregationBorderDrawingAlgorithm
   {
      /// <summary>
      /// Clones rebuilt on every Draw with pen widths converted to output size; the layer's own
      /// styles stay untouched.
      /// </summary>
      protected ILinearStyle m_outwardStyleScaled;
      protected ILinearStyle m_defStyleScaled;

      /// <summary>
      /// Item is executed before drawing starts in <see cref="Draw"/>.
      /// </summary>
      /// <param name="args">see <see cref="AggregationBorderDrawingAlgorithmArgs"/>. </param>
      protected virtual void OnBeforeDraw(AggregationBorderDrawingAlgorithmArgs args)
      {
      }

      /// <summary>
      /// Item is executed after drawing has ended in <see cref="Draw"/>.
      /// </summary>
      /// <param name="args">see <see cref="AggregationBorderDrawingAlgorithmArgs"/>. </param>
      protected virtual void OnAfterDraw(AggregationBorderDrawingAlgorithmArgs args)
      {
      }

      /// <summary>
      /// Usable only with a solid default pen, identical default and outward styles, and no pending
      /// combined paints; with equal styles the default pen stands for both border kinds.
      /// </summary>
      public virtual bool UsableFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         var ls = args.BorderLayer.DefaultStyle as ILinearStyle;
         if (ls.Pen.DashStyle!=Drawing.Drawing2D.DashStyle.Solid)
            return false;

         return args.BorderLayer.DefaultStyle.Equals(args.BorderLayer.OutwardStyle) &&
                !AggregationBorderDrawingAlgorithmHelper.HasPendingCombinedPaints(args);
      }

      public virtual bool EfficientFor(AggregationBorderDrawingAlgorithmArgs args)
      {
         // Efficiency depends only on the GebietsmengeStarkReduziert helper result.
         bool per = AggregationBorderDrawingAlgorithmHelper.GebietsmengeStarkReduziert(args);
         return per;
      }

      public bool SupportsFilter
      {
         get { return true; }
      }

      public void Draw(AggregationBorderDrawingAlgorithmArgs args)
      {
         var g = args.DrawArgs.Graphics;
         var ctx = args.DrawArgs.StylingContext;
         m_outwardStyleScaled = (ILinearStyle)args.BorderLayer.OutwardStyle.Clone();
         m_outwardStyleScaled.Pen.Width = ctx.ToOutputSize(m_outwardStyleScaled.Pen.Width, m_outwardStyleScaled.Unit);

         m_defStyleScaled = (ILinearStyle)args.BorderLayer.DefaultStyle.Clone();
         m_defStyleScaled.Pen.Width = ctx.ToOutputSize(m_defStyleScaled.Pen.Width, m_defStyleScaled.Unit);

         bool bInnenVisible = AggregationBorderDrawingAlgorithmHelper.IsInnerStyleVisible(args);
         bool bAussenVisible = AggregationBorderDrawingAlgorithmHelper.IsOuterStyleVisible(args);

         OnBeforeDraw(args);

         foreach (var key in args.BorderLayer.Structure.CurrentDistrictKeys)
         {
            // Nothing is drawn when the inner style is not visible, though both hooks still run.
            if (!bInnenVisible)
               break;

            if (args.Filter == null || args.Filter.Contains(key))
            {
               var shp = args.BorderLayer.GetAreaShape(key);
               // Null or empty shapes are skipped.
               if (shp == null || shp.IsEmpty)
                  continue;

               if (!g.IsVisibleSafe(shp.BoundingBox))
                  continue;

               foreach (var poly in shp.Polygons)
               {
                  g.DrawLines(m_defStyleScaled.Pen, poly.Points);
               }
            }
         }

         OnAfterDraw(args);

      }
   }
}
