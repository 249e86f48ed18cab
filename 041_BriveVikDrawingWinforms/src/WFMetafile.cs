/*
 * Wraps a GDI+ metafile for the toolkit-neutral drawing layer and adds what GDI+ does not offer
 * directly: recording new metafiles on a reference device, recording a copy again under another
 * type or with one colour made transparent, exporting raw EMF bytes, drawing into a bitmap, and
 * moving enhanced metafiles through the Windows clipboard. Every factory and every re-recording
 * sets AutoDispose on the new wrapper; the public constructor and Clone do not. Recording borrows
 * an HDC from a Graphics and releases it in finally before anything is drawn. Native export and
 * clipboard work start from CopyOfHenhmetafile, which takes the EMF handle from a clone so the
 * wrapped metafile stays usable.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using OTS = System.Drawing;
using OTSI = System.Drawing.Imaging;

using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Wraps a System.Drawing Metafile; every member casts img back to Metafile, so img must
    /// always hold one.
    /// </summary>
    public class WFMetafile : WFImage, IMetafile
    {
        /// <summary>
        /// Clipboard format of an enhanced metafile handle.
        /// </summary>
        private const uint CF_ENHMETAFILE = 14;

        /// <summary>
        /// Free text kept next to the metafile; Create1 sets it, Create2 and Create4 leave it null,
        /// and Clone, Convert and MakeTransparent copy it to their results.
        /// </summary>
        private string description;

        /// <summary>
        /// Stores the given metafile as img without copying it; unlike the factories, AutoDispose
        /// is not set here.
        /// </summary>
        public WFMetafile(OTSI.Metafile mf)
        {
            img = mf;
        }

        /// <summary>
        /// Every metafile operation below goes through this cast of the img field held by the base
        /// class.
        /// </summary>
        public OTSI.Metafile Metafile => (OTSI.Metafile)img;

        public override string ToString()
        {
            // Width and Height come from the base image wrapper.
            return string.Format("[{0}: Width={1}, Height={2}]", GetType().Name, Width, Height);
        }

        #region factories
        public static new WFMetafile FromStream(Stream stm)
        {
            // Unlike the plain constructor, the factory sets AutoDispose on the wrapper of the
            // metafile it created.
            return new WFMetafile(new OTSI.Metafile(stm)) { AutoDispose = true };
        }

        public static new WFMetafile FromFile(string filename)
        {
            return new WFMetafile(new OTSI.Metafile(filename)) { AutoDispose = true };
        }

        /// <summary>
        /// With deleteEmf the handle is deleted together with the metafile.
        /// </summary>
        internal static IMetafile Create3(IntPtr hmf, bool deleteEmf)
        {
            // With deleteEmf false the GDI+ metafile only uses hmf, and the caller stays
            // responsible for deleting the handle.
            return new WFMetafile(new OTSI.Metafile(hmf, deleteEmf)) { AutoDispose = true };
        }

        /// <summary>
        /// The reference graphics gives the resolution of the recording. Without one the screen
        /// is the reference.
        /// </summary>
        internal static IMetafile Create1(WFGraphics rx, EmfType emfType, string description)
        {
            // EmfType is cast by numeric value, so the neutral enum must keep the numbering of the
            // System.Drawing one.
            return CreateOnReference(rx, hdc => new OTSI.Metafile(hdc, (OTSI.EmfType)emfType, description), description);
        }

        internal static IMetafile Create4(WFGraphics rx, RectangleF frameRect, MetafileFrameUnit frameUnit)
        {
            // Records inside a frame rectangle given in frameUnit; no description is stored for
            // this kind of recording.
            return CreateOnReference(rx, hdc => new OTSI.Metafile(hdc, frameRect.ToGDI(), (OTSI.MetafileFrameUnit)frameUnit), null);
        }

        internal static IMetafile Create2(WFGraphics rx, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type)
        {
            return CreateOnReference(rx, hdc => new OTSI.Metafile(hdc, frameRect.ToGDI(), (OTSI.MetafileFrameUnit)frameUnit, (OTSI.EmfType)type), null);
        }

        /// <summary>
        /// Supplies the HDC that every recording constructor needs: from rx when given, otherwise
        /// from a screen Graphics that this method alone creates and disposes.
        /// </summary>
        private static IMetafile CreateOnReference(WFGraphics rx, Func<IntPtr, OTSI.Metafile> create, string description)
        {
            OTS.Graphics screen = null;
            OTS.Graphics g;
            if (rx != null)
            {
                g = rx.GdiplusGraphics;
            }
            else
            {
                // FromHwnd with a zero handle yields a Graphics for the screen; only this one is
                // disposed below, because the Graphics of rx belongs to the caller.
                screen = OTS.Graphics.FromHwnd(IntPtr.Zero);
                g = screen;
            }
            try
            {
                // The HDC only serves as reference for resolution; the metafile is created while
                // it is held, not drawn into.
                IntPtr hdc = g.GetHdc();
                try
                {
                    return new WFMetafile(create(hdc)) { AutoDispose = true, description = description };
                }
                finally
                {
                    // Releasing in finally, even when create throws, leaves the Graphics of rx
                    // usable for further drawing.
                    g.ReleaseHdc(hdc);
                }
            }
            finally
            {
                if (screen != null)
                {
                    // Only the screen Graphics made above is disposed; for a given rx, screen
                    // stays null.
                    screen.Dispose();
                }
            }
        }
        #endregion

        public override object Clone()
        {
            // The GDI+ metafile is cloned so the copy can be disposed on its own; the copy gets no
            // AutoDispose.
            return new WFMetafile((OTSI.Metafile)Metafile.Clone()) { description = description };
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// After this call GDI+ no longer uses the metafile; the caller owns the handle.
        /// </summary>
        public IntPtr GetHenhmetafile()
        {
            return Metafile.GetHenhmetafile();
        }

        public IMetafileHeader GetMetafileHeader()
        {
            // The GDI+ header is wrapped so callers see it through the neutral interface.
            return new WFMetafileHeader(Metafile.GetMetafileHeader());
        }

        public bool IsConvertSupported
        {
            get { return BriveVik.GDI.Interop.MetafileProcessing.IsConvertSupported; }
        }

        /// <summary>
        /// Records the metafile again into a new one of the given type, on the screen as reference.
        /// </summary>
        public IMetafile Convert(EmfType emfType)
        {
            OTS.GraphicsUnit unit = OTS.GraphicsUnit.Pixel;
            // GDI+ writes the unit of the returned bounds into unit; Pixel is only the starting
            // value.
            OTS.RectangleF bounds = Metafile.GetBounds(ref unit);
            using (OTS.Graphics screen = OTS.Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr hdc = screen.GetHdc();
                OTSI.Metafile result;
                try
                {
                    // The frame is declared in pixels from the source bounds, so the new recording
                    // covers the same area.
                    result = new OTSI.Metafile(hdc, bounds, OTSI.MetafileFrameUnit.Pixel, (OTSI.EmfType)emfType);
                }
                finally
                {
                    // The screen HDC is only the reference for the new file; it is released before
                    // drawing starts.
                    screen.ReleaseHdc(hdc);
                }
                using (OTS.Graphics g = OTS.Graphics.FromImage(result))
                {
                    // Drawing the source into a Graphics on the new metafile plays its records
                    // into the requested type; the recording is complete once g is disposed.
                    g.DrawImage(Metafile, bounds);
                }
                return new WFMetafile(result) { AutoDispose = true, description = description };
            }
        }

        /// <summary>
        /// Writes the EMF bits of a copy of the metafile; false when there is nothing to write.
        /// </summary>
        public bool SaveEnhMetafileToStream(Stream str)
        {
            // The bits come from a copied handle, so this metafile stays usable afterwards.
            byte[] bits = GetEnhMetafileBits();
            // False when the clone gives no EMF handle or GDI reports a size of zero; nothing is
            // written then.
            if (bits == null || bits.Length == 0)
            {
                return false;
            }
            // The stream is written at its current position and is neither flushed nor closed
            // here.
            str.Write(bits, 0, bits.Length);
            return true;
        }

        public void SaveEnhMetafileToFile(string fileName)
        {
            // FileMode.Create overwrites an existing file; since the result of
            // SaveEnhMetafileToStream is not checked, an empty file stays when there is nothing to
            // write.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                SaveEnhMetafileToStream(fs);
            }
        }

        /// <summary>
        /// The bounds in pixels.
        /// </summary>
        public RectangleF GetBounds()
        {
            OTS.GraphicsUnit unit = OTS.GraphicsUnit.Pixel;
            return Metafile.GetBounds(ref unit).FromGDI();
        }

        /// <summary>
        /// nRand is a margin on every side; the metafile fills the remaining area.
        /// </summary>
        public IBitmap ToBitmap(Size s, int nRand)
        {
            return ToBitmap(s, nRand, null);
        }

        public IBitmap ToBitmap(Size s, int nRand, ColorMap[] replacements)
        {
            // The bitmap is handed to the caller inside a WFBitmap and therefore not disposed
            // here.
            OTS.Bitmap bmp = new OTS.Bitmap(s.Width, s.Height);
            using (OTS.Graphics g = OTS.Graphics.FromImage(bmp))
            {
                g.InterpolationMode = OTS.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = OTS.Drawing2D.SmoothingMode.HighQuality;
                g.CompositingQuality = OTS.Drawing2D.CompositingQuality.HighQuality;
                // The margin is taken from each side: for s 100x80 and nRand 5 the metafile is
                // drawn into (5, 5, 90, 70).
                OTS.Rectangle dest = new OTS.Rectangle(nRand, nRand, s.Width - (2 * nRand), s.Height - (2 * nRand));
                if (replacements == null)
                {
                    g.DrawImage(Metafile, dest);
                }
                else
                {
                    using (OTSI.ImageAttributes ia = new OTSI.ImageAttributes())
                    {
                        // Each OldColor is swapped for its NewColor while drawing; this DrawImage
                        // overload needs an explicit source rectangle, hence the bounds.
                        ia.SetRemapTable(replacements.ToGDI());
                        OTS.GraphicsUnit unit = OTS.GraphicsUnit.Pixel;
                        OTS.RectangleF src = Metafile.GetBounds(ref unit);
                        g.DrawImage(Metafile, dest, src.X, src.Y, src.Width, src.Height, OTS.GraphicsUnit.Pixel, ia);
                    }
                }
            }
            return new WFBitmap(bmp);
        }

        /// <summary>
        /// Plays the metafile onto a bitmap filled with a sentinel colour and looks for the colour.
        /// </summary>
        public bool ContainsColor(Color c)
        {
            // An opaque, almost black background colour; when c equals it, the other value is used
            // so the background itself can never count as a hit.
            OTS.Color sentinel = OTS.Color.FromArgb(255, 0, 0, 1);
            if (c.ToArgb() == sentinel.ToArgb())
            {
                sentinel = OTS.Color.FromArgb(255, 0, 0, 2);
            }
            // A Bitmap cannot be created with a zero or negative size, so an empty metafile
            // reports false.
            if (Width <= 0 || Height <= 0)
            {
                return false;
            }
            using (OTS.Bitmap bmp = new OTS.Bitmap(Width, Height))
            {
                using (OTS.Graphics g = OTS.Graphics.FromImage(bmp))
                {
                    // Without antialiasing, fewer edge pixels are blended from drawing and
                    // background into colours that neither contains.
                    g.SmoothingMode = OTS.Drawing2D.SmoothingMode.None;
                    g.Clear(sentinel);
                    g.DrawImage(Metafile, new OTS.Rectangle(0, 0, bmp.Width, bmp.Height));
                }
                // Comparison is on the full ARGB value, so alpha must match too: a
                // half-transparent red only matches pixels with the same alpha.
                int argb = c.ToArgb();
                // Reads pixel by pixel, up to Width times Height reads, and stops at the first
                // match.
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        if (bmp.GetPixel(x, y).ToArgb() == argb)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Records a copy in which the given colour is played as transparent.
        /// </summary>
        public IMetafile MakeTransparent(Color transparentColor)
        {
            OTS.GraphicsUnit unit = OTS.GraphicsUnit.Pixel;
            OTS.RectangleF bounds = Metafile.GetBounds(ref unit);
            OTSI.Metafile result;
            using (OTS.Graphics screen = OTS.Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr hdc = screen.GetHdc();
                try
                {
                    // EmfPlusDual records both EMF+ and plain EMF records, so the copy can be
                    // played by GDI as well as GDI+.
                    result = new OTSI.Metafile(hdc, bounds, OTSI.MetafileFrameUnit.Pixel, OTSI.EmfType.EmfPlusDual);
                }
                finally
                {
                    screen.ReleaseHdc(hdc);
                }
            }
            using (OTS.Graphics g = OTS.Graphics.FromImage(result))
            using (OTSI.ImageAttributes ia = new OTSI.ImageAttributes())
            {
                // Only transparentColor is mapped, to Color.Transparent; every other colour is
                // drawn unchanged.
                ia.SetRemapTable(new[] { new OTSI.ColorMap { OldColor = transparentColor.ToGDI(), NewColor = OTS.Color.Transparent } });
                // The rounded bounds as destination and the bounds as source keep the copy at the
                // same place and scale, apart from rounding.
                g.DrawImage(Metafile, OTS.Rectangle.Round(bounds), bounds.X, bounds.Y, bounds.Width, bounds.Height, OTS.GraphicsUnit.Pixel, ia);
            }
            return new WFMetafile(result) { AutoDispose = true, description = description };
        }

        #region clipboard
        /// <summary>
        /// Adds a copy of the metafile to the clipboard as CF_ENHMETAFILE. With emptyClipboard the
        /// clipboard is cleared first; otherwise the formats already on it stay.
        /// </summary>
        public void PutEnhMetafileOnClipboard(IntPtr hWnd, bool emptyClipboard = false)
        {
            // A separate copy is handed over, because the clipboard keeps the handle it receives.
            IntPtr hemf = CopyOfHenhmetafile();
            if (hemf == IntPtr.Zero)
            {
                return;
            }
            if (!OpenClipboard(hWnd))
            {
                // With the clipboard not opened, the copy has no owner and is deleted here.
                DeleteEnhMetaFile(hemf);
                return;
            }
            try
            {
                if (emptyClipboard)
                {
                    // EmptyClipboard also makes hWnd the owner of the clipboard.
                    EmptyClipboard();
                }
                // The clipboard owns the handle once SetClipboardData succeeds.
                if (SetClipboardData(CF_ENHMETAFILE, hemf) == IntPtr.Zero)
                {
                    // A failed SetClipboardData leaves the handle with this code, so it is
                    // deleted.
                    DeleteEnhMetaFile(hemf);
                }
            }
            finally
            {
                // Closed in finally so other windows can open the clipboard even if a call above
                // throws.
                CloseClipboard();
            }
        }

        /// <summary>
        /// A copy of the enhanced metafile on the clipboard, or null when there is none.
        /// </summary>
        public static IMetafile GetEnhMetafileFromClipboard(IntPtr hWnd)
        {
            if (!OpenClipboard(hWnd))
            {
                return null;
            }
            try
            {
                if (!IsClipboardFormatAvailable(CF_ENHMETAFILE))
                {
                    return null;
                }
                // The clipboard keeps owning h; it must not be deleted or passed on, only copied.
                IntPtr h = GetClipboardData(CF_ENHMETAFILE);
                if (h == IntPtr.Zero)
                {
                    return null;
                }
                // A null file name makes CopyEnhMetaFile create an in-memory copy that this code
                // owns.
                IntPtr copy = CopyEnhMetaFile(h, null);
                if (copy == IntPtr.Zero)
                {
                    return null;
                }
                // deleteEmf true hands the copy to GDI+, which deletes it together with the
                // metafile.
                return new WFMetafile(new OTSI.Metafile(copy, true)) { AutoDispose = true };
            }
            finally
            {
                CloseClipboard();
            }
        }
        #endregion

        #region native helpers
        /// <summary>
        /// The EMF handle is taken from a clone, so this metafile stays usable.
        /// </summary>
        private IntPtr CopyOfHenhmetafile()
        {
            using (OTSI.Metafile clone = (OTSI.Metafile)Metafile.Clone())
            {
                // After GetHenhmetafile GDI+ can no longer use the clone, which is why a clone,
                // not Metafile, gives up its handle.
                IntPtr h = clone.GetHenhmetafile();
                if (h == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // A further copy stands alone once the clone's handle is deleted; the caller must
                // delete it or pass it to an owner such as the clipboard.
                IntPtr copy = CopyEnhMetaFile(h, null);
                DeleteEnhMetaFile(h);
                return copy;
            }
        }

        private byte[] GetEnhMetafileBits()
        {
            IntPtr h = CopyOfHenhmetafile();
            if (h == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                // The first call, with a null buffer, only asks for the size in bytes.
                uint size = GetEnhMetaFileBits(h, 0, null);
                if (size == 0)
                {
                    return null;
                }
                byte[] bits = new byte[size];
                // The second call fills the buffer of exactly that size.
                GetEnhMetaFileBits(h, size, bits);
                return bits;
            }
            finally
            {
                // The copied handle is deleted in every case, also when the size is zero.
                DeleteEnhMetaFile(h);
            }
        }

        /// <summary>
        /// GDI calls for enhanced metafile handles follow; the clipboard calls from User32 come
        /// after them.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, string lpszFile);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        [DllImport("gdi32.dll")]
        private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, [Out] byte[] lpbBuffer);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseClipboard();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("user32.dll")]
        private static extern IntPtr GetClipboardData(uint uFormat);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsClipboardFormatAvailable(uint format);
        #endregion

        /// <summary>
        /// The header of a GDI+ metafile seen through the toolkit-neutral interface.
        /// </summary>
        private sealed class WFMetafileHeader : IMetafileHeader
        {
            /// <summary>
            /// Holds the GDI+ header object; each member below reads straight from it.
            /// </summary>
            private readonly OTSI.MetafileHeader header;

            public WFMetafileHeader(OTSI.MetafileHeader header)
            {
                this.header = header;
            }

            public bool IsWmf() => header.IsWmf();
            public Rectangle Bounds => header.Bounds.FromGDI();
            public float DpiX => header.DpiX;
            public float DpiY => header.DpiY;
            public int LogicalDpiX => header.LogicalDpiX;
            public int LogicalDpiY => header.LogicalDpiY;
            public int MetafileSize => header.MetafileSize;
            /// <summary>
            /// MetafileType is cast by numeric value, so the neutral enum must keep the GDI+
            /// numbering.
            /// </summary>
            public MetafileType Type => (MetafileType)header.Type;
            public int Version => header.Version;
            public MetaHeader WmfHeader => header.WmfHeader.FromGDI();
            public bool IsDisplay() => header.IsDisplay();
            public bool IsEmf() => header.IsEmf();
            public bool IsEmfOrEmfPlus() => header.IsEmfOrEmfPlus();
            public bool IsEmfPlus() => header.IsEmfPlus();
            public bool IsEmfPlusDual() => header.IsEmfPlusDual();
            public bool IsEmfPlusOnly() => header.IsEmfPlusOnly();
            public bool IsWmfPlaceable() => header.IsWmfPlaceable();
        }
    }
}
