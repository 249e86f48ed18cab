/*
 * Acts as a drawing factory that only supports drawing onto an existing graphics.
 * CreateGraphics(IGraphics) wraps the given graphics in a PbfGraphics that is handed this factory.
 * Creating bitmaps, images, icons or metafiles, or creating graphics from nothing, an image or a
 * handle, throws NotSupportedException. Paths, regions, font measurements, the measurement
 * graphics source, system icons and system colors are passed straight to the base factory given at
 * construction. The font manager and private font collections come from the global
 * Factories.Instance instead, and fail when that instance is this factory.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;
using BriveVik.Drawing.Text;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf
{
	internal class PbfDrawingFactory : IDrawingFactory
	{
		/// <summary>
		/// Neither argument is checked, so a null base factory only shows up when a forwarding
		/// member such as CreateRegion is first called.
		/// </summary>
		public PbfDrawingFactory(IDrawingFactory baseFactory, IEmfDecoderCallback decoderCallback)
		{
			BaseDrawingFactory = baseFactory;
			DecoderCallback = decoderCallback;
		}

		/// <summary>
		/// Target of every forwarding member; the private setter leaves the constructor as the only
		/// place that assigns it.
		/// </summary>
		public IDrawingFactory BaseDrawingFactory { get; private set; }
		/// <summary>
		/// Stored as given and exposed read-only; like BaseDrawingFactory, it is assigned only in
		/// the constructor.
		/// </summary>
		public IEmfDecoderCallback DecoderCallback { get; private set; }

		/// <summary>
		/// Bitmap creation is refused in every overload, so a caller asking this factory for a
		/// raster image gets NotSupportedException.
		/// </summary>
		public IBitmap CreateBitmap(System.IO.Stream stream)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(IImage original)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(string filename)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(int width, int height)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(int width, int height, PixelFormat format)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(int width, int height, IGraphics g)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(int width, int height, int stride, PixelFormat format, IntPtr scan0)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(IImage original, Size newSize)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(IImage original, int width, int height)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmap(Size size, int[] pixelValues, Color[] colors)
		{
			throw new NotSupportedException();
		}

		public IBitmap CreateBitmapFromHbitmap(IntPtr hbmp)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Of the graphics creators, only the overload taking an existing IGraphics works; creating
		/// from nothing, from an image, a device context or a window handle throws.
		/// </summary>
		public IGraphics CreateGraphics()
		{
			throw new NotSupportedException();
		}

		public IGraphics CreateGraphics(IImage image)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The wrapper receives this factory rather than BaseDrawingFactory, so any request it
		/// makes through that factory meets the rules here: paths and regions work, bitmaps and
		/// metafiles throw.
		/// </summary>
		public IGraphics CreateGraphics(IGraphics graphics)
		{
			return new PbfGraphics(this, graphics);
		}

		public IGraphics CreateGraphicsFromHdc(IntPtr hdc)
		{
			throw new NotSupportedException();
		}

		public IGraphics CreateGraphicsFromHwnd(IntPtr hwnd)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// All six path overloads pass their arguments on unchanged; the returned path comes from
		/// the base factory.
		/// </summary>
		public IGraphicsPath CreateGraphicsPath()
		{
			return BaseDrawingFactory.CreateGraphicsPath();
		}

		public IGraphicsPath CreateGraphicsPath(FillMode fillmode)
		{
			return BaseDrawingFactory.CreateGraphicsPath(fillmode);
		}

		public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types)
		{
			return BaseDrawingFactory.CreateGraphicsPath(points, types);
		}

		public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types)
		{
			return BaseDrawingFactory.CreateGraphicsPath(points, types);
		}

		public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types, FillMode fillmode)
		{
			return BaseDrawingFactory.CreateGraphicsPath(points, types, fillmode);
		}

		public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types, FillMode fillmode)
		{
			return BaseDrawingFactory.CreateGraphicsPath(points, types, fillmode);
		}

		/// <summary>
		/// Icons, images and metafiles can't be created here in any overload, whether from a file,
		/// stream, handle, byte array or reference graphics.
		/// </summary>
		public IIcon CreateIcon(string file)
		{
			throw new NotSupportedException();
		}

		public IIcon CreateIcon(IntPtr iconHandle)
		{
			throw new NotSupportedException();
		}

		public IImage CreateImage(System.IO.Stream stm)
		{
			throw new NotSupportedException();
		}

		public IImage CreateImage(string filename)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile()
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(EmfType emftype)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(Rectangle rtBounds)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(System.IO.Stream stream)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(string filename)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(byte[] bt)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(IntPtr hmf, bool deleteEmf)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(IGraphics referenceGraphics, EmfType emfType, string description)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit)
		{
			throw new NotSupportedException();
		}

		public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Regions come from the base factory, including one built from a native region handle,
		/// unlike the handle-based bitmap and graphics creators above, which throw.
		/// </summary>
		public IRegion CreateRegion()
		{
			return BaseDrawingFactory.CreateRegion();
		}

		public IRegion CreateRegion(IGraphicsPath gp)
		{
			return BaseDrawingFactory.CreateRegion(gp);
		}

		public IRegion CreateRegion(Rectangle rc)
		{
			return BaseDrawingFactory.CreateRegion(rc);
		}

		public IRegion CreateRegion(RectangleF rc)
		{
			return BaseDrawingFactory.CreateRegion(rc);
		}

		public IRegion CreateRegion(IntPtr hrgn)
		{
			return BaseDrawingFactory.CreateRegion(hrgn);
		}

		/// <summary>
		/// Font measurements are answered by the base factory; the out height is whatever that call
		/// writes.
		/// </summary>
		public int GdipGetEmHeight(FontFamily family, FontStyle style)
		{
			return BaseDrawingFactory.GdipGetEmHeight(family, style);
		}

		public bool GdipGetFontHeight(Font f, IGraphics gra, out float h)
		{
			return BaseDrawingFactory.GdipGetFontHeight(f, gra, out h);
		}

		public bool GdipGetFontHeightGivenDPI(Font f, float dpi, out float h)
		{
			return BaseDrawingFactory.GdipGetFontHeightGivenDPI(f, dpi, out h);
		}

		public int GdipGetLineSpacing(FontFamily family, FontStyle style)
		{
			return BaseDrawingFactory.GdipGetLineSpacing(family, style);
		}

		public IBitmap GetBitmapIconForFile(string filename, Size s)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws before either out name is assigned, so callers get no replacement names from this
		/// factory.
		/// </summary>
		public void GetFontReplacementNames(Font f, out string OriginalFontName, out string Name)
		{
			throw new NotSupportedException();
		}

		public IIcon GetIconForFile(string filename)
		{
			throw new NotSupportedException();
		}

		public IFontMetrics GetFontMetrics(Font f)
		{
			return BaseDrawingFactory.GetFontMetrics(f);
		}

		public IMeasurementGraphicsSource GetMeasurementGraphicsSource()
		{
			return BaseDrawingFactory.GetMeasurementGraphicsSource();
		}

		/// <summary>
		/// System icons are looked up by the base factory even though CreateIcon throws here.
		/// </summary>
		public IIcon GetSystemIcon(int id)
		{
			return BaseDrawingFactory.GetSystemIcon(id);
		}

		public void RetrieveWindowsSystemColors()
		{
			BaseDrawingFactory.RetrieveWindowsSystemColors();
		}
		/// <summary>
		/// The font manager comes from the global Factories.Instance, not from BaseDrawingFactory.
		/// If that global instance were this very factory, calling it would re-enter this method
		/// without end, so that case throws InvalidOperationException instead.
		/// </summary>
		public FontManager GetFontManager()
		{
			var orig = Factories.Instance;
			if (ReferenceEquals(orig, this))
			{
				throw new InvalidOperationException("Cannot create a FontManager for the same factory");
			}
			return orig.GetFontManager();
		}

		/// <summary>
		/// Same guard and same exception message as GetFontManager, applied before asking the
		/// global factory for a private font collection.
		/// </summary>
		public PrivateFontCollection CreatePrivateFontCollection()
		{
			var orig = Factories.Instance;
			if (ReferenceEquals(orig, this))
			{
				throw new InvalidOperationException("Cannot create a FontManager for the same factory");
			}
			return orig.CreatePrivateFontCollection();
		}
	}
}
