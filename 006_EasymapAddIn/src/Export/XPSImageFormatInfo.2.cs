/*
 * Selects XPS output by passing ImageFormat.XPS to the ImageFormatInfo base constructor; all other
 * members and settings are inherited.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.App.Export.Grafikexport;
namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Für Export als XML-Paper specification-Datei.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IImageFormatInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public class XPSImageFormatInfo : ImageFormatInfo
   {
      internal XPSImageFormatInfo() : base(Export.ImageFormat.XPS)
      {
      }
   }





}
