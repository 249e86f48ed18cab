/*
 * Renders a WindowlessComponent off-screen for drag-and-drop and clipboard use, either as a raster
 * bitmap or as an enhanced metafile. Both render paths first run the host's layout, build a
 * transform that maps the component's location onto the output surface, and call wc.Draw with
 * Grafikexport paint arguments. The bitmap path draws into a GDI hybrid bitmap when one can be
 * created and then copies it into the factory bitmap; otherwise it draws into the factory bitmap
 * directly. The metafile path sizes the picture in 0.01 mm units from the layout metric. The
 * handle and clipboard helpers build on it and report failure by returning zero or false.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using BriveVik.GDI.Interop;
using static BriveVik.WinApi.Win32;
using System;
using SD = System.Drawing; // Als Alias ansprechen

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Static class DragDropHelper
    /// </summary>
    public static class DragDropHelper
    {
        /// <summary>
        /// GetBitmap
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>IBitmap</returns>
        public static IBitmap GetBitmap(WindowlessComponent wc)
        {
            // The root location's width is truncated to int and used as the maximum bitmap width.
            return GetBitmap(wc, (int)wc.RootLocation.Width);
        }

        /// <summary>
        /// GetBitmap
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>Bitmap</returns>
        public static IBitmap GetBitmap(WindowlessComponent wc, int width)
        {
            if (wc == null)
                throw new ArgumentNullException("150720131033");

            IWindowlessHost whcOwner = wc.Control;

            // Layout runs before any measuring, so the location and transforms read below reflect
            // the current layout.
            whcOwner.DoPerformLayout();

            // These are the axis-aligned bounds of the component after the outer composite
            // transform, in output units.
            RectangleF bounds = wc.Location.Transform(wc.OuterCompositeTransform).Bounds ;

            // Only shrinks, keeping the aspect ratio. For example, bounds of 800x400 with width
            // 200 give height 200*400/800 = 100 and width 200. Narrower bounds keep their size.
            if (bounds.Width > width)
            {
                bounds.Height = (width * bounds.Height) / bounds.Width;
                bounds.Width = width;
            }

            // Both bitmaps are created from the same truncated bounds, so the final unscaled copy
            // lines up pixel for pixel.
            IBitmap bmpTemp = wc.Control.DrawingFactory.CreateBitmap((int)bounds.Width, (int)bounds.Height);

            // Without GDI (as under Mono) there is no hybrid bitmap: drawing goes straight into the
            // factory bitmap.
            HybridBitmap hbmpTemp = null;
            // Only a missing DLL or entry point is absorbed here; any other exception propagates
            // to the caller.
            try
            {
                hbmpTemp = new HybridBitmap((int)bounds.Width, (int)bounds.Height);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            Rectangle b = new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height);

            IGraphics g = wc.Control.DrawingFactory.CreateGraphics( bmpTemp);

            using (SD.Graphics gdi = hbmpTemp != null ? hbmpTemp.GetGraphics() : SD.Graphics.FromImage(bmpTemp.ToGDI()))
            {

                gdi.PageUnit = SD.GraphicsUnit.Pixel;
                
                RectangleF parentBounds = wc.Location.Bounds;
                RectangleF bitmapBounds = new RectangleF(0,0, bounds.Width, bounds.Height);
                // Relates wc.Location to the bitmap rectangle, so drawing in the component's
                // coordinates fills the bitmap.
                Matrix transBitmapToParent = wc.Location.GetTransformation(new ParallelogramF(bitmapBounds));
                gdi.Transform = transBitmapToParent.ToGDI();

                PointF pBitmap0 = wc.Location.Corners[0];
                pBitmap0 = transBitmapToParent.TransformPoint(pBitmap0);

                #region Get PaintArgs
                // The paint area b covers the whole bitmap, and the host's ShouldPerformLayout
                // setting is passed on to the drawing code.
                PaintArgs pa = new PaintArgs(gdi.FromGDI(), DrawAction.Grafikexport, b)
                {
                    PerformLayout = whcOwner.ShouldPerformLayout ,
                };
                #endregion

                // Gives the image a white background before the component draws over it.
                gdi.Clear(SD.Color.White);
                wc.Draw(pa);
                // The hybrid graphics must be released inside the using block, before it is
                // disposed.
                if (hbmpTemp != null)
                    HybridBitmap.ReleaseHybridBitmapGraphics(gdi);
            }
            if (hbmpTemp == null)
                return bmpTemp;


            // Copies the GDI-rendered result into the factory bitmap at the origin, so the
            // returned bitmap always holds the picture.
            using (SD.Bitmap bmpGdi = hbmpTemp.GetBitmap())
            {
                g.DrawImageUnscaled(bmpGdi.FromGDI(), new Point(0, 0));
            }

            return bmpTemp;
        }


        #region Get Metafile

        /// <summary>
        /// GetMetafile
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>IMetafile</returns>
        public static BriveVik.Drawing.Imaging.IMetafile GetMetafile(WindowlessComponent wc)
        {
            if (wc == null)
                throw new ArgumentNullException("150720131033");

            IWindowlessHost whcOwner = wc.Control;

            whcOwner.DoPerformLayout();

            // The value is himetric units per coord, since 1 cm equals 1000 units of 0.01 mm. For
            // example, 0.1 cm per coord gives 100, so a 50x20 location becomes 5000x2000, which is
            // 5 cm by 2 cm.
            float cmPerCoord = LayoutMetricHelper.GetCmPerCoord(wc?.Parent);
            float worldPerHim = cmPerCoord * 1000;
            BriveVik.Drawing.Size himSize = new BriveVik.Drawing.Size((int)Math.Round(wc.Location.Width * worldPerHim), (int)Math.Round(wc.Location.Height * worldPerHim));

            BriveVik.Drawing.Imaging.IMetafile mf = null;
            // A desktop graphics serves only as the reference device for creating the metafile and
            // is disposed right after.
            using (BriveVik.Drawing.IGraphics graphicsForReference = Desktop.GetGraphics())
            {
                mf = whcOwner.DrawingFactory.CreateMetafile(graphicsForReference, new RectangleF(Point.Empty, himSize), MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly);
            }

            using (BriveVik.Drawing.IGraphics g2 = whcOwner.DrawingFactory.CreateGraphics( mf))
            {
                var ri = g2.GetResolutionInformation();

                // Converts 0.01 mm units to device pixels, using 2540 units per inch. For example,
                // 5000 units at 96 dpi is about 189 pixels.
                float szLMdfWidth = (float)(himSize.Width / 2540f * ri.PhysicalDpiX);
                float szLMdfHeight = (float)(himSize.Height / 2540f * ri.PhysicalDpiY);

                RectangleF bounds = new RectangleF(0, 0, szLMdfWidth, szLMdfHeight);
                var parallelogram = new ParallelogramF(bounds);
                Matrix trans = wc.Location.GetTransformation(parallelogram);

                var transOuter = wc.OuterCompositeTransform;

                // A negative scale in the outer transform means the on-screen view is mirrored, so
                // the same mirror is applied around the pivot and the metafile matches the screen
                // orientation.
                if (transOuter.Elements[3] < 0) //y innverted
                {
                    trans.ScaleAt(1, -1, parallelogram.Pivot, MatrixOrder.Append);
                }
                if (transOuter.Elements[0] < 0) //x innverted
                {
                    trans.ScaleAt(-1, 1, parallelogram.Pivot,MatrixOrder.Append);
                }


                // Pixel page units make the transform above map straight onto the device pixels
                // computed from PhysicalDpi.
                g2.PageUnit = BriveVik.Drawing.GraphicsUnit.Pixel;
                g2.Transform = trans;

                #region Get PaintArgs
                // The paint area is rounded up so the fractional pixel size is fully covered.
                PaintArgs pa = new PaintArgs(g2, DrawAction.Grafikexport, bounds.Ceiling())
                {
                    PerformLayout = whcOwner.ShouldPerformLayout,

                };
                #endregion

                wc.Draw(pa);

                g2.DisposeHdc();
            }

            return mf;
        }


        /// <summary>
        /// GetHenhmetafile
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>IntPtr</returns>
        public static IntPtr GetHenhmetafile(WindowlessComponent wc)
        {
            BriveVik.Drawing.Imaging.IMetafile mf;
            // A metafile failure is logged and turned into a zero handle instead of an exception.
            try
            {
                mf = GetMetafile(wc);
            }
            catch (Exception ex)
            {
                // No metafile picture (GDI+ without GDI metafiles, as under Mono): no handle, as
                // CopyToEMFClipboard takes it. Mono's clipboard asks every format when it is set, so
                // the other formats still go.
                System.Diagnostics.Trace.TraceWarning("GetHenhmetafile: " + ex.Message);
                return IntPtr.Zero;
            }
            IntPtr henhmetafileTemp = mf.GetHenhmetafile();

            if (henhmetafileTemp != IntPtr.Zero)
            {
                // With no file name, the copy is held in memory and does not depend on mf; the
                // returned handle belongs to the caller.
                IntPtr mfNew = Gdi32.CopyEnhMetaFile(henhmetafileTemp, IntPtr.Zero);

                return mfNew;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// CopyToClipboard
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>Sieg oder Niederlage</returns>
        /// <remarks>Bild im Emf-Format ins Clipboard kopieren</remarks>
        public static bool CopyToClipboard(WindowlessComponent wc)
        {
            // Puts the component object itself on the clipboard. The false argument means the data
            // is not kept after the application exits.
            System.Windows.Forms.Clipboard.SetDataObject(wc, false); // erstes Argument wird ausgegeben!!

            try
            {
                BriveVik.Drawing.Imaging.IMetafile mf = GetMetafile(wc);
                // If the metafile is not a WFMetafile, the cast yields null and the next call
                // throws. The catch block then turns that into false.
                WFMetafile metafileTemp = mf as WFMetafile;

                metafileTemp.PutEnhMetafileOnClipboard(IntPtr.Zero, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// CopyToEMFClipboard
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>Sieg oder Niederlage</returns>
        /// <remarks>Bild im Emf-Format ins Clipboard kopieren</remarks>
        public static bool CopyToEMFClipboard(WindowlessComponent wc)
        {
            try
            {
                BriveVik.Drawing.Imaging.IMetafile mf = GetMetafile(wc);
                WFMetafile metafileTemp = mf as WFMetafile;

                metafileTemp.PutEnhMetafileOnClipboard(IntPtr.Zero, false);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
