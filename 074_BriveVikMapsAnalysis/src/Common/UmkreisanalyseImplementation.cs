/*
 * Sizes, names and creates the circles of a circle analysis on top of the shape-output
 * implementation. CreateElement takes a geographic center and either a radius or a data provider
 * whose size value becomes the radius. It picks an elliptical shape when the spatial reference
 * allows a constant coordinates-per-meter scale, and an irregular spherical shape when it doesn't.
 * That scale decision is cached per spatial reference. When a size classification changes, default
 * or generated class names are rewritten from their sizes. New classifications are seeded with
 * black colors and sizes around the default radius.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Editors_Resources = BriveVik.Maps.Analysis.Common.Editors.Editors_Resources;

namespace BriveVik.Maps.Analysis.Common
{
   [DefaultResourceClass(typeof(SymbolanalyseImplementation_Resources))]
   public class UmkreisanalyseImplementation : ShapeOutputAnalysisImplementation
   {
    
      /// <summary>
      /// When true, size class names that are empty, generated or default are regenerated from the
      /// class sizes.
      /// </summary>
      public bool AutoKlassennamen { get; set; } = true;

      #region class initialization

      static UmkreisanalyseImplementation()
      {
         // Registers the type so the property grid can describe it before any instance exists.
         LtPropertySpecTypeDescriptionProvider.Register(typeof(UmkreisanalyseImplementation));
      }


      #endregion

      #region ctor

      public UmkreisanalyseImplementation()
      { }
      #endregion

      /// <summary>
      /// Created lazily on the first lookup. It holds null for references that failed the isometric
      /// test.
      /// </summary>
      Dictionary<SpatialReference, CoordinatesPerMeter> _cpmPerSr;

      private CoordinatesPerMeter GetCoordinatesPerMeter(SpatialReference sr, IGeoCoordinate startPoint, double range)
      {
         if (_cpmPerSr == null)
         {
            _cpmPerSr = new Dictionary<SpatialReference, CoordinatesPerMeter>();
         }
         // The cache is keyed only by spatial reference, so the first start point and range seen
         // for a reference decide the result for all later circles in it.
         if (_cpmPerSr.TryGetValue(sr, out CoordinatesPerMeter cpmValue))
         {
            return cpmValue;
         }
         var point = startPoint.ToPoint(sr);
         var cpm = DistanceCalculation.GetCoordinatesPerMeter(point, sr);

         const double testDistance = 10;
         // The test square is built around the projected start point from the local scale, the
         // range and a 10 m test distance.
         RectangleF testBounds = RectangleF.CreateCenteredOn(point,
                                                             (float)(testDistance * 2 * cpm.DirectionLon * range),
                                                             (float)(testDistance * 2 * cpm.DirectionLon * range)
                                                             );
         var minErr = sr.GetIsometricError(testBounds);
         CoordinatesPerMeter value = null;
         // Below an isometric error of 0.5, the local scale at the start point is copied and
         // reused for every circle in this reference.
         if (minErr < 0.5)
         {
            value = new CoordinatesPerMeter()
            {
               DirectionLat = cpm.DirectionLat,
               DirectionLon = cpm.DirectionLon

            };
         }
         // Null is stored as well, so a reference that failed is not tested again.
         _cpmPerSr[sr] = value;
         return value;
      }

      public IShapeOutputElement CreateElement(SpatialReference sr, IGeoCoordinate startPoint, double range)
      {
         var kubie = GetCoordinatesPerMeter(sr, startPoint, range);
         // Null means there is no constant scale, so the outline is computed on the sphere.
         if (kubie == null)
            return new IrregularUmkreisShape(this, sr, startPoint, range);

       
         return new EllipticalUmkreisShape(this, sr, kubie, startPoint, range);

      }

      public IShapeOutputElement CreateElement(SpatialReference sr, IGeoCoordinate startPoint, IDrawObjectDataProvider drawObjectDataProvider)
      {
         // The size that the provider's data item maps to is used as the radius.
         var dRadius = this.GetSize(drawObjectDataProvider);
         return CreateElement(sr, startPoint, dRadius);

      }

      /// <summary>
      /// Circles are not clipped at the mask.
      /// </summary>
      /// <summary>
      /// Symbol der Umkreise in Legenden: der Standardkreis mit Rand, da die Umkreisanalyse
      /// immer Kreise zeichnet.
      /// </summary>
      public BriveVik.Common.Graphics.TransparentImage.TransparentImage GetLegendTransparentImage()
      {
         // Returns a clone, so callers can change the image without touching the shared default
         // instance.
         return (BriveVik.Common.Graphics.TransparentImage.TransparentImage)
            BriveVik.Common.Graphics.TransparentImage.DefaultTransparentImage.Instance.Clone();
      }

      public override bool ClipElementsAtMask()
      {
         return false;
      }

      #region Settings editor




      protected override AnalysisEditor InternalGetEditor()
      {
         return new Editors.UmkreisanalyseImplementationEditor(this);
      }

      protected override string InternalGetCaption(EditedFeature ef)
      {
         // Symbole returns null, unlike the empty string that unlisted features get.
         switch (ef)
         {
            case EditedFeature.Colors:
               return SymbolanalyseImplementation_Resources.Randfarbe;
            case EditedFeature.Size:
               return SymbolanalyseImplementation_Resources.Radius;
            case EditedFeature.Symbole:
               return null;
            case EditedFeature.Border:
               return Editors_Resources.Darstellung;
            default:

               return string.Empty;
         }
      }

      protected override void OnSomeKlassifizierungChanged(Klassifizierung sender)
      {
         base.OnSomeKlassifizierungChanged(sender);

         if (this.AutoKlassennamen)
         {
            // Only a change to the size classification triggers renaming. Other classification
            // changes get just the base handling.
            if (sender == this.GetKlassifizierungByEditedFeature(EditedFeature.Size, EditedFeatureMatchMode.Contained))
            {
               SizeFloatConverterAutoMetric sizeConv = new SizeFloatConverterAutoMetric();
               sizeConv.AdditionalDigits = 0;
               for (int i = 0; i < sender.Klassen.Count; i++)
               {
                  Werteklasse wkl = sender.Klassen[i];
                  // A name is replaced when it is empty, already ends in '-' plus the Umkreis
                  // text, or is a default class name. Any other user-given name stays.
                  bool replace = string.IsNullOrEmpty(wkl.bezeichnung);
                  replace |= (wkl.bezeichnung?.EndsWith(string.Format("-{0}", Recordbased.RecordbasedAnalysis_Resources.Umkreis)) ?? false);
                  replace |= KlassifizierungDefaults.Current.IsDefaultWerteklasseBez(wkl.bezeichnung);

                  // The new name is the formatted size followed by '-' and the Umkreis text, so
                  // the suffix test above recognizes it on the next change.
                  if (replace)
                     wkl.bezeichnung = string.Format("{0}-{1}", sizeConv.ConvertToString(wkl.Symbolsize), Recordbased.RecordbasedAnalysis_Resources.Umkreis);

               }
            }
         }

      }

      protected override void OnCreatedNewKlassifizierung(EditedFeature ef, Klassifizierung k)
      {
         //Symbol-Klassen können nur Größe stufenweise abstimmen, da nur Kreis als Symbol verwendet wird.
         base.OnCreatedNewKlassifizierung(ef, k);
         // Flag tests let a single call seed colors and sizes together.
         if ((ef & EditedFeature.Colors) == EditedFeature.Colors)
            k.ApplyColors(Color.Black, Color.Black);
         if ((ef & EditedFeature.Size) == EditedFeature.Size)
         {
            var range = UmkreisanalyseDefaults.Current.InitialRadiusM;
            var varianz = UmkreisanalyseDefaults.Current.InitialRadiusMVarianz;

            // Since the spread is 40 percent of the radius, this throws only when InitialRadiusM
            // is zero or negative.
            if (range- varianz <= 0)
               throw new Exception("Ungültige Defaults für DefaultRadius und VarianzRadiusverlauf");

            k.ApplySizes(range - varianz, range + varianz);
         }

      }

      #endregion

      public override void WriteXml(System.Xml.XmlWriter writer)
      {
         LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);

         // Only base-class content is written; this class adds no XML elements of its own.
         xw.WriteBaseClass(base.WriteXml);
        


      }




      public override void ReadXml(XmlReader reader)
      {
         LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);

         // Reads the elements through the base reader, matching WriteXml.
         xr.ReadElements(base.ReadXml);



      }




      #region Icons

      protected override IEnumerable<PointF> InternalGetIconSampleOutline(RectangleF bounds)
      {
         // The sample icon is a circle polygon whose radius is 45 percent of the shorter side: a
         // 32 × 20 box gives a radius of 9.
         using (var pg = new PolygonF(bounds.Center, Math.Min(bounds.Width, bounds.Height)*0.45f, 90))
         {
            return pg.Points;
         }

      }
      #endregion

      private class CoordinatePerMeterSettings
      {
         public SpatialReference SpatialReference { get; set; }
      }

   }



}
