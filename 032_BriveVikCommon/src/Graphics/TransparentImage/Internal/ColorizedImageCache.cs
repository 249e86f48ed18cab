/*
 * Returns images from the global image cache, recoloured by draw attributes. Metafiles come back
 * unchanged with colorized false. Bitmaps are copied, drawn through tida.ImageAttributes and kept
 * in a small insertion-ordered cache keyed by filename and tida. _ColorizedImage holds those cache
 * entries and also offers static helpers that draw images and metafiles in device space.
 * DrawMetafile and MetafileToTmpBitmap share one temporary bitmap, rendering the metafile on a
 * YellowGreen background that is then made transparent.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
	internal static class ColorizedImageCache
	{
		/// <summary>
		/// The list is scanned linearly from the first entry. A hit does not move its entry, so
		/// eviction follows insertion order rather than use.
		/// </summary>
		static LinkedList<_ColorizedImage> colorizedImagesCache = new LinkedList<_ColorizedImage>();

		/// <summary>
		/// kann eine IMage oder eine Metafile zurückgeben
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="tida"></param>
		/// <param name="colorized"></param>
		/// <param name="fact"></param>
		/// <returns></returns>
		public static IImage GetColorizedImage(string filename, TransparentImageDrawAttributesSrc tida, out bool colorized,
			IDrawingFactory fact)
		{
			IImage bmp = GlobalImageCache.GetImage(filename);
			colorized = false;

			// The metafile check comes before the cache search, so metafiles are never cached
			// here.
			if (bmp is BriveVik.Drawing.Imaging.IMetafile) return bmp;

			// This is set before the search, so both a cache hit and a newly built bitmap report
			// true.
			colorized = true;
			for (var i = colorizedImagesCache.First; i != null; i = i.Next)
			{
				// A hit needs the same filename and tida.Equals on the stored attributes.
				if (i.Value.filename == filename && i.Value.tida.Equals(tida)) return i.Value.colorizedImageInstance;
			}

			if (bmp is IBitmap)
			{
				IBitmap bitmap_cast = (IBitmap) bmp;
				// bmpneu is created from the source, and the source is then drawn over it through
				// the attributes. The three points are upper-left, upper-right and lower-left, so
				// the full pixel rectangle maps one to one.
				IBitmap bmpneu = fact.CreateBitmap(bitmap_cast);
				IGraphics gneu = fact.CreateGraphics(bmpneu);
				PointF[] pt = new PointF[3];
				pt[0] = new PointF(0, 0);
				pt[1] = new PointF(bitmap_cast.Width, 0);
				pt[2] = new PointF(0, bitmap_cast.Height);
				gneu.DrawImage(bmp, pt, new Rectangle(0, 0, bitmap_cast.Width, bitmap_cast.Height), GraphicsUnit.Pixel, tida.ImageAttributes);
				// The drawing surface is released before the new bitmap is stored and returned.
				gneu.Dispose();

				_ColorizedImage ci = new _ColorizedImage();
				ci.tida = tida;
				ci.filename = filename;
				ci.colorizedImageInstance = bmpneu;

				colorizedImagesCache.AddLast(ci);
				// After the 11th entry is added, the oldest one is removed, so at most 10 entries
				// remain.
				if (colorizedImagesCache.Count > 10)
				{
					colorizedImagesCache.RemoveFirst();
				}
				return bmpneu;
			}

			// Any image that is neither a metafile nor a bitmap throws with its type name. A null
			// image throws with no message.
			if (bmp != null) throw new System.NotSupportedException(bmp.GetType().Name);

			throw new System.NotSupportedException();
		}
	}

	internal class _ColorizedImage
	{
		public string filename;
		public TransparentImageDrawAttributesSrc tida;
		public IImage colorizedImageInstance;

		/// <summary>
		/// The filename is compared by value but tida by reference, so two distinct but equal tida
		/// objects count as different here.
		/// </summary>
		public override bool Equals(object obj)
		{
			_ColorizedImage x = (_ColorizedImage) obj;
			if (!filename.Equals(x.filename)) return false;

			if ((object) tida != (object) x.tida) return false;
			return true;
		}

		/// <summary>
		/// A null field adds nothing to the hash, so with both null and nothing else the result is
		/// 0.
		/// </summary>
		public override int GetHashCode()
		{
			int erg = 0;
			if (filename != null) erg ^= filename.GetHashCode();
			if (tida != null) erg ^= tida.GetHashCode();
			return erg;
		}
		
		/// <summary>
		/// only with 90° and 90°*n rotation
		/// </summary>
		/// <param name="g"></param>
		/// <param name="img"></param>
		/// <param name="dest"></param>
		/// <param name="attr"></param>
		public static void DrawImage(IGraphics g, IImage img, RectangleF dest, ImageAttributes attr)
		{
			// The three points are the destination's upper-left, upper-right and lower-left
			// corners.
			PointF[] pt = new PointF[3];
			pt[0] = new PointF(dest.Left, dest.Top);
			pt[1] = new PointF(dest.Right, dest.Top);
			pt[2] = new PointF(dest.Left, dest.Bottom);

			GraphicsUnit unit = GraphicsUnit.Pixel;
			RectangleF bmpbounds = img.GetBounds(ref unit);

			// The points are moved into device space first, and the transform is then reset so it
			// is not applied a second time. The finally block restores it even if the draw throws.
			g.Transform.TransformPoints(pt);

			IGraphicsStateEx gs = GraphicsStateHelper.SaveTransform(g);
			try
			{
				g.ResetTransform();
				g.DrawImage(img, pt, bmpbounds, GraphicsUnit.Pixel, attr);
			}
			finally
			{
				GraphicsStateHelper.RestoreTransform(g, gs);
			}
		}

		/// <summary>
		/// only with 90° and 90°*n rotation
		/// </summary>
		/// <param name="g"></param>
		/// <param name="mf"></param>
		/// <param name="dest"></param>
		/// <param name="attr"></param>
		public static void DrawMetafile(IGraphics g, IMetafile mf, RectangleF dest, ImageAttributes attr)
		{
			// The output size is capped at 300 on each side while keeping the aspect ratio.
			// 600x150 becomes 300x75, and 200x900 becomes about 66.7x300. After capping, a 300x300
			// bitmap always fits.
			RectangleF rtOut = dest.TransformRect(g);
		
			float width = rtOut.Width;
			float height = rtOut.Height;
			if (width > 300)
			{
				height = height*300/width;
				width = 300;
			}
			if (height > 300)
			{
				width = width*300/height;
				height = 300;
			}
			// DrawMetafile hat seine Tücken
			if (bmpTemp.Width < width || bmpTemp.Height < height)
			{
				bmpTemp.Dispose();
				bmpTemp = g.DrawingFactory.CreateBitmap(300, 300);
			}
			// This centres the image in the temporary bitmap: 300x300 with 300x75 gives newx 0 and
			// newy 112.
			int newx = (int) ((bmpTemp.Width - width)/2);
			int newy = (int) ((bmpTemp.Height - height)/2);
			try
			{
				IGraphics gtmp = g.DrawingFactory.CreateGraphics(bmpTemp);
				// The whole bitmap is filled with YellowGreen, which MakeTransparent later clears.
				// Any metafile pixel of exactly that colour becomes transparent as well.
				gtmp.FillRectangle(Brushes.YellowGreen, new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height));
				gtmp.SmoothingMode = SmoothingMode.AntiAlias;
				gtmp.DrawImage(mf, new Rectangle(newx, newy, (int) width, (int) height));
				gtmp.Dispose();

				bmpTemp.MakeTransparent(Color.YellowGreen);

				PointF[] pt = new PointF[3];
				pt[0] = new PointF(dest.Left, dest.Top);
				pt[1] = new PointF(dest.Right, dest.Top);
				pt[2] = new PointF(dest.Left, dest.Bottom);

				// Only the drawn sub-rectangle is copied to dest, under g's current transform.
				g.DrawImage(bmpTemp, pt, new Rectangle(newx, newy, (int) width, (int) height), GraphicsUnit.Pixel, attr);
			}
			catch (System.Exception ex)
			{
				// Exceptions are traced and swallowed, so the caller gets no failure signal.
				TraceHelper.TraceError(ex, true);
			}
		}

		public static IImage MetafileToTmpBitmap(IMetafile mf, IGraphics g)
		{
			// The size comes from the metafile's own width and height transformed through g, then
			// capped at 300 per side like DrawMetafile.
			RectangleF rtOut = new RectangleF(0, 0, mf.Width, mf.Height).TransformRect(g);

			float width = rtOut.Width;
			float height = rtOut.Height;
			if (width > 300)
			{
				height = height * 300 / width;
				width = 300;
			}
			if (height > 300)
			{
				width = width * 300 / height;
				height = 300;
			}
			// The temporary bitmap is recreated at exactly the truncated output size. As a result,
			// newx and newy truncate to 0: for example, (66 - 66.7)/2 gives 0.
			if (bmpTemp.Width != (int)width || bmpTemp.Height != height)
			{
				bmpTemp.Dispose();
				bmpTemp = g.DrawingFactory.CreateBitmap((int)width, (int)height);
			}
			// DrawMetafile hat seine Tücken
			int newx = (int)((bmpTemp.Width - width) / 2);
			int newy = (int)((bmpTemp.Height - height) / 2);
			IGraphics gtmp = g.DrawingFactory.CreateGraphics(bmpTemp);
			gtmp.Clear(Color.YellowGreen);
			gtmp.SmoothingMode = SmoothingMode.AntiAlias;
			gtmp.DrawImage(mf, new Rectangle(newx, newy, (int)width, (int)height));
			gtmp.Dispose();
			bmpTemp.MakeTransparent(Color.YellowGreen);
			// This returns the shared bitmap itself, so the next call to this method or to
			// DrawMetafile redraws or disposes it.
			return bmpTemp;
		}

		/// <summary>
		/// All calls to DrawMetafile and MetafileToTmpBitmap share this bitmap, and both may
		/// replace it.
		/// </summary>
		private static IBitmap bmpTemp = Factories.Instance.CreateBitmap(300, 300);
	}
}
