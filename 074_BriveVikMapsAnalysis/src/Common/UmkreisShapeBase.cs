/*
 * Common base for the circle shapes drawn by the circle analysis. It stores the implementation,
 * spatial reference, geographic center and radius, all fixed at construction. Derived classes
 * supply outline building, containment, bounds and polygon conversion through AddContourToPath and
 * the Internal methods. Draw turns the derived outline into a path and paints it with the display
 * settings. The public IShapeOutputElement members forward to the Internal methods, and Contains
 * adds only a null-center check.
 */
using BriveVik.Classify;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using static BriveVik.Common.Resources;
using BriveVik.Common.TypeConverter;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Charts;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;

namespace BriveVik.Maps.Analysis.Common
{
   internal abstract class UmkreisShapeBase : IShapeOutputElement
   {
      protected abstract void AddContourToPath(IGraphicsPath gp);
      protected abstract bool InternalContains(PointF pt);
      protected abstract RectangleF InternalGetBounds();
      protected abstract PolyPolygonF InternalToPolyPolygonF();

      protected UmkreisShapeBase(UmkreisanalyseImplementation impl, SpatialReference sr, IGeoCoordinate centerPoint, double radius)
      {
         this.UmkreisanalyseImplementation = impl;
         this.CenterPoint = centerPoint;
         this.Radius = radius;
         this.SpatialReference = sr;
      }

      #region properties

      public UmkreisanalyseImplementation UmkreisanalyseImplementation { get; private set; }

      public IGeoCoordinate CenterPoint
      {
         get;
         private set;
      }
      public SpatialReference SpatialReference
      {
         get;
         private set;
      }

      public double Radius
      {
         get;
         private set;
      }

      #endregion


      public void Draw(IGraphics g, IShapeOutputDisplaySettings settings)
      {
         if (g == null || settings == null)
         {
            return;
         }
         IGraphicsPath gp = g.DrawingFactory.CreateGraphicsPath();

         AddContourToPath(gp);

         RectangleF rgp = gp.GetBounds();
         // An outline with empty bounds is skipped before any brush is prepared.
         if (rgp.IsEmpty)
         {
            return;
         }

         // Solid fills are drawn directly in the current world transform: first the fill, then the
         // outline with the configured border pen.
         if (settings.Fill is SolidBrush)
         {
            using (PrepareBrushInplaceScope pbis = new PrepareBrushInplaceScope(settings.Fill))
            {
               pbis.PrepareForDrawing(g, rgp);
               g.FillPath(pbis.Brush, gp);
            }
            g.DrawPath(settings.Border, gp);
         }
         else
         {
            GraphicsState gs = g.Save();
            // The fill rectangle is taken in device coordinates, because the brush is prepared
            // after the transform has been reset.
            RectangleF fmr = rgp.TransformRect(g.Transform);
            //Transforming and resetting is intended to make hatches work:
            gp.Transform(g.Transform);
            // The first matrix element is the horizontal scale when the transform has no rotation
            // or shear. It rescales the border so the pen keeps its world width once the transform
            // is gone. Example: scale 0.5 and border width 4 give a 2-unit pen.
            float oldPenWidth = g.Transform.Elements[0];
            g.ResetTransform();
            using (PrepareBrushInplaceScope pbis = new PrepareBrushInplaceScope(settings.Fill))
            {
               pbis.PrepareForDrawing(g, fmr);
               g.FillPath(pbis.Brush, gp);
            }

            using (Pen p2 = new Pen(settings.Border.Color, settings.Border.Width * oldPenWidth))
            {
               g.DrawPath(p2, gp);
            }

            // Restoring brings back the transform the caller had set.
            g.Restore(gs);
         }


      }

      #region IShapeOutputElement


      public bool Contains(PointF pt)
      {
         // A shape without a center contains no point.
         if (this.CenterPoint == null)
         {
            return false;
         }
         return InternalContains(pt);
      }

      public PointF GetCenter()
      {
         return CenterPoint.ToPoint(SpatialReference);
      }


      public RectangleF GetBounds()
      {
         return InternalGetBounds();
      }

      /// <summary>
      /// The contour is drawn in map coordinates, so its output bounds are its bounds.
      /// </summary>
      public RectangleF GetOutputBounds(BriveVik.Maps.Providers.SpecialSupports.OutputBoundsArgs outputBoundsArgs)
      {
         return GetBounds();
      }

      public PolyPolygonF ToPolyPolygonF()
      {
         return InternalToPolyPolygonF();
      }

      #endregion

   }
}
