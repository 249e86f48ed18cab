/*
 * Composes a tile from pieces of other tile sources. Each ImageTransformation copies a source
 * rectangle of one source into a destination rectangle of a bitmap with the fixed result size. The
 * bitmap is drawn on the first ToImage call and cached after that. IsValid requires every source
 * to be valid, Size is the given result size, and Dispose only empties the list and leaves the
 * sources alone.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Common;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources
{
  public class TransformedTileSource : ITileSource
  {
    List<ImageTransformation> _transformations;
    Drawing.Size _resultSize;

    public TransformedTileSource(IEnumerable<ImageTransformation> transformations, Drawing.Size resultSize)
    {
      // Copies the sequence, so later changes to the caller's collection do not affect this tile.
      _transformations = new List<ImageTransformation>(transformations);
      _resultSize = resultSize;
    }

    private IImage Image { get; set; }
    bool LoadedImage { get; set; }

    #region Implementation of ITileSource

    public IImage ToImage(IDrawingFactory factory)
    {
      if (factory == null)
        throw new ArgumentNullException("factory");

      if (LoadedImage)
        return Image;
      // The flag is set before drawing, so a second call returns the cached bitmap even while the
      // sources change.
      LoadedImage = true;

      var result = factory.CreateBitmap(_resultSize.Width, _resultSize.Height);

      using (var gfx = factory.CreateGraphics(result))
      {
        // Pieces are drawn in list order, so a later piece paints over an earlier one wherever
        // their destinations overlap.
        foreach (var tr in _transformations)
        {
          gfx.DrawImage(
            tr.Source.ToImage(factory), 
            tr.DestinationRect, 
            tr.SourceRect, 
            GraphicsUnit.Pixel);
        }
      }

      Image = result;
      return Image;
    }

    public bool IsValid()
    {
      // TrueForAll on an empty list returns true, so a source with no pieces counts as valid.
      if (_transformations != null)
        return _transformations.TrueForAll(_tr => _tr.Source.IsValid());
      return false;
    }

    public BriveVik.Drawing.Size Size
    {
      get { return _resultSize; }
    }

    public void Dispose()
    {
      _transformations.Clear();

      // We do not dispose the used image tiles, because we might cache them longer than we use this result
      // and dispose it.
    }
    #endregion

    #region Inner structures

    /// <summary>
    /// A single copy step, which takes SourceRect pixels of Source and places them at
    /// DestinationRect in the composed bitmap.
    /// </summary>
    public class ImageTransformation
    {
      public ImageTransformation(ITileSource source, Drawing.Rectangle sourceRect, Drawing.Rectangle destination)
      {
        Source = source;
        SourceRect = sourceRect;
        DestinationRect = destination;
      }
      public ITileSource Source { get; private set; }
      public Drawing.Rectangle SourceRect { get; private set; }
      public Drawing.Rectangle DestinationRect { get; private set; }

    }

    #endregion
  }
}
