/*
 * Declares a disposable tile payload that reports validity and size and renders to an image.
 */
using System;

using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Common
{
  public interface ITileSource : IDisposable
  {
    IImage ToImage( IDrawingFactory factory );
    bool IsValid();
    Size Size { get; }
  }
}
