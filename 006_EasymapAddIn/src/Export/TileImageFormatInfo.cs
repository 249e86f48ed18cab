/*
 * Renders one Mercator tile of a map, or of one of its map layers, to a file, a stream or an
 * in-memory image. The constructor checks the add-in license and sets up a
 * MercatorTileExportDocument that renders every requested tile. ExportRoot stores the map and, for
 * a layer, both the layer and its parent map in that document. DoExport copies the file name,
 * stream, format, size and antialiasing settings into it, renders the tile addressed by ZoomLevel,
 * TileX and TileY, converts the result to a GDI image and traces the elapsed time. Static helpers
 * give the scale and matrix for a zoom level.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

using BriveVik.Easymap.App.Export.Grafikexport;
using BriveVik.Easymap.App.Export.TileExport;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using Easymap.AddIn.Common.Graphics;

namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Tile-Image-Exportformat.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.ITileImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   [LicenseProvider(typeof(AddInLicenseProvider))]
   public sealed class TileImageFormatInfo : ImageFormatInfo, AddIn.COM.ITileImageFormatInfo
   {
      /// <summary>
      /// This tile document holds the map, the layer and all export settings; DoExport only writes
      /// to it and reads its generated image.
      /// </summary>
      MercatorTileExportDocument _TileDoc;
      internal TileImageFormatInfo() : base(Easymap.AddIn.Export.ImageFormat.Tile)
      {
         // LicenseManager.Validate throws a LicenseException when no license is granted, so the
         // tile document is never created in that case.
         LicenseManager.Validate(typeof(TileImageFormatInfo));
         _TileDoc = new MercatorTileExportDocument(BriveVik.Drawing.Winforms.WinformsFactory.Default);
         // With skipping disabled, a requested tile is rendered even when it is empty or already
         // exists.
         _TileDoc.OptimizedProcessing = false;
         _TileDoc.SkipEmptyTiles = false;
         _TileDoc.SkipExistingTiles = false;
         // SaveImage starts as true, so GeneratedImage is filled by default.
         SaveImage = true;
      }

      /// <summary>
      /// Root des Kartenausschn. Typ kann Map oder MapLayer sein
      /// </summary>
      public override COM.ILTComponent ExportRoot
      {
         get
         {
            // When a layer is set, the layer is returned even though its map is also stored.
            if (_TileDoc.Layer != null)
            {
               return AddIn.Common.Creator.Current.CreateWrapper(_TileDoc.Layer) as COM.ILTComponent;
            }
            if (_TileDoc.Map != null)
            {
               return AddIn.Common.Creator.Current.CreateWrapper(_TileDoc.Map) as COM.ILTComponent;
            }

            return null;
         }
         set
         {
            if (value is AddIn.Mapping.Map)
            {
               // Choosing a whole map clears any earlier layer, so the getter returns the map
               // afterwards.
               _TileDoc.Map = ((AddIn.Mapping.Map)value).GeographicArea;
               _TileDoc.Layer = null;
            }
            else if (value is AddIn.Common.WindowlessComponent)
            {
               AddIn.Common.WindowlessComponent comp = (AddIn.Common.WindowlessComponent)value;
               // Setting the same layer again returns early without touching the stored map.
               if (_TileDoc.Layer == comp.Component)
               {
                  return;
               }
               // A layer is accepted only if its parent is a Map, because the tile's geographic
               // area is taken from that parent.
               if (comp.Parent is AddIn.Mapping.Map)
               {
                  _TileDoc.Map = ((AddIn.Mapping.Map)comp.Parent).GeographicArea;
                  _TileDoc.Layer = comp.Component;
               }
               else
               {
                  // A component whose parent isn't a Map, and any other value, raise
                  // NotSupportedException and leave the stored root unchanged.
                  throw new System.NotSupportedException("Must be of Type Map or MapLayer");
               }
            }
            else
            {
               throw new System.NotSupportedException("Must be of Type Map or MapLayer");
            }

         }
      }

      AddIn.Common.WindowlessComponent ExportLayer
      {
         get;
         set;
      }

      internal override WindowlessComponent GetExpRoot
      {
         get
         {
            // Returns the map even when a layer is the export root.
            return _TileDoc.Map;
         }
      }

      /// <summary>
      /// Zoomstufe des Exportbildes
      /// </summary>
      public int ZoomLevel
      {
         get;
         set;
      }

      /// <summary>
      /// Die X-Tilenummer
      /// </summary>
      public int TileX
      {
         get;
         set;
      }

      /// <summary>
      /// Die Y-Tilenummer
      /// </summary>
      public int TileY
      {
         get;
         set;
      }

      /// <summary>
      /// Generiertes Bild (ImageFormatInfo.Export.SaveImage muss True sein)
      /// </summary>
      public System.Drawing.Image GeneratedImage
      {
         get;
         internal set;
      }

      /// <summary>
      /// Gibt an, ob das explizit erzeugte Bild gespeichert wird (GeneratedImage)
      /// </summary>
      public bool SaveImage
      {
         get;
         set;
      }

      /// <summary>
      /// Gibt einen optionalen Ausgabestream an
      /// </summary>
      public Stream OutputStream
      {
         get;
         set;
      }

      /// <summary>
      /// Gibt an, ob ein Vektorformat oder ein Rasterformat ausgegeben wird
      /// </summary>
      public bool VectorOutput
      {
         get;
         set;
      }

      /// <summary>
      /// Gibt an, ob bei der Ausgabe Antialiasing verwendet wird
      /// </summary>
      public bool AntiAlias
      {
         get;
         set;
      }

      internal override void DoExport(Document doc)
      {
         // Filename is split into directory and file name; for example "out\tile.png" gives OutDir
         // "out" and OutFileNaming "tile.png".
         _TileDoc.OutDir = Path.GetDirectoryName(Filename);
         _TileDoc.OutFileNaming = Path.GetFileName(Filename);
         _TileDoc.OutputStream = OutputStream;
         // VectorOutput true gives PDF tiles; false gives PNG.
         _TileDoc.TileExportFormat = this.VectorOutput ? TileExportFormats.Pdf : TileExportFormats.Png;
         // ImageHeight sets all three sizes here, so a value of 256 yields a 256 by 256 tile.
         _TileDoc.ImageFormat.Height = ImageHeight;
         _TileDoc.ImageFormat.Width = ImageHeight;
         _TileDoc.TileSize = new BriveVik.Drawing.Size(ImageHeight, ImageHeight);
         _TileDoc.SaveImage = SaveImage;
         _TileDoc.AntiAlias = AntiAlias;

         // GeneratedImage is cleared first, so a failing ExportTile leaves null instead of the
         // previous tile's image.
         GeneratedImage = null;
         // Environment.TickCount is in milliseconds; the difference is written to the trace after
         // the export.
         int start = Environment.TickCount;
         // The tile address is built from TileX and TileY at the current ZoomLevel.
         _TileDoc.ExportTile(ZoomLevel, new TileExportDocument.TileAddress(TileX, TileY));
         GeneratedImage = _TileDoc.GeneratedImage.ToGDI();
         System.Diagnostics.Trace.TraceInformation(string.Format("GenerateTile: z: {0} x: {1} y: {2} Time: {3}", ZoomLevel, TileX, TileY, Environment.TickCount - start));
      }

      public static float MetricScaleForZoomlevel(Easymap.AddIn.Mapping.Map map, int zoomLevel)
      {
         // A null map gives a scale of 1 without asking the tile document.
         if (map == null)
         {
            return 1;
         }

         return MercatorTileExportDocument.MetricScaleForZoomlevel(map.GeographicArea, zoomLevel);
      }

      /// <summary>
      /// The matrix comes from the Mercator tile document for the map's geographic area and is cast
      /// to the add-in Matrix type.
      /// </summary>
      public static AddIn.Common.Graphics.Matrix MatrixForZoomlevel(Easymap.AddIn.Mapping.Map map, int zoomLevel)
      {
         return (AddIn.Common.Graphics.Matrix)MercatorTileExportDocument.MatrixForZoomlevel(map.GeographicArea, zoomLevel);
      }
   }


}
