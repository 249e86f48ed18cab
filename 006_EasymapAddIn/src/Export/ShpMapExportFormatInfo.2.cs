/*
 * Writes selected map layers to a shapefile through a SHP physical map creator. The constructor
 * checks the add-in license and creates that creator, and Dispose releases it. DoExport first
 * checks that there are layers and a file name. It then configures the creator and adds each
 * layer's logical layer. It sets the visible area and its coordinate system from the layers and
 * runs the creation, reporting cancellation as an exception. CoordinateSystem reads and writes the
 * creator's spatial reference in string form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.ImportExport.Export;
using BriveVik.ImportExport.Export.DocumentFormat;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;

using BriveVik.Geometry;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical;
using System.ComponentModel;

namespace Easymap.AddIn.Export
{
   [ComVisible(false)]
   [LicenseProvider(typeof(AddInLicenseProvider))]
   public sealed class ShpMapExportFormatInfo : MapExportFormatInfo
   {
      /// <summary>
      /// LicenseManager.Validate throws a LicenseException when the add-in license provider grants
      /// no license, so no creator is built in that case.
      /// </summary>
      internal ShpMapExportFormatInfo(Document document) : base(document)
      {
         LicenseManager.Validate(GetType());
         ShpPhysicalMapCreator creator = (ShpPhysicalMapCreator)ShpFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(document.EMDocument));
         ShpPhysicalMapCreator = creator;
         // Clipping is on by default; DoExport passes this flag to the creator.
         UseClipMap = true;
      }

      /// <summary>
      /// The creator is disposed once and then set to null, so a second Dispose skips it; members
      /// that use the creator have to be called before disposal.
      /// </summary>
      public override void Dispose()
      {
         if (ShpPhysicalMapCreator != null)
         {
            ShpPhysicalMapCreator.Dispose();
            ShpPhysicalMapCreator = null;
         }

         base.Dispose();
      }

      ShpPhysicalMapCreator ShpPhysicalMapCreator
      {
         get;
         set;
      }

      /// <summary>
      /// Hands the SHP creator to the base class through the general creator interface.
      /// </summary>
      protected override IPhysicalMapCreator PhysicalMapCreator
      {
         get
         {
            return ShpPhysicalMapCreator;
         }
      }

      public string Filename
      {
         get;
         set;
      }

      public bool UseClipMap
      {
         get;
         set;
      }

      public string CoordinateSystem
      {
         get
         {
            // The creator's coordinate system has to be a Hashtable for this cast; setting a
            // string converts it back to a SpatialReference.
            return Mapping.Projection.CoordinateSystemToString((Hashtable)ShpPhysicalMapCreator.CoordinateSystem);
         }
         set
         {
            ShpPhysicalMapCreator.CoordinateSystem = (SpatialReference)Mapping.Projection.StringToCoordinateSystem(value);
         }
      }

      internal override void DoExport()
      {
         // An empty layer collection raises InvalidOperationException, and a null or empty
         // Filename raises ArgumentNullException, before the creator is touched.
         if (MapLayers.Count <= 0)
         {
            throw new InvalidOperationException("MapLayer collection is empty");
         }

         if (string.IsNullOrEmpty(Filename))
         {
            throw new ArgumentNullException("Filename");
         }

         ShpPhysicalMapCreator.InseldarstellungBeruecksichtigen = UseClipMap;
         Mapping.MapLayer firstLayer = (Mapping.MapLayer)MapLayers._Values.First();
         ShpPhysicalMapCreator.Filename = Filename;
         // If the creator is an IServiceProviderSite, the first layer's geographic layer becomes
         // its service provider.
         IServiceProviderSite spSite = PhysicalMapCreator as IServiceProviderSite;
         if (spSite != null)
         {
            spSite.ServiceProvider = firstLayer.GeographicLayer;
         }


         BriveVik.Drawing.RectangleF geoBounds = BriveVik.Drawing.RectangleF.Empty;

         Hashtable xxx = null;
         // Layers are added in collection order, but geoBounds and xxx are overwritten on each
         // pass, so the last layer's viewport bounds and projection settings are the ones used;
         // with layers A then B, B's viewport becomes the visible area.
         foreach (Mapping.MapLayer layer in MapLayers._Values)
         {
            ShpPhysicalMapCreator.AddLayer(layer.GeographicLayer.LogicalLayer);


            geoBounds = layer.GeographicLayer.GeographicArea.Viewport.Bounds;

            xxx = (Hashtable)layer.GeographicLayer.GeographicArea.ProjectionSettings;
         }

         PhysicalMapCreationArgs args = new PhysicalMapCreationArgs();
         // Das spatial ref für das shp-Anzeigefenster ist das der Karte bzw. de MapLayers.

           args.VisibleArea = geoBounds;
           args.VisibleAreaCoordinateSystem = (SpatialReference)xxx;


         // Create reports cancellation through args, which is turned into an
         // InvalidOperationException so a cancelled run never looks like a completed export.
         ShpPhysicalMapCreator.Create(args);

         if (args.Cancelled)
         {
            throw new InvalidOperationException("Cancelled");
         }
      }
   }
}
