/*
 * Wraps an image that already exists as a tile source. ToImage returns it unchanged, IsValid means
 * it is non-null, and Size falls back to an empty size.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Common;
using System;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources
{
  public class DefaultTileSource : ITileSource
  {
    public DefaultTileSource(IImage image, bool owned = false)
    {
      Image = image;
      _owned = owned;
    }

    public IImage Image { get; private set; }
    bool _owned { get; set; }

    #region Implementation of ITileSource

    public IImage ToImage(IDrawingFactory factory)
    {
      return Image;
    }

    public bool IsValid()
    {
      return Image != null;
    }

    public BriveVik.Drawing.Size Size
    {
      get { return Image?.Size ?? BriveVik.Drawing.Size.Empty; }
    }

    /// <summary>
    /// The image is disposed only when the constructor was told the source owns it. Otherwise only
    /// the reference is dropped, and the caller's image stays usable.
    /// </summary>
    public void Dispose()
    {
      if (_owned && Image != null)
        ((IDisposable)Image).Dispose();
      Image = null;
    }

    #endregion

  }
}
