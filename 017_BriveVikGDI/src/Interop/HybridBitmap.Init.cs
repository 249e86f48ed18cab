using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using HANDLE   = System.IntPtr;
using HBITMAP  = System.IntPtr;
using HDC      = System.IntPtr;

namespace BriveVik.GDI.Interop
{
  internal static partial class GDI32
  {
    [StructLayout (LayoutKind.Sequential)]
    public struct BITMAPINFOHEADER
    {
      public uint biSize;
      public int biWidth;
      public int biHeight;
      public ushort biPlanes;
      public ushort biBitCount;
      public uint biCompression;
      public uint biSizeImage;
      public int biXPelsPerMeter;
      public int biYPelsPerMeter;
      public uint biClrUsed;
      public uint biClrImportant;
    }

    [DllImport ("gdi32.dll")]
    public static extern unsafe HBITMAP CreateDIBSection (HDC hdc, ref BITMAPINFOHEADER pbmi, uint usage, out void* ppvBits, HANDLE hSection, uint offset);
  }

  public partial class HybridBitmap
  {
    HANDLE m_hManagedBits;
    const int LOGPIXELSX = 88;
    const int LOGPIXELSY = 90;

    /// <summary>
    /// A Bitmap's pixels in a 32bpp ARGB DIB section, so GDI can draw on them; WriteBack puts the
    /// result back into the bitmap.
    /// </summary>
    internal unsafe HybridBitmap (Bitmap bmpInitializeWith)
    {
      InitVars();
      Init32bppArgb (bmpInitializeWith.Width, bmpInitializeWith.Height);
      CopyPixels (bmpInitializeWith, true);
      m_bmpInitializedWith = bmpInitializeWith;
      GC.KeepAlive (this);
    }

    /// <summary>
    /// The DIB section for drawing on the reference device: a memory DC compatible with it, at
    /// the reference's resolution.
    /// </summary>
    unsafe void InitReferenceDC (int width, int height, HDC hdcReference)
    {
      InitDibSection (width, height, hdcReference, PixelFormat.Format32bppRgb);
    }

    void Init32bppRgb (int width, int height)
    {
      InitDibSection (width, height, IntPtr.Zero, PixelFormat.Format32bppRgb);
    }

