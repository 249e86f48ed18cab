/*
 * Selects PNG output by passing ImageFormat.PNG to the ImageFormatInfo base constructor; every
 * other member is inherited from that base.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.App.Export.Grafikexport;

namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Für Export als PNG-Datei.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public sealed class PNGImageFormatInfo : ImageFormatInfo
   {
      internal PNGImageFormatInfo() : base(Export.ImageFormat.PNG)
      {
      }
   }
}
