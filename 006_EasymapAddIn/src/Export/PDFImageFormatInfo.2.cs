/*
 * Selects PDF output by passing ImageFormat.PDF to the ImageFormatInfo base constructor; every
 * other member is inherited from that base.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.App.Export.Grafikexport;

namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Für Export als PDF-Datei.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public class PDFImageFormatInfo : ImageFormatInfo
   {
      internal PDFImageFormatInfo() : base(Export.ImageFormat.PDF)
      {
      }
   }
}
