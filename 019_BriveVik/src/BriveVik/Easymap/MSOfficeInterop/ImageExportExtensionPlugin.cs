/*
 * On initialization, adds a PPTImageFormat built from the shared Factories instance to the
 * additional image formats; unloading and disposing do nothing.
 */
using BriveVik.Easymap.App;
using BriveVik.Easymap.MSOfficeInterop.ImageFormats;
using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;

namespace BriveVik.Easymap.MSOfficeInterop
{
  class ImageExportExtensionPlugin : IEMPlugin
  {
    public void Initialize(EMPluginManager manager)
    {
      BaseImageFormat.AdditionalFormats.Add(new PPTImageFormat(Factories.Instance));
    }
    public void UnInitialize(EMPluginManager manager) { }
    public void Dispose() { }
  }
}
