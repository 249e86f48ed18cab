using System;
using System.Drawing;
using BriveVik.Easymap.App.Export.Grafikexport;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing.Winforms;
using BriveVik.Export.ImageFormats;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Exports a map section as a single image with optional georeferencing.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IMapExtractImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public sealed class MapExtractImageFormatInfo : ImageFormatInfo, AddIn.COM.IMapExtractImageFormatInfo
   {
      MapExtractGraphicsExportDocument _GrfxDoc = new MapExtractGraphicsExportDocument();

      /// <summary>
      /// Defaults: the generated image is kept, and the world file describes the canvas rather than
      /// map coordinates.
      /// </summary>
      internal MapExtractImageFormatInfo() : base(Easymap.AddIn.Export.ImageFormat.Tile)
      {
         SaveImage = true;
         BoundsInMapCoordinates = false;
      }

      /// <summary>
      /// Root des Kartenausschn. Typ kann Map oder MapLayer sein
      /// </summary>
      public override COM.ILTComponent ExportRoot
      {
         get
         {
            return _GrfxDoc.Component == null ? null : (AddIn.COM.ILTComponent)AddIn.Common.Creator.Current.CreateWrapper(_GrfxDoc.Component);
         }
         set
         {
            // A Map is always assigned. Any other windowless component is skipped when it is
            // already the root.
            if (value is AddIn.Mapping.Map)
            {
               _GrfxDoc.Component = ((AddIn.Mapping.Map)value).Component;
            }
            else if (value is AddIn.Common.WindowlessComponent)
            {
               var comp = (AddIn.Common.WindowlessComponent)value;
               if (_GrfxDoc.Component == comp.Component)
               {
                  return;
               }

               _GrfxDoc.Component = comp.Component;
            }
            else
            {
               // Anything that is neither a Map nor a windowless component throws
               // NotSupportedException.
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
            return _GrfxDoc.Component;
         }
      }

      /// <summary>
      /// Breite des Exportbildes in Pixel (Ausgabebildgröße)
      /// </summary>
      public int ImageWidth
      {
         get;
         set;
      }

      /// <summary>
      /// Höhe des Exportbildes in Pixel (Ausgabebildgröße)
      /// </summary>
      public new int ImageHeight
      {
         get
         {
            return base.ImageHeight;
         }
         set
         {
            base.ImageHeight = value;
         }
      }

      /// <summary>
      /// Grenzen des Exportbildes in Weltkoordinaten, normalerweise Dezimalgrad
      /// </summary>
      public Easymap.AddIn.Common.Graphics.RectangleF LatLngBounds
      {
         get;
         set;
      }

      /// <summary>
      /// Generiertes Bild
      /// </summary>
      public Image GeneratedImage
      {
         get;
         internal set;
      }

      /// <summary>
      /// Generiertes Bild speichern
      /// </summary>
      public bool SaveImage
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

      /// <summary>
      /// Gibt an, ob die Bilddatei eine Georeferenzierung enthalten soll.
      /// Hiermit wird die erstellte worldfile( jgw, pgw, ...) beschrieben
      /// Falls False, fen ut die Wolrdfile die Grenzen des Covass (ImageWidth, Imageheight)
      /// Falls True, fen ut die worldfile die die im LatLngBounds
      /// Die obere linke Kante liegt normalerweise im den LatLngBounds, nur in Spezialfällen, wie der Bildtransforation via Matrix
      /// ergibt sich eine andere, andere liegt innerhalb der Bounds.
      /// </summary>
      public bool BoundsInMapCoordinates
      {
         get;
         set;
      }

      internal override void DoExport(Document doc)
      {
         // GeneratedImage is cleared first, so if the export throws it stays null instead of
         // holding the previous result.
         GeneratedImage = null;

         _GrfxDoc.Document = doc.EMDocument;
         _GrfxDoc.GeneratedImage = null;

         if (_GrfxDoc == null || _GrfxDoc.Component == null)
            throw new InvalidOperationException("ExportRoot must be eighter a Map or a MapLayer");

         PNGImageFormat imgFormat = new PNGImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default);
         // The image is preserved in memory only when it is not written to disk.
         imgFormat.PreserveImage = !SaveImage;
         imgFormat.AntiAlias = AntiAlias;
         imgFormat.Resolution = new BriveVik.Drawing.Size(ImageDPI, ImageDPI);

         // The bounds are normalized before they are handed on, which keeps width and height
         // consistent with the corner order.
         var doca = ((System.Drawing.RectangleF)LatLngBounds).FromGDI();
         doca.Normalize();
         _GrfxDoc.LatLngBounds = doca;
         _GrfxDoc.BoundsInMapCoordinates = BoundsInMapCoordinates;
         _GrfxDoc.ImageWidth = ImageWidth;
         _GrfxDoc.ImageHeight = ImageHeight;
         _GrfxDoc.SaveImage = SaveImage;

         _GrfxDoc.Filename = Filename;
         _GrfxDoc.ImageFormat = imgFormat;
         // Paper output and the wait dialog are turned off because this runs from scripts without
         // interaction.
         _GrfxDoc.ExportPaper = false;
         _GrfxDoc.UseWaitDialog = false;
         _GrfxDoc.Export();

         GeneratedImage = _GrfxDoc.GeneratedImage.ToGDI();
      }
   }
}
