/*
 * Selects TIF output by passing ImageFormat.TIF to the ImageFormatInfo base constructor; all other
 * members, settings and export handling are inherited.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.App.Export.Grafikexport;
using BriveVik.Export.ImageFormats;


namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Für Export als TIF-Datei.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public sealed class TIFImageFormatInfo : ImageFormatInfo
   {
      internal TIFImageFormatInfo() : base(Export.ImageFormat.TIF)
      {
      }
   }
}
