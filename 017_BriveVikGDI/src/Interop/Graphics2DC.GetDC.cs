using System;
using System.Drawing;

namespace BriveVik.GDI.Interop
{
    public partial class Graphics2DC
    {
        /// <summary>
        /// Takes the device context of g for GDI drawing until Detach. The clip of g is selected
        /// into the context and its state saved, so Detach can put both back. A Graphics on a
        /// bitmap with an alpha channel gets a hybrid copy of its pixels instead (GDI would drop
        /// the alpha); Detach writes the drawing back into the bitmap.
        /// </summary>
        private unsafe void GetDC(Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }
            // A context still out from an earlier call is given back first.
            Detach();

            m_pGraphics = g;
            m_pClipRegion = g.Clip;
            m_hRegion = m_pClipRegion.IsInfinite(g) ? IntPtr.Zero : m_pClipRegion.GetHrgn(g);

            Bitmap backingBitmap = g.GetBackingBitmap();
            if (backingBitmap != null && g.HasAlphaChannel())
            {
                m_hybBmp = new HybridBitmap(backingBitmap);
                m_ipHdc = m_hybBmp.GetHDC();
                m_bHybridBitmapMode = true;
            }
            else
            {
                m_ipHdc = g.GetHdc();
            }
            m_hDC = (HDC__*)m_ipHdc.ToPointer();
            m_bMustDetach = true;

            m_nSaveDcId = Module1.SaveDC(m_hDC);
            if (m_nSaveDcId == 0)
            {
                m_nSaveDcId = 2147483647;
            }
            if (m_hRegion != IntPtr.Zero)
            {
                Module1.SelectClipRgn(m_hDC, m_hRegion.ToPointer());
            }
        }
    }
}
