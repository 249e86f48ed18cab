/*
 * Draws a georeferenced image onto a graphics, picking a strategy from how far a fitted affine
 * matrix deviates from the image corners under the current transform. A large enough error uses a
 * four-point bitmap draw when allowed and possible. A still larger one cuts the image into 2x2 or
 * 3x3 tiles and draws each recursively with splitting switched off. Otherwise it draws an affine
 * three-point mapping, and for opaque images first adds an oversized pass clipped to the
 * destination outline. Graphics state is saved around each draw, but the clip exclusion left by
 * opaque images is carried past the restore. One static ImageAttributes with TileFlipXY wrapping
 * serves whenever the caller supplies none.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using ImageAttributes = BriveVik.Drawing.Imaging.ImageAttributes;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal
{
  using ImageCorners = BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners;
  using Scaling = BriveVik.Common.Graphics.Transformation.Scaling;
  using BriveVik.Drawing.Drawing2D;

  /// <summary>
  /// Render-Delegator für Imageobjekte, die einen Georefernzierungsihnformation haben die man mit einem IGeoReferenzierung stellen kann.
  /// </summary>
  internal class ReferencedImageRenderer
  {
    /// <summary>
    /// Builds the shared fallback attributes once for every instance; the draw methods set their
    /// wrap mode again on each use.
    /// </summary>
    static ReferencedImageRenderer()
    {
      TileFlipXYAttributes = new ImageAttributes();
      TileFlipXYAttributes.SetWrapMode(Drawing.Drawing2D.WrapMode.TileFlipXY);
    }

    public ReferencedImageRenderer()
    {
    }

    /// <summary>
    /// Gibt an ob die Ausgabe automatisch um 0,25 Einheiten vergrößert werden soll.
    /// </summary>
    public bool BlowUpOutput { get; set; }

    /// <summary>
    /// A null args throws, while a null graphics or image just returns without drawing.
    /// </summary>
    public void DrawReferencedImage(DrawReferencedImageArgs args)
    {
      if (args == null)
        throw new ArgumentNullException("args");
      if (args.Graphics == null)
        return;
      if (args.Image == null)
        return;

      // Only opaque images have their drawn area excluded from the clip; that clip is kept past
      // the state restore below, so later images do not paint over them.
      bool bResetClip = !args.ImageHasTransparency;

      IGraphics g = args.Graphics;
      Drawing.Drawing2D.GraphicsState gs = g.Save();
      try
      {
        BriveVik.Maps.Providers.OgcApi.Tiles.Provider._GeoReferenzierung geoReference = new BriveVik.Maps.Providers.OgcApi.Tiles.Provider._GeoReferenzierung(args.Image, args.ImageCorners, args.OutputSystem);

        float fError = geoReference.GetMatrixError(g.Transform);

        // Only smoothing and compositing differ between the quality levels; both use bicubic
        // interpolation.
        if (args.Quality == Quality.Low)
        {
          g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.None;
          g.CompositingQuality = Drawing.Drawing2D.CompositingQuality.HighSpeed;
          g.InterpolationMode = Drawing.Drawing2D.InterpolationMode.Bicubic;
        }
        else
        {
          g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.HighQuality;
          g.CompositingQuality = Drawing.Drawing2D.CompositingQuality.HighQuality;
          g.InterpolationMode = Drawing.Drawing2D.InterpolationMode.Bicubic;
        }

        // Above an error of 0.5 this draws through the four-point path and returns early; the
        // finally block still restores state. If the image is not a bitmap, or the helper refuses
        // it, the method falls through to the checks below.
        if (fError > 0.5f && args.Use4PunktReferenzierung)
        {
          IBitmap bmp = args.Image as IBitmap;
          if (bmp != null)
          {
            if (BitmapHelper.CanDraw4PtRefBitmap(bmp))
            {
              DrawReferencedImage4PunktRef(args);
              return;
            }
          }
        }

        // For example, an error of 2 yields 2x2 = 4 tiles and an error of 5 yields 3x3 = 9. Tiles
        // carry AllowSplitting false, so recursion stops after one level. Each tile bitmap is
        // produced lazily by the iterator and disposed right after it is drawn.
        if (fError > 1.5f && args.AllowSplitting)
        {
          int nSplits = 2;
          if (fError > 4) nSplits = 3;

          foreach (DrawReferencedImageArgs _imageArgs in GetSplittedImageArgs(args, nSplits))
          {
            TraceHelper.Assert(_imageArgs.AllowSplitting == false, false);
            DrawReferencedImage(_imageArgs);
            _imageArgs.Image.Dispose();
            _imageArgs.Image = null;
          }
          return;
        }

        // For opaque images with an error above 0.1, the oversized matrix is drawn first, clipped
        // to the destination path. The precise draw below then paints over it.
        bool bSmallerAsNeeded = (!args.ImageHasTransparency) && (fError > 0.1f);
        if (bSmallerAsNeeded)
        {
          Drawing.Drawing2D.Matrix m2 = geoReference.OversizedMinErrMatrix;
          using (Drawing.Drawing2D.IGraphicsPath gp_dest = geoReference.GetDstPath(g.DrawingFactory))
            DrawReferencedImage3PunktRefClipped(g, args.Image, args.ImageAttributes, m2, gp_dest);
          m2.Dispose();
        }

        Drawing.Drawing2D.Matrix m3 = geoReference.MinErrMatrix;
        // For opaque images the drawn parallelogram is then excluded from the clip.
        DrawReferencedImage3PunktRef(g, args.Image, args.ImageAttributes, m3, bResetClip);
        m3.Dispose();
      }
      finally
      {
        // The clip is captured before the full restore and reapplied after it, so an opaque
        // image's exclusion survives while the transform and quality settings revert. Transparent
        // images get their whole state, clip included, restored.
        IGraphicsStateEx gstClip = bResetClip
          ? g.SaveClip()
          : null;
        g.Restore(gs);
        if (gstClip != null)
          g.RestoreClip(gstClip);
      }
    }

    /// <summary>
    /// Indexed formats become 32bpp ARGB so that tile bitmaps never use a palette format; all other
    /// formats are kept.
    /// </summary>
    private static Drawing.Imaging.PixelFormat GetWritableFormat(Drawing.Imaging.PixelFormat preferred)
    {
      switch (preferred)
      {
        case Drawing.Imaging.PixelFormat.Indexed:
        case Drawing.Imaging.PixelFormat.Format1bppIndexed:
        case Drawing.Imaging.PixelFormat.Format4bppIndexed:
        case Drawing.Imaging.PixelFormat.Format8bppIndexed:
          return Drawing.Imaging.PixelFormat.Format32bppArgb;
        default:
          return preferred;
      }
    }

    private static IEnumerable<DrawReferencedImageArgs> GetSplittedImageArgs(DrawReferencedImageArgs e, int splits)
    {
      // The +1 keeps the tile count at most splits per axis. For example, width 1000 with 3 splits
      // gives 334, so tiles start at 0, 334 and 668, and the last is 332 wide instead of leaving a
      // 1-pixel fourth column.
      int width = e.Image.Width/splits + 1;
      int height = e.Image.Height/splits + 1;

      for (int x = 0; x < e.Image.Width; x += width)
      {
        int realWidth = Math.Min(width, e.Image.Width - x);
        // Tile edges as fractions of the source size, e.g. 334/1000 = 0.334; these drive the
        // corner interpolation.
        float fAnteilX0 = (float) x/e.Image.Width;
        float fAnteilX1 = (float) (x + realWidth)/e.Image.Width;

        for (int y = 0; y < e.Image.Height; y += height)
        {
          int realHeight = Math.Min(height, e.Image.Height - y);
          float fAnteilY0 = (float) y/e.Image.Height;
          float fAnteilY1 = (float) (y + realHeight)/e.Image.Height;

          // Every setting is copied from the parent except the image and corners, which are built
          // per tile.
          DrawReferencedImageArgs imageArgs = new DrawReferencedImageArgs();
          imageArgs.AllowSplitting = false;
          imageArgs.Graphics = e.Graphics;
          imageArgs.ImageAttributes = e.ImageAttributes;
          imageArgs.ImageHasTransparency = e.ImageHasTransparency;
          imageArgs.OutputSystem = e.OutputSystem;
          imageArgs.Quality = e.Quality;
          imageArgs.Use4PunktReferenzierung = e.Use4PunktReferenzierung;

          Rectangle rtRect = new Rectangle(x, y, realWidth, realHeight);
          // Copies the source region rtRect to the origin of a new bitmap of the tile's size.
          imageArgs.Image = e.Graphics.DrawingFactory.CreateBitmap(realWidth, realHeight, GetWritableFormat(e.Image.PixelFormat));
          using (IGraphics g = e.Graphics.DrawingFactory.CreateGraphics(imageArgs.Image))
            g.DrawImage(e.Image, new Rectangle(0, 0, rtRect.Width, rtRect.Height), rtRect, GraphicsUnit.Pixel);

          // die Eckpunkte interpolieren.
          ImageCorners ic = e.ImageCorners.ToImageCorners(e.ImageCorners.GetNativeSpatialReference());
          ImageCorners icDest = new ImageCorners();
          icDest.NorthWest = GetInterpolatedCorner(ic, fAnteilX0, fAnteilY0);
          icDest.SouthWest = GetInterpolatedCorner(ic, fAnteilX0, fAnteilY1);
          icDest.NorthEast = GetInterpolatedCorner(ic, fAnteilX1, fAnteilY0);
          icDest.SouthEast = GetInterpolatedCorner(ic, fAnteilX1, fAnteilY1);

          imageArgs.ImageCorners = new GeoImageCorners(icDest, e.ImageCorners.GetNativeSpatialReference());

          yield return imageArgs;
        }
      }
    }

    /// <summary>
    /// Bilinear blend of the four corners: (0,0) gives NorthWest, (1,1) gives SouthEast, and
    /// (0.5,0.5) averages all four.
    /// </summary>
    private static PointF GetInterpolatedCorner(ImageCorners ic, float anteilX, float anteilY)
    {
      float x = ic.NorthWest.X*(1 - anteilX)*(1 - anteilY)
                + ic.SouthWest.X*(1 - anteilX)*anteilY
                + ic.NorthEast.X*anteilX*(1 - anteilY)
                + ic.SouthEast.X*anteilX*anteilY;

      float y = ic.NorthWest.Y*(1 - anteilX)*(1 - anteilY)
                + ic.SouthWest.Y*(1 - anteilX)*anteilY
                + ic.NorthEast.Y*anteilX*(1 - anteilY)
                + ic.SouthEast.Y*anteilX*anteilY;

      return new PointF(x, y);
    }

    private void DrawReferencedImage3PunktRefClipped(IGraphics g, IImage img, Drawing.Imaging.ImageAttributes imgAttribs,
      Drawing.Drawing2D.Matrix m, Drawing.Drawing2D.IGraphicsPath gpClip)
    {
      // Saving and restoring keeps the intersected clip from leaking to the caller; the clipped
      // draw never excludes its own output.
      Drawing.Drawing2D.GraphicsState gs = g.Save();
      try
      {
        g.SetClip(gpClip, Drawing.Drawing2D.CombineMode.Intersect);
        DrawReferencedImage3PunktRef(g, img, imgAttribs, m, false);
      }
      finally
      {
        g.Restore(gs);
      }
    }

    private void DrawReferencedImage3PunktRef(IGraphics g, IImage img, Drawing.Imaging.ImageAttributes imgAttribs,
      Drawing.Drawing2D.Matrix m, bool bExcludeOutputFromClip)
    {
      // Top-left, top-right and bottom-left image points define the target parallelogram. Each
      // goes through m and then the current transform into device space, because the transform is
      // reset before drawing.
      PointF[] ptDest = new PointF[] {
        new PointF(0, 0),
        new PointF(img.Width, 0),
        new PointF(0, img.Height)
        };

      for (int i = 0; i < ptDest.Length; i++)
      {
        ptDest[i] = ptDest[i].TransformPoint(m);
        ptDest[i] = ptDest[i].TransformPoint(g.Transform);
      }

      if (BlowUpOutput)
      {
        DoBlowUpOutput(ptDest);
      }

      IGraphicsStateEx gstMatrix = g.SaveTransform();
      try
      {
        g.ResetTransform();

        // The caller's attributes are used when given, and their wrap mode is changed in place;
        // otherwise the shared static instance is used.
        ImageAttributes _imgAttribs = TileFlipXYAttributes;
        if (imgAttribs != null)
        {
          _imgAttribs = imgAttribs;
          imgAttribs.SetWrapMode(Drawing.Drawing2D.WrapMode.TileFlipXY);
        }
        _imgAttribs.SetWrapMode(Drawing.Drawing2D.WrapMode.TileFlipXY);

        // bNoScale becomes true once the top edge's Y or the left edge's X differs by more than 1.
        // Only otherwise is the output-size check below done.
        bool bNoScale = Math.Abs(ptDest[0].Y - ptDest[1].Y) > 1 || Math.Abs(ptDest[0].X - ptDest[2].X) > 1;
        if (bNoScale == false)
        {
          // Compares the output width in inches with the image's own width in inches. For example,
          // with a factor of 1, 192 px at 96 dpi is 2 inches, and 300 px at 150 dpi is also 2. The
          // ratio of 1 falls within 0.5 to 1.5, so smoothing is switched off.
          float fDavon = g.Transform.Elements[0];
          float BBBBB = Math.Abs(ptDest[0].X - ptDest[1].X);
          BBBBB = Math.Abs(BBBBB * fDavon);
          BBBBB = BBBBB/g.DpiXSpecified;

          float BBBBB2 = img.Width/img.HorizontalResolution;

          float BBBBB3 = BBBBB/BBBBB2;
          if (BBBBB3 >= .5f && BBBBB3 <= 1.5f)
          {
            g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.None;
          }
        }

        // Metafiles are drawn into their own rectangle under an appended transform that maps that
        // rectangle onto the parallelogram. Other images take the three destination points
        // directly.
        if (img is Drawing.Imaging.IMetafile)
        {
          IGraphicsStateEx gstMat = g.SaveTransform();
          Drawing.Drawing2D.Matrix m1;
          try
          {
            m1 = new Drawing.Drawing2D.ParallelogramF(new RectangleF(0, 0, img.Width, img.Height)).GetTransformation(new Drawing.Drawing2D.ParallelogramF(ptDest));
            g.MultiplyTransform(m1, Drawing.Drawing2D.MatrixOrder.Append);
            g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0f, 0f, img.Width, img.Height, GraphicsUnit.Pixel, _imgAttribs);
          }
          finally
          {
            g.RestoreTransform(gstMat);
          }
          m1.Dispose();
        }
        else
        {
          g.DrawImage(img, ptDest, new RectangleF(0, 0, img.Width, img.Height), GraphicsUnit.Pixel, _imgAttribs);
        }

        if (bExcludeOutputFromClip)
        {
          Drawing.Drawing2D.ParallelogramF pm = new Drawing.Drawing2D.ParallelogramF(ptDest);
          using (var rgn = pm.ToRgn(g.DrawingFactory))
            g.ExcludeClip(rgn);
        }
      }
      finally
      {
        g.RestoreTransform(gstMatrix);
      }
    }

    /// <summary>
    /// All four corners are converted to the output system and then into device space, so the
    /// bitmap helper can map each corner independently. A non-bitmap image draws nothing.
    /// </summary>
    private void DrawReferencedImage4PunktRef(DrawReferencedImageArgs args)
    {
      IGraphics g = args.Graphics;

      IBitmap bitmap = args.Image as IBitmap;
      if (bitmap == null)
        return;

      ImageCorners ptDest = args.ImageCorners.ToImageCorners(args.OutputSystem);
      PointF[] pts = ptDest.Points;
      for (int i = 0; i < pts.Length; i++)
      {
        pts[i] = pts[i].TransformPoint(g.Transform);
      }

      IGraphicsStateEx gstMatrix = g.SaveTransform();
      try
      {
        g.ResetTransform();

        ImageAttributes _imgAttribs = TileFlipXYAttributes;
        if (args.ImageAttributes != null)
        {
          _imgAttribs = args.ImageAttributes;
          args.ImageAttributes.SetWrapMode(Drawing.Drawing2D.WrapMode.TileFlipXY);
        }
        _imgAttribs.SetWrapMode(Drawing.Drawing2D.WrapMode.TileFlipXY);

        BitmapHelper.Draw4PtRefBitmap(g, bitmap, pts, _imgAttribs);
      }
      finally
      {
        g.RestoreTransform(gstMatrix);
      }
    }

    /// <summary>
    /// Scales the points about their bounding box centre so the larger side grows by 0.25 units.
    /// For example, a larger side of 100 gives a factor of 100.25/100 = 1.0025.
    /// </summary>
    private static void DoBlowUpOutput(PointF[] pts)
    {
      RectangleF rd = RectangleF.EmptyGstv;
      rd.Insert(pts);

      PointF ptScale = rd.GetCenter();
      float fGrossePunkte = 0.25f;
      float fKlein = System.Math.Max(rd.Width, rd.Height);
      float fSkal = (fKlein + fGrossePunkte)/fKlein;

      Drawing.Drawing2D.Matrix m = Scaling.GetScaleMatrix(ptScale, fSkal);
      m.TransformPoints(pts);
    }

    private static ImageAttributes TileFlipXYAttributes;
  }
}
