/*
 * Decides whether a raster's pixel format can hold transparent pixels, and computes the lat/lon
 * area that the visible part of a layer covers. For the area, it samples a 5x5 grid over the layer
 * rectangle clipped to the world bounds. It pushes each sample through the projection and keeps
 * only the points whose round trip lands back within tolerance. The kept points are merged into
 * one rectangle, tagged as WGS84.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using Imaging=BriveVik.Drawing.Imaging;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal
{
  internal class RasterLayerHelper
  {
    /// <summary>
    /// True as soon as any palette entry has an alpha below 255; a null or empty palette counts as
    /// opaque.
    /// </summary>
    private static bool PaletteHasTransparency(BriveVik.Drawing.Imaging.ColorPalette palette)
    {
      if (palette == null || palette.Entries.Length == 0)
        return false;
      for (int i = 0; i < palette.Entries.Length; i++)
      {
        if (palette.Entries[i].A < 255)
          return true;
      }
      return false;
    }

    /// <summary>
    /// The three plain RGB formats are opaque, and any format not listed counts as transparent. The
    /// palette delegate is only invoked for indexed formats, and a null delegate makes them opaque.
    /// </summary>
    public static bool IsTransparentPixelFormat(Imaging.PixelFormat pf, Func<Imaging.ColorPalette> getPalette)
    {
      switch (pf)
      {
        case Imaging.PixelFormat.Format24bppRgb:
        case Imaging.PixelFormat.Format32bppRgb:
        case Imaging.PixelFormat.Format48bppRgb:
          return false;
        case Imaging.PixelFormat.Indexed:
        case Imaging.PixelFormat.Format1bppIndexed:
        case Imaging.PixelFormat.Format4bppIndexed:
        case Imaging.PixelFormat.Format8bppIndexed:
          return PaletteHasTransparency(getPalette != null ? getPalette() : null);
        default:
          return true;
      }
    }

    /// <summary>
    /// A point passes only if projecting and then reprojecting it moves each coordinate by less
    /// than fToleranz; the projected point is written out either way.
    /// </summary>
    private static bool SafeTransform(out PointF ptProjected, PointF ptIn, BriveVik.Projection.Projection projectionObject, float fToleranz)
    {
      ptProjected = projectionObject.Transform(ptIn);
      PointF ptOut = projectionObject.Retransform(ptProjected);
      return (Math.Abs(ptIn.X - ptOut.X) < fToleranz) && (Math.Abs(ptIn.Y - ptOut.Y) < fToleranz);
    }

    /// <summary>
    /// Berechnet den Bereich in WGS84, den die Kartenanzeige abdeckt.
    /// </summary>
    public static IGeoBounds CalcCoveredArea(PaintArgs e, RectangleF frtLocBounds, BriveVik.Projection.Projection projectionObject)
    {
      frtLocBounds.Intersect(e.GetWorldPhysicalBounds().Bounds);
      List<PointF> lPoints = new List<PointF>();

      // The tolerance is 1% of the clipped width, e.g. a width of 2000 gives 20.
      float fP = frtLocBounds.Width / 100;
      // Steps of 0.25 from 0 to 1 give 5 positions per axis, so 25 samples including the corners
      // and the centre.
      for (float fX = 0; fX <= 1; fX += 0.25f)
      {
        for (float fY = 0; fY <= 1; fY += 0.25f)
        {
          PointF ptProjected;
          if (SafeTransform(out ptProjected,
            new PointF(frtLocBounds.Left + (fX * frtLocBounds.Width), frtLocBounds.Top + (fY * frtLocBounds.Height)),
            projectionObject, fP))
          {
            lPoints.Add(ptProjected);
          }
        }
      }

      // If no sample passes, the empty rectangle is what gets returned.
      RectangleF frtBounds = RectangleF.EmptyGstv;
      for (int i = 0; i < lPoints.Count; i++)
        frtBounds.Insert(lPoints[i]);

      return new GeoBoundsWithCache(frtBounds, SpatialReference.LatLonWGS84);
    }
  }
}
