/*
 * Declares one contract through which callers obtain drawing objects as interfaces rather than
 * concrete types: graphics surfaces, paths, bitmaps, images, icons, regions and metafiles, plus
 * font measurement and font lookup. Most members are overloads, so a caller can build the same
 * kind of object from a stream, a file name, a handle, raw pixels or another object. Some
 * overloads take a System.IntPtr, which lets handles and buffers from outside the managed world
 * enter this abstraction.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing {
    public interface IDrawingFactory {

        IGraphics CreateGraphics();
        IGraphics CreateGraphics(IImage image);
        IGraphics CreateGraphicsFromHwnd(System.IntPtr hwnd);
        IMeasurementGraphicsSource GetMeasurementGraphicsSource();
        IGraphicsPath CreateGraphicsPath();
        IGraphicsPath CreateGraphicsPath(FillMode fillmode);
        /// <summary>
        /// Coordinates and their type bytes arrive as two separate arrays, so the caller keeps them
        /// side by side.
        /// </summary>
        IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types);
        IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types);
        IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types, FillMode fillmode);
        IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types, FillMode fillmode);

        IBitmap CreateBitmap(System.IO.Stream stream);
        IBitmap CreateBitmap(IImage original);
        IBitmap CreateBitmap(string filename);
        IBitmap CreateBitmap(int width, int height);
        IBitmap CreateBitmap(int width, int height, PixelFormat format);
        IBitmap CreateBitmap(int width, int height, IGraphics g);
        /// <summary>
        /// The pixel buffer is passed as a raw pointer together with its row stride, so the caller
        /// supplies memory laid out in the given format.
        /// </summary>
        IBitmap CreateBitmap(int width, int height, int stride, PixelFormat format, System.IntPtr scan0);
        IBitmap CreateBitmap(IImage original, Size newSize);
        IBitmap CreateBitmap(IImage original, int width, int height);
        IBitmap CreateBitmap(Size size, int[] pixelValues, Color[] colors);
        IBitmap CreateBitmapFromHbitmap(System.IntPtr hbmp);
        IBitmap GetBitmapIconForFile(string filename, Size s);

        IImage CreateImage(System.IO.Stream stm);
        IImage CreateImage(string filename);

        IIcon CreateIcon(string file);
        IIcon CreateIcon(System.IntPtr iconHandle);
        IIcon GetSystemIcon(int id);
        IIcon GetIconForFile(string filename);

        IRegion CreateRegion();
        IRegion CreateRegion(IGraphicsPath gp);
        IRegion CreateRegion(Rectangle rc);
        IRegion CreateRegion(RectangleF rc);
        IRegion CreateRegion(System.IntPtr hrgn);

        IMetafile CreateMetafile();
        IMetafile CreateMetafile(EmfType emftype);
        IMetafile CreateMetafile(Rectangle rtBounds);
        IMetafile CreateMetafile(System.IO.Stream stream);
        IMetafile CreateMetafile(string filename);
        IMetafile CreateMetafile(byte[] bt);
        /// <summary>
        /// The handle comes with a flag, so the caller states whether deleteEmf applies to that
        /// handle.
        /// </summary>
        IMetafile CreateMetafile(System.IntPtr hmf, bool deleteEmf);
        IMetafile CreateMetafile(IGraphics referenceGraphics, EmfType emfType, string description);
        IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit);
        IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type);

        /// <summary>
        /// The height comes back through an out parameter next to a bool result, so success is
        /// reported apart from the value.
        /// </summary>
        bool GdipGetFontHeight(Font f, IGraphics gra, out float h);
        bool GdipGetFontHeightGivenDPI(Font f, float dpi, out float h);
        int GdipGetEmHeight(FontFamily family, FontStyle style);
        int GdipGetLineSpacing(FontFamily family, FontStyle style);

        FontManager GetFontManager();
        PrivateFontCollection CreatePrivateFontCollection();

        IFontMetrics GetFontMetrics(Font f);
        /// <summary>
        /// Both the original and the replacement name come back as out strings from a single call.
        /// </summary>
        void GetFontReplacementNames(Font f, out string OriginalFontName, out string Name);

        void RetrieveWindowsSystemColors();
    }
}
