/*
 * Supplies drawing objects by pairing itself with a base factory. A request to wrap an existing
 * IGraphics comes back as a PbfGraphics that holds this factory. Paths, regions, font data,
 * measurement sources, system icons and system colors are obtained from the base factory and
 * returned unchanged. The base factory and decoder callback are set once in the constructor and
 * only readable afterwards, so a wrapper keeps the same delegates for its whole lifetime.
 */
using System;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;
using BriveVik.Drawing.Text;
using Font = BriveVik.Drawing.Font;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal
{
    /// <summary>
    /// Implements IDrawingFactory so it can stand wherever a factory is expected, including being
    /// handed on to the graphics wrappers it creates.
    /// </summary>
    class PbfDrawingFactory : IDrawingFactory
    {
        /// <summary>
        /// Neither argument is checked; a null base factory only shows up as a
        /// NullReferenceException at the first forwarded call.
        /// </summary>
        public PbfDrawingFactory(IDrawingFactory baseFactory, IEmfDecoderCallback decoderCallback)
        {
            BaseDrawingFactory = baseFactory;
            DecoderCallback = decoderCallback;
        }

        /// <summary>
        /// The private setter keeps the target of every forwarded call fixed after construction.
        /// </summary>
        public IDrawingFactory BaseDrawingFactory { get; private set; }

        /// <summary>
        /// Kept alongside the base factory and readable by anything holding this factory, including
        /// the PbfGraphics instances it creates.
        /// </summary>
        public IEmfDecoderCallback DecoderCallback { get; private set; }

        public IBitmap CreateBitmap(Stream stream)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(IImage original)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(string filename)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(int width, int height)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(int width, int height, PixelFormat format)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(int width, int height, IGraphics g)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(int width, int height, int stride, PixelFormat format, IntPtr scan0)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(IImage original, Size newSize)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(IImage original, int width, int height)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmap(Size size, int[] pixelValues, Color[] colors)
        {
            throw new NotImplementedException();
        }

        public IBitmap CreateBitmapFromHbitmap(IntPtr hbmp)
        {
            throw new NotImplementedException();
        }

        public IGraphics CreateGraphics()
        {
            throw new NotImplementedException();
        }

        public IGraphics CreateGraphics(IImage image)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is the one graphics overload that builds an object itself: it gives PbfGraphics
        /// both this factory and the target graphics, so the wrapper can reach this factory and,
        /// through it, the base factory.
        /// </summary>
        public IGraphics CreateGraphics(IGraphics graphics)
        {
            return new PbfGraphics(this, graphics);
        }

        public IGraphics CreateGraphicsFromHdc(IntPtr hdc)
        {
            throw new NotImplementedException();
        }

        public IGraphics CreateGraphicsFromHwnd(IntPtr hwnd)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Paths come straight from the base factory, so their type and behaviour are the base's;
        /// this class adds nothing to them.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath()
        {
            return BaseDrawingFactory.CreateGraphicsPath();
        }

        /// <summary>
        /// The fill mode goes to the base factory untouched.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(FillMode fillmode)
        {
            return BaseDrawingFactory.CreateGraphicsPath(fillmode);
        }

        /// <summary>
        /// The points and types arrays are handed over as given; any length or consistency checks
        /// are the base factory's.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types)
        {
            return BaseDrawingFactory.CreateGraphicsPath(points, types);
        }

        /// <summary>
        /// Integer-point variant of the previous overload, forwarded the same way.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types)
        {
            return BaseDrawingFactory.CreateGraphicsPath(points, types);
        }

        /// <summary>
        /// The arrays and fill mode pass through together, as in the single-argument overloads.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types, FillMode fillmode)
        {
            return BaseDrawingFactory.CreateGraphicsPath(points, types, fillmode);
        }

        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types, FillMode fillmode)
        {
            return BaseDrawingFactory.CreateGraphicsPath(points, types, fillmode);
        }

        public IIcon CreateIcon(string file)
        {
            throw new NotImplementedException();
        }

        public IIcon CreateIcon(IntPtr iconHandle)
        {
            throw new NotImplementedException();
        }

        public IImage CreateImage(Stream stm)
        {
            throw new NotImplementedException();
        }

        public IImage CreateImage(string filename)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile()
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(EmfType emftype)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(Rectangle rtBounds)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(Stream stream)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(string filename)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(byte[] bt)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(IntPtr hmf, bool deleteEmf)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(IGraphics referenceGraphics, EmfType emfType, string description)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit)
        {
            throw new NotImplementedException();
        }

        public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Regions, like paths, are created by the base factory, so a region from here is the same
        /// kind of object the base would return directly.
        /// </summary>
        public IRegion CreateRegion()
        {
            return BaseDrawingFactory.CreateRegion();
        }

        /// <summary>
        /// The path argument may be one handed out by CreateGraphicsPath above, which is itself a
        /// base-factory path.
        /// </summary>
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

        /// <summary>
        /// The native region handle goes to the base factory unchanged.
        /// </summary>
        public IRegion CreateRegion(IntPtr hrgn)
        {
            return BaseDrawingFactory.CreateRegion(hrgn);
        }

        /// <summary>
        /// Font measurement queries are answered by the base factory, so text measured through this
        /// factory uses the base's metrics.
        /// </summary>
        public int GdipGetEmHeight(FontFamily family, FontStyle style)
        {
            return BaseDrawingFactory.GdipGetEmHeight(family, style);
        }

        /// <summary>
        /// Both the return value and the out height are whatever the base factory produces.
        /// </summary>
        public bool GdipGetFontHeight(Font f, IGraphics gra, out float h)
        {
            return BaseDrawingFactory.GdipGetFontHeight(f, gra, out h);
        }

        /// <summary>
        /// Same as the previous query, with an explicit DPI in place of a graphics object.
        /// </summary>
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
            throw new NotImplementedException();
        }

        public void GetFontReplacementNames(Font f, out string OriginalFontName, out string Name)
        {
            throw new NotImplementedException();
        }

        public IIcon GetIconForFile(string filename)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Installed families, the font manager and private font collections all come from the
        /// base, so font lookups here see the same set of fonts as the base factory.
        /// </summary>
        public FontFamily[] GetInstalledFontFamilies()
        {
            return BaseDrawingFactory.GetInstalledFontFamilies();
        }

        public FontManager GetFontManager()
        {
            return BaseDrawingFactory.GetFontManager();
        }

        public PrivateFontCollection CreatePrivateFontCollection()
        {
            return BaseDrawingFactory.CreatePrivateFontCollection();
        }
        
        /// <summary>
        /// Metrics for a font are the base factory's, consistent with the em height and line
        /// spacing queries above.
        /// </summary>
        public IFontMetrics GetFontMetrics(Font f)
        {
            return BaseDrawingFactory.GetFontMetrics(f);
        }

        /// <summary>
        /// The measurement source is the base factory's own and is not created through
        /// CreateGraphics here.
        /// </summary>
        public IMeasurementGraphicsSource GetMeasurementGraphicsSource()
        {
            return BaseDrawingFactory.GetMeasurementGraphicsSource();
        }

        /// <summary>
        /// System icon lookup by id is forwarded as is.
        /// </summary>
        public IIcon GetSystemIcon(int id)
        {
            return BaseDrawingFactory.GetSystemIcon(id);
        }

        /// <summary>
        /// Refreshes system colors through the base factory; this class keeps no color state of its
        /// own.
        /// </summary>
        public void RetrieveWindowsSystemColors()
        {
            BaseDrawingFactory.RetrieveWindowsSystemColors();
        }
    }
}
