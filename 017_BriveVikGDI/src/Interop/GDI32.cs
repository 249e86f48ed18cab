/*
 * Declares P/Invoke entry points into gdi32, kernel32 and user32, and builds drawing and
 * device-query helpers on them. HybridBitmap owns a memory device context with a bitmap selected
 * into it, optionally with a direct pointer to its pixels, and blits or stretches that DC into a
 * System.Drawing.Graphics by borrowing the target's HDC. It can also expose the same pixels as a
 * System.Drawing.Bitmap. BitmapDivider keeps a 32-bit bitmap locked for reading while it lives,
 * and PartialBitmap owns one bitmap together with its GlobalFree-released buffer.
 * GraphicsInformation reads resolution, blend capabilities, driver technology and process GDI/User
 * object counts from a Graphics' HDC, falling back when GDI is unavailable.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;

using IBitmap  = BriveVik.Drawing.IBitmap;
using Imaging  = BriveVik.Drawing.Imaging;

using BYTE     = System.Byte;
using WORD     = System.UInt16;
using DWORD    = System.UInt32;
using INT      = System.Int32;
using UINT     = System.UInt32;
using LONG     = System.Int32;
using BOOL     = System.Byte;
using LPVOID   = System.IntPtr;
using SIZE_T   = System.UInt32;
using HANDLE   = System.IntPtr;
using HBITMAP  = System.IntPtr;
using HDC      = System.IntPtr;
using HPEN     = System.IntPtr;

#pragma warning disable 419 // "Mehrdeutiger Verweis bei cref-Attribut"

namespace BriveVik.GDI.Interop
{
  internal static partial class GDI32
  {
    [DllImport ("gdi32.dll")]
    public static extern HANDLE SelectObject (HDC hdc, HANDLE h);

    [DllImport ("gdi32.dll")]
    public static extern INT DeleteObject (HANDLE ho);

    [DllImport ("gdi32.dll")]
    public static extern INT DeleteDC (HDC hdc);

    [DllImport ("gdi32.dll")]
    public static extern HDC CreateCompatibleDC (HDC hdc);

    /// <summary>
    /// Takes the destination DC first and the source DC second; a zero return means the blit
    /// failed.
    /// </summary>
    [DllImport ("gdi32.dll")]
    public static extern INT BitBlt (HDC hdc, int x, int y, int cx, int cy, HDC hdcSrc, int x1, int y1, UINT rop);

    [DllImport ("gdi32.dll")]
    public static extern INT StretchBlt (HDC hdcDest, int xDest, int yDest, int wDest, int hDest, HDC hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, UINT rop);

    [DllImport ("gdi32.dll")]
    public static extern INT GetDeviceCaps (HDC hdc, int index);

    [DllImport ("gdi32.dll")]
    public static extern INT ExtEscape (HDC hdc, int nEscape, int cbInput, byte[] lpszInData, int cbOutput, byte[] lpszOutData);
  }

  internal static class KERNEL32
  {
    [DllImport ("kernel32.dll")]
    public static extern INT CloseHandle (HANDLE hObject);

    [DllImport ("kernel32.dll")]
    public static extern HANDLE GlobalFree (HANDLE hMem);

    [DllImport ("kernel32.dll")]
    public static extern HANDLE GetCurrentProcess ();
  }

  internal static class User32
  {
    [DllImport ("user32.dll")]
    public static extern DWORD GetGuiResources (HANDLE hProcess, DWORD uiFlags);
  }

  /// <summary>
  /// Eine hybride Bitmap (HDC/HBITMAP/System.Drawing.Bitmap).
  /// </summary>
  public partial class HybridBitmap : IDisposable
  {
    #region Members
    /// <summary>
    /// Memory DC that m_hBitmap is selected into; zero means the native part is not set up or has
    /// already been released, and CleanUp uses that as its guard.
    /// </summary>
    unsafe HDC m_hDC;
    unsafe HBITMAP m_hBitmap;
    /// <summary>
    /// Bitmap that was selected in m_hDC before m_hBitmap; CleanUp selects it back so m_hBitmap is
    /// no longer in a DC when it is deleted.
    /// </summary>
    unsafe HBITMAP m_hBitmapOld;
    /// <summary>
    /// Direct pointer to the bitmap's pixels; when set, GetBitmap wraps this memory instead of
    /// going through the HBITMAP.
    /// </summary>
    unsafe void* m_hBitmapBits;
    int m_BitsPerPixel;
    int m_nHeight;
    int m_nWidth;
    /// <summary>
    /// Bytes reported to the GC as memory pressure, removed again in CleanUp together with the
    /// bitmap.
    /// </summary>
    int m_nMemoryPressure;
    HANDLE m_hMemSection;
    uint m_memSectionLength;
    Bitmap m_bmpInitializedWith;
    HybridBitmapGraphicsInfo m_hbgi;
    /// <summary>
    /// Counter of live memory DCs across all instances; CleanUp decrements it once per DC it
    /// deletes.
    /// </summary>
    private static int s_currentlyActiveObjects = 0;
    #endregion

    #region Konstruktoren/Destruktor
    /// <summary>
    /// Initialisiert die Member
    /// </summary>
    unsafe void InitVars ()
    {
      // Resets every handle and size so CleanUp sees zero handles and skips their release, even if
      // initialization throws part way through.
      m_hDC = (HDC) 0;
      m_hBitmap = (HBITMAP) 0;
      m_hBitmapOld = (HBITMAP) 0;
      m_nHeight = 0;
      m_nWidth = 0;
      m_nMemoryPressure = 0;
      m_hMemSection = (HANDLE) 0;
      m_memSectionLength = 0;
      m_bmpInitializedWith = null;
      m_hbgi = null;
    }

    public unsafe HybridBitmap (int width, int height, System.Drawing.Graphics referenceDc)
    {
      InitVars();
      // The HDC is borrowed from the Graphics and handed back in finally, so the Graphics stays
      // usable even when InitReferenceDC throws.
      IntPtr hdc = referenceDc.GetHdc();
      try
      {
        InitReferenceDC (width, height, (HDC)hdc.ToPointer());
      }
      finally
      {
        referenceDc.ReleaseHdc (hdc);
      }
      GC.KeepAlive (this);
    }

    public unsafe HybridBitmap (int width, int height, IntPtr referenceHdc)
    {
      InitVars();
      // The caller keeps ownership of referenceHdc; this constructor does not release it.
      InitReferenceDC (width, height, (HDC) referenceHdc.ToPointer());
      GC.KeepAlive (this);
    }

    public HybridBitmap (int width, int height, PixelFormat pixelFormat)
    {
      InitVars();
      // Only 32bppRgb and 32bppArgb are accepted; any other format throws NotSupportedException
      // before any native resource is created.
      if (pixelFormat == PixelFormat.Format32bppRgb)
        Init32bppRgb (width, height);
      else if (pixelFormat == PixelFormat.Format32bppArgb)
        Init32bppArgb (width, height);
      else
        throw new NotSupportedException();
    }

    public HybridBitmap (int width, int height)
    {
      InitVars();
      // Without a pixel format, the bitmap is created as 32bppRgb.
      Init32bppRgb (width, height);
    }

    [HandleProcessCorruptedStateExceptionsAttribute]
    protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
    {
      // Both branches end in CleanUp, so the managed and finalizer paths release the same set of
      // resources.
      if (disposing)
      {
        this.DisposeManaged();
      }
      else
      {
        DisposeUnmanaged();
      }
    }
    private void DisposeManaged ()
    {
      CleanUp();
    }

    private void DisposeUnmanaged ()
    {
      CleanUp();
    }

    public void Dispose()
    {
      // Finalization is suppressed after CleanUp has run, since nothing native is left to release.
      Dispose (true);
      GC.SuppressFinalize (this);
      GC.KeepAlive (this);
    }
    #endregion

    #region Implementierung
    /// <summary>
    /// Releases in a fixed order: graphics infos keyed by the HDC, reselecting the old bitmap,
    /// deleting the DC, deleting the bitmap with its memory pressure, and closing the section
    /// handle. Each handle is zeroed right after its release, so a second call skips it.
    /// </summary>
    public unsafe void CleanUp()
    {
      if (m_hDC != IntPtr.Zero)
      {
        // Runs while m_hDC is still set, because GetHDC supplies the key and returns zero once the
        // DC is gone.
        HybridBitmapGraphicsInformations.RemoveInfosById (GetHDC());
        var hBitmapOld = this.m_hBitmapOld;
        if (hBitmapOld != IntPtr.Zero)
          GDI32.SelectObject (m_hDC, hBitmapOld);
        var hdc = (IntPtr)m_hDC;
        LoggingConfig.DebugWriteLine (string.Format("HybridBitmap: Delete CDC at {0:x}", hdc));
        GDI32.DeleteDC (m_hDC);
        m_hDC = IntPtr.Zero;
        --s_currentlyActiveObjects;
      }
      var hBitmap = this.m_hBitmap;
      if (hBitmap != IntPtr.Zero)
      {
        GDI32.DeleteObject (hBitmap);
        m_hBitmap = IntPtr.Zero;
        // The pixel pointer pointed into the deleted bitmap, so it is cleared with it; GetBitmap
        // then no longer takes the direct-pixel path.
        m_hBitmapBits = null;
        var nMemoryPressure = m_nMemoryPressure;
        // Only a positive recorded amount is removed, and the field is then zeroed so the same
        // pressure is not removed twice.
        if (nMemoryPressure > 0)
          System.GC.RemoveMemoryPressure (nMemoryPressure);
        m_nMemoryPressure = 0;
      }
      var hMemSection = this.m_hMemSection;
      if (hMemSection != IntPtr.Zero)
      {
        KERNEL32.CloseHandle (hMemSection);
        m_hMemSection = IntPtr.Zero;
      }
      this.m_memSectionLength = 0;
      CleanUpManagedBits();
    }

    public static bool FallbackToLowerPixelDepth = true;

    /// <summary>
    /// Throws when neither a GDI bitmap nor managed bits exist. Without a pixel pointer it builds
    /// the Bitmap from the HBITMAP; otherwise it wraps the existing pixel memory, so that Bitmap
    /// must not be used after CleanUp.
    /// </summary>
    public unsafe Bitmap GetBitmap ()
    {
      var hbit = m_hBitmap;
      if (hbit == IntPtr.Zero && m_hManagedBits == IntPtr.Zero)
      {
        throw new Exception ("HybridBitmap::GetBitmap auf ungültiger Bitmap aufgerufen");
      }

      var hbitsBits = m_hBitmapBits;
      if (hbitsBits == null)
      {
        var hBitmap = new IntPtr ((void*)hbit);
        try
        {
          Bitmap bitmap = Bitmap.FromHbitmap (hBitmap);
          return bitmap;
        }
        finally
        {
          GC.KeepAlive (this);
        }
      }
      else
      {
        // Row length in bytes, with no padding added: for 32 bits per pixel and a width of 100, 32
        // / 8 * 100 = 400 bytes per row.
        var nStride = (m_BitsPerPixel / 8) * m_nWidth;

        IntPtr npBits = new IntPtr (hbitsBits);
        // The pixel format comes from m_hbgi, so the graphics info must be set whenever
        // m_hBitmapBits is.
        return new Bitmap (m_nWidth, m_nHeight, nStride, m_hbgi.RealPixelPormat, npBits);
      }
    }

    public static void ReleaseHybridBitmapGraphics (System.Drawing.Graphics g)
    {
      // A null Graphics is ignored; otherwise its entry is dropped from the graphics-information
      // registry.
      if (g != null)
        HybridBitmapGraphicsInformations.RemoveInfo(g);
    }

    /// <summary>
    /// Returns zero after CleanUp; callers use that as a sign the bitmap has been released.
    /// </summary>
    public unsafe IntPtr GetHDC ()
    {
      var ret = (IntPtr)m_hDC;
      GC.KeepAlive (this);
      return ret;
    }

    public unsafe IntPtr GetHBitmap ()
    {
      var ret = (IntPtr)m_hBitmap;
      GC.KeepAlive (this);
      return ret;
    }

    public int GetHeight ()
    {
      return m_nHeight;
    }

    public int GetWidth ()
    {
      return m_nWidth;
    }

    public Size Size
    {
      get
      {
        var size = new Size (m_nWidth, m_nHeight);
        GC.KeepAlive (this);
        return size;
      }
    }

    #endregion

    /// <summary>
    /// Takes the source DC first, while GDI32.BitBlt takes the target first, so the arguments are
    /// swapped on the way through. A nonzero GDI result becomes true.
    /// </summary>
    [return: MarshalAs (UnmanagedType.U1)]
    public static unsafe bool BitBlt (
        IntPtr hdcSrc,
        IntPtr hdcTarget,
        int nXDest,
        int nYDest,
        int nWidth,
        int nHeight,
        int nXSrc,
        int nYSrc,
        BitBltMode mode
    )
    {
      var retval = GDI32.BitBlt (
        (HDC) hdcTarget.ToPointer(),
        nXDest,
        nYDest,
        nWidth,
        nHeight,
        (HDC) hdcSrc.ToPointer(),
        nXSrc,
        nYSrc,
        (uint) mode
      ) == 0 ? 0 : 1;
      return retval != 0;
    }

    /// <summary>
    /// Kopiert einen Ausschnitt der Bitmap per BitBlt in den Zielkontext.
    /// </summary>
    /// <param name="bitmapSrc">Quell-Bitmap</param>
    /// <param name="gTarget">Ziel-Graphics</param>
    /// <param name="nXDest">X-Offset des durch das Blitten auszufüllenden Rechtecks im Zielkontext</param>
    /// <param name="nYDest">Y-Offset des durch das Blitten auszufüllenden Rechtecks im Zielkontext</param>
    /// <param name="nXSrc">X-Offset des durch den bitweisen Transport zu zeichnenden Rechtecks im Ursprungskontext</param>
    /// <param name="nYSrc">Y-Offset des durch den bitweisen Transport zu zeichnenden Rechtecks im Ursprungskontext</param>
    /// <param name="mode">bitweiser Transportmodus</param>
    [return: MarshalAs (UnmanagedType.U1)]
    public static unsafe bool BitBlt (
        Bitmap bitmapSrc,
        System.Drawing.Graphics gTarget,
        int nXDest,
        int nYDest,
        int nWidth,
        int nHeight,
        int nXSrc,
        int nYSrc,
        BitBltMode mode
    )
    {
      // Goes through a temporary GDI copy of the managed bitmap: a memory DC compatible with the
      // target, the bitmap's HBITMAP selected into it, then a plain DC-to-DC blit.
      HANDLE hAlteBmp = default(HANDLE);
      HDC hdcMem;
      IntPtr hdcMemWindows, hTempBitmap;
      Graphics2DC gfx = new Graphics2DC();
      var hdcTarget = gfx.GetHDC (gTarget);
      // Returns false when no HDC can be obtained for the target; in that case nothing has been
      // created that needs releasing.
      if (hdcTarget == IntPtr.Zero) return false;
      byte bRet;
      try
      {
        hdcMem = GDI32.CreateCompatibleDC ((HDC) hdcTarget.ToPointer());
        // GetHbitmap creates a new GDI bitmap that the caller owns, so it is deleted in the inner
        // finally.
        hTempBitmap = bitmapSrc.GetHbitmap();
        try
        {
          hAlteBmp = GDI32.SelectObject (hdcMem, (HBITMAP) hTempBitmap.ToPointer());

          hdcMemWindows = new IntPtr ((void*)hdcMem);
          bRet = BitBlt (hdcMemWindows, hdcTarget, nXDest, nYDest, nWidth, nHeight, nXSrc, nYSrc, mode) ? (byte)1 : (byte)0;
        }
        finally
        {
          // The order matters: the old bitmap is reselected so the temporary one is free to
          // delete, then the DC is deleted last.
          GDI32.SelectObject (hdcMem, hAlteBmp);
          GDI32.DeleteObject (hTempBitmap);
          GDI32.DeleteDC (hdcMem);
        }
      }
      finally
      {
        // Detach runs in finally, so it follows every successful GetHDC even when creating or
        // blitting the bitmap throws.
        gfx.Detach();
      }

      return bRet != 0;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public static bool BitBlt (
        Bitmap bitmapSrc,
        System.Drawing.Graphics gTarget,
        int nXDest,
        int nYDest,
        int nWidth,
        int nHeight,
        int nXSrc,
        int nYSrc
    )
    {
      // Uses the plain source-copy mode.
      return BitBlt (bitmapSrc, gTarget, nXDest, nYDest, nWidth, nHeight, nXSrc, nYSrc, BitBltMode.bSRCCOPY);
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public static bool BitBlt (
        Bitmap bitmapSrc,
        System.Drawing.Graphics gTarget,
        Rectangle rctDest,
        int nXSrc,
        int nYSrc
    )
    {
      // The destination rectangle supplies position and size; the source offset is taken
      // separately, and the source area has the same size as the destination.
      return BitBlt (bitmapSrc, gTarget, rctDest.X, rctDest.Y, rctDest.Width, rctDest.Height, nXSrc, nYSrc, BitBltMode.bSRCCOPY);
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool BitBlt (
        System.Drawing.Graphics gTarget,
        Rectangle rctDest,
        int nXSrc,
        int nYSrc,
        BitBltMode mode
    )
    {
      // When managed bits are present, drawing is handed to DrawManagedBits with a source
      // rectangle the size of rctDest, and no GDI call is made.
      if (m_hManagedBits != IntPtr.Zero)
        return DrawManagedBits (gTarget, rctDest, new Rectangle (nXSrc, nYSrc, rctDest.Width, rctDest.Height));
      var gfx = new Graphics2DC();
      var hdcTarget = gfx.GetHDC (gTarget);
      if (hdcTarget == IntPtr.Zero)
      {
        GC.KeepAlive (this);
        return false;
      }
      byte bRet;
      try
      {
        // Blits straight from this object's memory DC, so m_hDC must still be valid, that is,
        // CleanUp must not have run.
        var hdcMemWindows = new IntPtr ((void*)m_hDC);
        var bResult = BitBlt (hdcMemWindows, hdcTarget, rctDest.X, rctDest.Y, rctDest.Width, rctDest.Height, nXSrc, nYSrc, mode);
        GC.KeepAlive (this);
        bRet = bResult ? (byte)1 : (byte)0;
      }
      finally
      {
        gfx.Detach();
      }

      return bRet != 0;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool BitBlt (
        System.Drawing.Graphics gTarget,
        Rectangle rctDest,
        int nXSrc,
        int nYSrc
    )
    {
      // Source-copy variant of the instance blit.
      return BitBlt (gTarget, rctDest, nXSrc, nYSrc, BitBltMode.bSRCCOPY);
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public unsafe bool StretchBlt (
        System.Drawing.Graphics gTarget,
        Rectangle rctDest,
        Rectangle rctOrigin,
        BitBltMode mode
    )
    {
      // StretchBlt scales rctOrigin onto rctDest; for example, an origin of 100x50 into a
      // destination of 200x100 doubles both axes. The managed-bits path passes both rectangles on
      // unchanged.
      if (m_hManagedBits != IntPtr.Zero)
        return DrawManagedBits (gTarget, rctDest, rctOrigin);
      var gfx = new Graphics2DC();
      var hdcTarget = gfx.GetHDC(gTarget);
      if (hdcTarget == IntPtr.Zero)
      {
        GC.KeepAlive(this);
        return false;
      }
      byte bRet;
      try
      {
        HDC hdcMemWindows = (HDC)m_hDC;
        var bResult = GDI32.StretchBlt(
            (HDC)hdcTarget.ToPointer(),
            rctDest.X,
            rctDest.Y,
            rctDest.Width,
            rctDest.Height,
            hdcMemWindows,
            rctOrigin.X,
            rctOrigin.Y,
            rctOrigin.Width,
            rctOrigin.Height,
            (UINT) mode
        ) != 0 ? (INT)1 : (INT)0;

        // A nonzero GDI return means success and becomes true.
        bRet = bResult != 0 ? (byte)1 : (byte)0;
      }
      finally
      {
        gfx.Detach();
      }

      return bRet != 0;
    }

    [return: MarshalAs (UnmanagedType.U1)]
    public bool StretchBlt (
        System.Drawing.Graphics gTarget,
        Rectangle rctDest,
        Rectangle rctOrigin
    )
    {
      // Source-copy variant of StretchBlt.
      return StretchBlt (gTarget, rctDest, rctOrigin, BitBltMode.bSRCCOPY);
    }
  }

  public class BitmapDivider : IDisposable
  {
    public class PartialBitmap : IDisposable
    {
      /// <summary>
      /// Buffer released with GlobalFree, so it must come from a matching global allocation;
      /// PartialBitmap owns it from construction on.
      /// </summary>
      unsafe byte* m_pBuffer;
      IBitmap m_pCurrentPartialBmp;

      protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          // Only the explicit Dispose path releases anything; Dispose(false) leaves both the
          // bitmap and the buffer untouched.
          this.ReleaseBuffer();
        }
      }

      private unsafe void ReleaseBuffer ()
      {
        // The partial bitmap is disposed before its buffer is freed, and both fields are nulled so
        // a repeated call does nothing.
        var currentPartialBmp = m_pCurrentPartialBmp;
        if (currentPartialBmp != null)
        {
          ((IDisposable) currentPartialBmp).Dispose();
          this.m_pCurrentPartialBmp = null;
        }
        var pBuffer = m_pBuffer;
        if (pBuffer != null)
        {
          KERNEL32.GlobalFree ((HANDLE) pBuffer);
          this.m_pBuffer = null;
        }
      }

      /// <summary>
      /// Takes ownership of both arguments; either may be null, and a null one is skipped on
      /// release.
      /// </summary>
      internal unsafe PartialBitmap (byte* pBuffer, IBitmap pCurrentPartialBmp)
      {
        m_pBuffer = pBuffer;
        m_pCurrentPartialBmp = pCurrentPartialBmp;
      }

      public IBitmap Bitmap
      {
        get
        {
          return m_pCurrentPartialBmp;
        }
      }

      public void Dispose()
      {
        Dispose (true);
        System.GC.SuppressFinalize (this);
        System.GC.KeepAlive (this);
      }
    }
    IBitmap m_pBmp;
    Imaging.BitmapData m_pBitmapData;
    int m_nBytesPerPixel;

    public BitmapDivider (IBitmap m_pBmp)
    {
      // Only the three 4-byte-per-pixel formats are accepted, which is why m_nBytesPerPixel can be
      // fixed at 4.
      if (m_pBmp.PixelFormat != Imaging.PixelFormat.Format32bppArgb && m_pBmp.PixelFormat != Imaging.PixelFormat.Format32bppRgb && m_pBmp.PixelFormat != Imaging.PixelFormat.Format32bppPArgb)
        throw new NotSupportedException ("Unterstützt z.Zt. nur 4 Byte/Pixel Formate");

      this.m_pBmp = m_pBmp;

      // The whole bitmap stays locked read-only from construction until Dispose; UnlockBitmap is
      // the only place the lock is released.
      m_pBitmapData = this.m_pBmp.LockBits (new BriveVik.Drawing.Rectangle (0, 0, m_pBmp.Width, m_pBmp.Height), Imaging.ImageLockMode.ReadOnly, m_pBmp.PixelFormat);
      m_nBytesPerPixel = 4; // hardcoded für die unterstützten Pixelformate
    }

    protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        this.UnlockBitmap();
      }
    }
    private void UnlockBitmap ()
    {
      var bmp = this.m_pBmp;
      if (bmp != null)
      {
        var bitmapData = this.m_pBitmapData;
        // Unlocks only when both the bitmap and its lock data are still held, then clears both so
        // a second Dispose does nothing.
        if (bitmapData != null)
          m_pBmp.UnlockBits (m_pBitmapData);
      }

      this.m_pBitmapData = null;
      this.m_pBmp = null;
    }

    public void Dispose ()
    {
      Dispose (true);
      System.GC.SuppressFinalize (this);
      System.GC.KeepAlive (this);
    }
  }

  public class GraphicsInformation
  {
    /// <summary>
    /// The technology string the printer driver of the device context reports (GETTECHNOLOGY
    /// escape), e.g. "http://schemas.microsoft.com/xps/2005/06" for the XPS document writer.
    /// Null when the device does not support the escape or there is no GDI.
    /// </summary>
    public static string GetDriverName (Graphics pGraphics)
    {
      // A null Graphics throws ArgumentNullException before any HDC is taken.
      if (pGraphics == null)
        throw new ArgumentNullException();

      const int QUERYESCSUPPORT = 8;
      const int GETTECHNOLOGY = 20;

      IntPtr hdc = pGraphics.GetHdc();
      try
      {
        // QUERYESCSUPPORT expects the escape number to ask about as its input, here the four bytes
        // of GETTECHNOLOGY in machine byte order.
        byte[] query = BitConverter.GetBytes(GETTECHNOLOGY);
        if (GDI32.ExtEscape(hdc, QUERYESCSUPPORT, query.Length, query, 0, null) <= 0)
          return null;
        byte[] buffer = new byte[512];
        if (GDI32.ExtEscape(hdc, GETTECHNOLOGY, 0, null, buffer.Length, buffer) <= 0)
          return null;
        // The text ends at the first zero byte; if the 512-byte buffer has none, all of it is
        // decoded with the system default code page.
        int len = Array.IndexOf(buffer, (byte)0);
        return System.Text.Encoding.Default.GetString(buffer, 0, len < 0 ? buffer.Length : len);
      }
      catch (DllNotFoundException)
      {
        // When the GDI library or its entry point is missing, the result is null, just as when the
        // escape is not supported.
        return null;
      }
      catch (EntryPointNotFoundException)
      {
        return null;
      }
      finally
      {
        pGraphics.ReleaseHdc(hdc);
      }
    }

    public static unsafe ResolutionInformation GetResolutionInformation (Graphics pGraphics)
    {
      if (pGraphics == null)
        throw new ArgumentNullException();

      IntPtr hdc = pGraphics.GetHdc();

      HDC pDC = (HDC) hdc.ToPointer();

      ResolutionInformation pResolutionInfo = new ResolutionInformation();
      try
      {
      pResolutionInfo.LogicalDpiX = GDI32.GetDeviceCaps (pDC, /*LOGPIXELSX*/88);
      pResolutionInfo.LogicalDpiY = GDI32.GetDeviceCaps (pDC, /*LOGPIXELSY*/90);

      // Physical DPI is pixels per inch from the full desktop resolution over the physical size in
      // millimetres: 1920 pixels across 508 mm gives 1920 * 25.4 / 508 = 96.
      double horzRes = GDI32.GetDeviceCaps (pDC, /*DESKTOPHORZRES*/118) * 25.4;
      pResolutionInfo.PhysicalDpiX = horzRes / GDI32.GetDeviceCaps (pDC, /*HORZSIZE*/4);

      double vertRes = GDI32.GetDeviceCaps (pDC, /*DESKTOPVERTRES*/117) * 25.4;
      pResolutionInfo.PhysicalDpiY = vertRes / GDI32.GetDeviceCaps (pDC, /*VERTSIZE*/6);
      return pResolutionInfo;
      }
      catch (DllNotFoundException)
      {
      }
      catch (EntryPointNotFoundException)
      {
      }
      finally
      {
        // The HDC is released on every path, including the successful return inside try.
        pGraphics.ReleaseHdc(hdc);
      }
      // Without GDI: the resolution GDI+ gives the graphics, logical and physical alike.
      pResolutionInfo.LogicalDpiX = (int)pGraphics.DpiX;
      pResolutionInfo.LogicalDpiY = (int)pGraphics.DpiY;
      pResolutionInfo.PhysicalDpiX = pGraphics.DpiX;
      pResolutionInfo.PhysicalDpiY = pGraphics.DpiY;
      return pResolutionInfo;
    }

    /// <summary>
    /// Flag values as returned by the SHADEBLENDCAPS device query; All combines the five named
    /// flags.
    /// </summary>
    public enum ShadeBlendCapability : uint
    {
      ConstantAlpha = 0x00000001,
      GradientFill = 0x00000010,
      GradientFillTriangles = 0x00000020,
      PerPixelAlpha = 0x00000002,
      PreMultipliedAlpha = 0x00000004,
      All = ConstantAlpha | GradientFill | GradientFillTriangles | PerPixelAlpha | PreMultipliedAlpha,
    }

    public class ResolutionInformation
    {
      public double PhysicalDpiX, PhysicalDpiY;
      public int LogicalDpiX, LogicalDpiY;
    }

    public static unsafe ShadeBlendCapability GetShadeBlendCaps (Graphics pGraphics)
    {
      if (pGraphics == null)
        throw new ArgumentNullException();
      var hdc = pGraphics.GetHdc();
      HDC pDC = (HDC) hdc.ToPointer();

      // A raster display reports every capability without asking the driver; the HDC is released
      // before returning.
      if (GDI32.GetDeviceCaps(pDC, /*TECHNOLOGY*/2) == /*DT_RASDISPLAY*/ 1)
      {
        pGraphics.ReleaseHdc();
        return ShadeBlendCapability.All;
      }

      INT nRet = 0;
      try
      {
        // The raw value is cast to the flags enum, so bits with no name are kept as they are.
        nRet = GDI32.GetDeviceCaps (pDC, /*SHADEBLENDCAPS*/120);
      }
      catch (Exception ex)
      {
        // The HDC is released before the exception is passed on, so a failed query does not leave
        // the Graphics locked.
        pGraphics.ReleaseHdc();
        throw ex;
      }

      pGraphics.ReleaseHdc();
      return (ShadeBlendCapability) nRet;
    }

    [System.ComponentModel.Description ("Liefert die Anzahl der vom Prozess verwendeten GDI-Resourcen")]
    public static unsafe int GetUsedGdiResourceCount ()
    {
      var pid = KERNEL32.GetCurrentProcess();
      // Flag 0 counts the process's GDI objects; comparing this value before and after an
      // operation shows whether GDI handles were leaked.
      var ret = User32.GetGuiResources (pid, (DWORD) 0 /*GR_GDIOBJECTS*/);
      return (int) ret;
    }

    [System.ComponentModel.Description ("Liefert die Anzahl der vom Prozess verwendeten User-Objekte (insbes. Window-Handles)")]
    public static unsafe int GetUsedUserObjectResourceCount ()
    {
      var pid = KERNEL32.GetCurrentProcess();
      // Flag 1 counts User objects instead of GDI objects.
      var ret = User32.GetGuiResources (pid, (DWORD) 1 /*GR_USEROBJECTS*/);
      return (int) ret;
    }
  }
}
