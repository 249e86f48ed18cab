/*
 * On first access, creates the image-not-found metafile from the embedded ImageNotFound bytes and
 * then returns that same instance on every later call.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Maps.Providers.OgcApi.Properties
{
  public static class MetafileResources
  {
    private static IMetafile s_imageNotFound;

    public static IMetafile ImageNotFound
    {
      get
      {
        if (s_imageNotFound == null)
          s_imageNotFound = Factories.Instance.CreateMetafile(Properties.Resources.ImageNotFound);
        return s_imageNotFound;
      }
    }
  }
}
