/*
 * Loads a tile image from a file on the first ToImage call and caches the result, and IsValid and
 * Size reach the same load through Factories.Instance. LoadedImage is set before the file is read,
 * so a read that throws or finds an empty file is not attempted again until Dispose resets the
 * flag.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Common;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources
{
  public class FileTileSource : ITileSource
  {
    public FileTileSource(string filename)
    {
      if (String.IsNullOrEmpty(filename))
        throw new ArgumentNullException("filename");

      Filename = filename;
    }

    public string Filename { get; private set; }

    private IImage Image { get; set; }
    bool LoadedImage { get; set; }

    #region Implementation of ITileSource

    public IImage ToImage(IDrawingFactory factory)
    {
      if (factory == null)
        throw new ArgumentNullException("factory");

      if (LoadedImage)
        return Image;
      LoadedImage = true;

      // A failed open sleeps 10 ms and retries. When i is 0 through 5 the loop goes round again,
      // and the failure at i = 6, the seventh attempt, is rethrown.
      for (int i = 0; ; i++)
      {
        try
        {
          // The share flags let other readers open the file, and let it be deleted or renamed,
          // while this stream is open.
          using (var sw = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read,
            System.IO.FileShare.Read | System.IO.FileShare.Delete))
          {
            // A zero-length file yields the shared not-found metafile without assigning Image.
            if (sw.Length == 0)
              return Properties.MetafileResources.ImageNotFound;
            Image = factory.CreateImage(sw);
          }
        }
        catch (System.IO.IOException)
        {
          if (i > 5)
            throw;
          System.Threading.Thread.Sleep(10);
          continue;
        }
        catch (ArgumentException ex)
        { 
          // An ArgumentException from opening or decoding is reported as an invalid image and
          // names only the file.
          throw new InvalidOperationException("The downloaded file " + System.IO.Path.GetFileName(Filename) + " is not a valid image file.", ex);
        }
        break;
      }
      return Image;
    }

    public bool IsValid()
    {
      var img = ToImage(Factories.Instance);
      return img != null;
    }

    public BriveVik.Drawing.Size Size
    {
      get 
      { 
        var img = ToImage(Factories.Instance);
        if (img == null)
          return Drawing.Size.Empty;
        return img.Size;
      }
    }

    /// <summary>
    /// Clearing LoadedImage makes the next ToImage read the file again.
    /// </summary>
    public void Dispose()
    {
      if(Image!=null)
        ((IDisposable)Image).Dispose();
      Image = null;
      LoadedImage = false;
    }

    #endregion

  }
}
