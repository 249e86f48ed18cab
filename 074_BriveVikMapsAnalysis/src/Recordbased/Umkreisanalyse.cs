/*
 * Record-based circle analysis in which each data record becomes a circle around its position,
 * sized from the record's value. CreateImplementation builds the UmkreisanalyseImplementation and
 * keeps it. Shape creation, fill and border width all read from that instance, so
 * CreateImplementation must run before any shape is created. DrawObject fetches the record's shape
 * and returns its bounds without painting when no graphics is supplied. Otherwise it paints the
 * shape with that record's display settings.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using static BriveVik.Common.Resources;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Recordbased
{
   public class Umkreisanalyse : BaseRecordbasedShapeOutputAnalysis
   {
      #region class initialization


      static Umkreisanalyse()
      {

         LtPropertySpecTypeDescriptionProvider.Register(typeof(Umkreisanalyse));
      }


      #endregion




      #region ctor



      public Umkreisanalyse()
      {

      }

      #endregion

      #region overrides Analysis
      protected override ShapeOutputAnalysisImplementation CreateImplementation()
      {
         // Kept in a private property because InternalCreateShape, GetFill and GetBorderWidth need
         // the concrete type.
         UmkreisanalysImplementation = new UmkreisanalyseImplementation();
         return UmkreisanalysImplementation;

      }

      protected override AnalysisEditor InternalGetEditor()
      {
         return new ClassifiedAnalysisEditor(this);
      }

      public override string TypeDescription
      {
         get
         {
            return RecordbasedAnalysis_Resources.Erreichbarkeit;
         }
      }

      protected override string GetXamlImageContent()
      {
         return Analysenicons_Resources.UmkreiseXaml;

      }


      public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
      {

         IShapeOutputAnalysis soa = this;
         IShapeOutputElement soe = soa.GetShapeOutputElement(papa.ObjectIndex, Map.ProjectionSettings);

         // A record without a shape contributes empty bounds.
         if (soe == null)
            return RectangleF.Empty;
         var bounds = soe.GetBounds();
         // A null graphics means only the bounds are wanted.
         if (papa.Graphics == null)
            return bounds;

         var dispSettings = soa.GetDisplaySettings(new VirtualGeoElementPaintArgs(
                                                          papa.ObjectIndex,
                                                          papa.Graphics,
                                                          papa.DrawAspects));
         // Without display settings nothing is painted, and empty bounds are reported even though
         // the shape exists.
         if (dispSettings == null)
            return RectangleF.Empty;
         soe.Draw(papa.Graphics, dispSettings);
         return bounds;

      }



      private UmkreisanalyseImplementation UmkreisanalysImplementation { get; set; }

      /// <summary>
      /// The implementation that sizes and draws the circles (the symbol implementation of this analysis).
      /// </summary>
      public UmkreisanalyseImplementation SymbolanalyseImplementation => UmkreisanalysImplementation;

      #endregion

      #region ShapeOutputAnalysis

      protected override IShapeOutputElement InternalCreateShape(int n, SpatialReference spatialReference)
      {
         IGeoCoordinate startPoint = this.ObjectPosition(n);

         // The data provider ties record n to the implementation, passing its Univariat flag, so
         // the radius can be taken from the record's value.
         var di = new DrawObjectDataProvider(this, n, UmkreisanalysImplementation.Univariat);
         return UmkreisanalysImplementation.CreateElement(spatialReference, startPoint, di);
      }




      protected override Brush GetFill()
      {
         return UmkreisanalysImplementation.UniformFill;

      }

      protected override float GetBorderWidth(IGraphics g)
      {
         // The border width is the implementation's line width in world units for this graphics
         // object.
         return UmkreisanalysImplementation.GetWorldLineWidth(g);

      }

      #endregion
   }
}
