using System;
using System.Drawing;
using System.Drawing.Imaging;
using ISize=BriveVik.Geometry.Size;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using BriveVik.BrinoVik.GraphicsConversion;
using BriveVik.GDI;
using BriveVik.GDI.Interop;

namespace BriveVik.BrinoVik.GraphicsConversion
{
    /// <summary>
    /// Wrapper for native graphics.
    /// </summary>
    internal partial class GraphicsWrapper : IDisposable
    {
        /// <summary>
        /// Values mirror the Win32 GetDeviceCaps index and GetObjectType results, so they must keep
        /// these numbers.
        /// </summary>
        private const int TECHNOLOGY = 2;
        private const int DT_RASDISPLAY = 1;
        private const uint OBJ_DC = 3;
        private const uint OBJ_MEMDC = 10;

        private Graphics2DC g2dc = null;
        private unsafe IGraphics* pGraphics;
        private GeoDrawingTex tex;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="preferredTex"></param>
        public GraphicsWrapper(Graphics g, GeoDrawingTex preferredTex)
        {
            tex = preferredTex;
            Init(g);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="g"></param>
        public GraphicsWrapper(Graphics g)
        {
            // Without a preferred choice, the module-wide one is used.
            tex = Module1._GetGeoDrawingImplTex();
            Init(g);

            // Keeps this wrapper reachable until Init has returned.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the native IGraphics interface on this wrapper.
        /// </summary>
        /// <returns></returns>
        public unsafe IGraphics* GetGraphics()
        {
            return (pGraphics);
        }

        /// <summary>
        /// Test whether Direct2D is permitted to operate on this graphics object.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public unsafe bool AllowUseD2D(Graphics g)
        {
            var ok = true;

            // The HDC must be handed back by ReleaseHdc below; while it is held, the Graphics
            // cannot be drawn on.
            var hdc = g.GetHdc();
            var hdcPt = (HDC__*)hdc.ToPointer();
            // Printers, plotters and metafile contexts report another technology and are refused.
            if (Module1.GetDeviceCaps(hdcPt, TECHNOLOGY) != DT_RASDISPLAY)
            {
                // not a raster display.
                ok = false;
            }
            else
            { 
                var gBitmap = g.GetBackingBitmap();
                // A null backing bitmap falls through to the device context type check.
                if (gBitmap != null && gBitmap.PixelFormat == PixelFormat.Format32bppArgb)
                {
                    // 32bpp ARGB backing bitmap.
                    ok = false;
                }
                else
                {
                    // only plain or memory device contexts.
                    var typ = Module1.GetObjectType(hdcPt);
                    // Any other type is refused, and so is the zero GetObjectType gives on
                    // failure.
                    if (typ != OBJ_DC && typ != OBJ_MEMDC)
                    {
                        ok = false;
                    }
                }
            }
            g.ReleaseHdc(hdc);

            GC.KeepAlive(this);

            return ok;
        }

        /// <summary>
        /// Test whether GDI is permitted to operate on this graphics object.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public bool AllowUseGDI(Graphics g)
        {
            if (g.HasAlphaChannel())
            {
                return (false);
            }
            // EMF+ only metafile.
            var mf = g.GetBackingImage() as Metafile;
            // Only EMF+ only metafiles are refused; dual or plain EMF metafiles, other images and
            // no backing image allow GDI.
            if (mf != null && mf.GetMetafileHeader().IsEmfPlusOnly())
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Releases the wrapped native graphics.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A call with false releases nothing.
            if (disposing)
            {
                Release();
            }
        }

        /// <summary>
        /// Destruct Graphics2DC that wraps this Graphics and clean unmanaged structure.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