    void Init32bppArgb (int width, int height)
    {
      InitDibSection (width, height, IntPtr.Zero, PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// Creates a top-down 32 bit DIB section selected into a new memory DC. The rows are tightly
    /// packed (stride 4 * width), as GetBitmap expects.
    /// </summary>
    unsafe void InitDibSection (int width, int height, HDC hdcReference, PixelFormat realPixelFormat)
    {
      try
      {
        m_hDC = GDI32.CreateCompatibleDC (hdcReference);
      }
      catch (DllNotFoundException)
      {
        InitManagedBits (width, height, realPixelFormat);
        return;
      }
      catch (EntryPointNotFoundException)
      {
        InitManagedBits (width, height, realPixelFormat);
        return;
      }
      if (m_hDC == IntPtr.Zero)
        throw new System.ComponentModel.Win32Exception (Marshal.GetLastWin32Error());
      ++s_currentlyActiveObjects;
      LoggingConfig.DebugWriteLine (string.Format ("HybridBitmap: Create CDC at {0:x}", m_hDC));

      var bmi = new GDI32.BITMAPINFOHEADER();
      bmi.biSize = (uint) Marshal.SizeOf (typeof (GDI32.BITMAPINFOHEADER));
      bmi.biWidth = width;
      bmi.biHeight = -height; // top-down
      bmi.biPlanes = 1;
      bmi.biBitCount = 32;
      bmi.biCompression = 0; // BI_RGB
      void* bits;
      m_hBitmap = GDI32.CreateDIBSection (m_hDC, ref bmi, 0 /*DIB_RGB_COLORS*/, out bits, IntPtr.Zero, 0);
      if (m_hBitmap == IntPtr.Zero || bits == null)
      {
        CleanUp();
        throw new BitmapTooLargeException ("HybridBitmap: Bitmap konnte nicht angelegt werden", width, height);
      }
      m_hBitmapBits = bits;
      m_hBitmapOld = GDI32.SelectObject (m_hDC, m_hBitmap);
      m_BitsPerPixel = 32;
      m_nWidth = width;
      m_nHeight = height;
      m_nMemoryPressure = width * height * 4;
      if (m_nMemoryPressure > 0)
        GC.AddMemoryPressure (m_nMemoryPressure);

      m_hbgi = new HybridBitmapGraphicsInfo();
      m_hbgi.ID = m_hDC;
      m_hbgi.RealDpiX = GDI32.GetDeviceCaps (m_hDC, LOGPIXELSX);
      m_hbgi.RealDpiY = GDI32.GetDeviceCaps (m_hDC, LOGPIXELSY);
      m_hbgi.RealPixelPormat = realPixelFormat;
    }

    /// <summary>
    /// Where GDI is missing (Mono), the pixels are plain memory of the same layout as the DIB
    /// section (zeroed, top-down, stride 4 * width); they are drawn on and copied through the Bitmap
    /// that GetBitmap wraps around them.
    /// </summary>
    unsafe void InitManagedBits (int width, int height, PixelFormat realPixelFormat)
    {
      m_hManagedBits = Marshal.AllocHGlobal ((IntPtr) ((long) width * height * 4));
      m_hBitmapBits = m_hManagedBits.ToPointer();
      for (long i = 0; i < (long) width * height; i++)
        ((uint*) m_hBitmapBits)[i] = 0;
      m_BitsPerPixel = 32;
      m_nWidth = width;
      m_nHeight = height;
      m_nMemoryPressure = width * height * 4;
      if (m_nMemoryPressure > 0)
        GC.AddMemoryPressure (m_nMemoryPressure);

      m_hbgi = new HybridBitmapGraphicsInfo();
      m_hbgi.ID = m_hManagedBits;
      m_hbgi.RealPixelPormat = realPixelFormat;
      // libgdiplus gives a bitmap over memory no resolution (0); a Graphics on it has the screen's.
      using (Bitmap bmp = GetBitmap())
      using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage (bmp))
      {
        m_hbgi.RealDpiX = g.DpiX;
        m_hbgi.RealDpiY = g.DpiY;
      }
    }

    /// <summary>
    /// Frees the pixel memory of InitManagedBits.
    /// </summary>
    unsafe void CleanUpManagedBits ()
    {
      if (m_hManagedBits == IntPtr.Zero)
        return;
      HybridBitmapGraphicsInformations.RemoveInfosById (m_hManagedBits);
      Marshal.FreeHGlobal (m_hManagedBits);
      m_hManagedBits = IntPtr.Zero;
      m_hBitmapBits = null;
      if (m_nMemoryPressure > 0)
        GC.RemoveMemoryPressure (m_nMemoryPressure);
      m_nMemoryPressure = 0;
    }

    /// <summary>
    /// BitBlt and StretchBlt from the pixel memory of InitManagedBits: the Bitmap over it is drawn
    /// into the target in pixels, without the target's transform, replacing what was there.
    /// </summary>
    bool DrawManagedBits (System.Drawing.Graphics gTarget, Rectangle rctDest, Rectangle rctOrigin)
    {
      using (Bitmap bmp = GetBitmap())
      {
        var state = gTarget.Save();
        var compositingMode = gTarget.CompositingMode;
        try
        {
          gTarget.ResetTransform();
          gTarget.PageUnit = GraphicsUnit.Pixel;
          gTarget.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
          gTarget.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
          gTarget.DrawImage (bmp, rctDest, rctOrigin, GraphicsUnit.Pixel);
        }
        finally
        {
          // libgdiplus's Restore leaves the copy mode in force for drawing (though the property
          // reads the old mode again), and a later image drawn in copy mode clears all around it;
          // so the mode is set back before the restore.
          gTarget.CompositingMode = compositingMode;
          gTarget.Restore (state);
        }
      }
      GC.KeepAlive (this);
      return true;
    }

    /// <summary>
    /// A Graphics drawing on the bitmap, registered with the bitmap's resolution and pixel format
    /// (HasAlphaChannel, DpiXSpecified). An ARGB bitmap is drawn through a Bitmap over the pixel
    /// memory so the alpha survives, as is any bitmap without GDI; the others through the memory
    /// DC. Release the registration
    /// with ReleaseHybridBitmapGraphics.
    /// </summary>
    public unsafe System.Drawing.Graphics GetGraphics ()
    {
      if (m_hDC == IntPtr.Zero && m_hManagedBits == IntPtr.Zero)
        throw new Exception ("HybridBitmap::GetGraphics auf ungültiger Bitmap aufgerufen");

      System.Drawing.Graphics g;
      if ((m_hbgi.RealPixelPormat == PixelFormat.Format32bppArgb && m_hBitmapBits != null) || m_hManagedBits != IntPtr.Zero)
        g = System.Drawing.Graphics.FromImage (GetBitmap());
      else
        g = System.Drawing.Graphics.FromHdc (m_hDC);
      HybridBitmapGraphicsInformations.AddInfo (g, m_hbgi);
      GC.KeepAlive (this);
      return g;
    }

    /// <summary>
    /// Copies the pixels back into the Bitmap this instance was made from. GDI leaves the alpha
    /// byte of what it drew at 0, so every pixel that changed is written back opaque; unchanged
    /// pixels keep their alpha.
    /// </summary>
    public unsafe void WriteBack ()
    {
      var bmp = m_bmpInitializedWith;
      if (bmp == null || m_hBitmapBits == null)
        return;
      CopyPixels (bmp, false);
      GC.KeepAlive (this);
    }

    /// <summary>
    /// Bitmap to DIB (toDib) or DIB back to the bitmap, as 32bpp ARGB, over the common size.
    /// </summary>
    unsafe void CopyPixels (Bitmap bmp, bool toDib)
    {
      int w = Math.Min (bmp.Width, m_nWidth);
      int h = Math.Min (bmp.Height, m_nHeight);
      if (w <= 0 || h <= 0)
        return;
      BitmapData bd = bmp.LockBits (new Rectangle (0, 0, w, h),
                                    toDib ? ImageLockMode.ReadOnly : ImageLockMode.ReadWrite,
                                    PixelFormat.Format32bppArgb);
      try
      {
        for (int y = 0; y < h; y++)
        {
          uint* pBmp = (uint*) ((byte*) bd.Scan0 + (long) y * bd.Stride);
          uint* pDib = (uint*) m_hBitmapBits + (long) y * m_nWidth;
          if (toDib)
          {
            Buffer.MemoryCopy (pBmp, pDib, (long) w * 4, (long) w * 4);
          }
          else
          {
            for (int x = 0; x < w; x++)
            {
              if (pDib[x] != pBmp[x])
                pBmp[x] = pDib[x] | 0xFF000000u;
            }
          }
        }
      }
      finally
      {
        bmp.UnlockBits (bd);
      }
    }
  }
}
