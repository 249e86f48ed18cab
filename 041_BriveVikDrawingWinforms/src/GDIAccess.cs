/*
 * Selects a pen, and optionally a raster operation mode, into the device context taken from a
 * Winforms Graphics; Dispose restores both before disposing the Graphics2DC, so the object belongs
 * in a using block.
 */
using System;

using BriveVik.GDI.Interop;
using BriveVik.WinApi;

namespace BriveVik.Drawing.Winforms
{
    internal class GDIAccess : IDisposable
    {
        private Graphics2DC g2dc;
        private IntPtr hdc;
        private IntPtr oldpen;
        /// <summary>
        /// Stays -1 until SetROP2 has run, which tells Dispose whether there is a previous mode to
        /// restore.
        /// </summary>
        private int nOldRop = -1;

        public GDIAccess(System.Drawing.Graphics gra, IntPtr pen, int ropmode = -1)
        {
            g2dc = new Graphics2DC();
            hdc = g2dc.GetHDC(gra);
            oldpen = Win32.SelectObject(hdc, pen);

            if (ropmode >= 0)
            {
                Prepare4XOR(ropmode);
            }
        }

        public void Prepare4XOR(int ropmode)
        {
            nOldRop = Win32.SetROP2(hdc, ropmode);
        }

        public IntPtr hDC => hdc;

        public void Dispose()
        {
            Win32.SelectObject(hdc, oldpen);
            if (nOldRop != -1)
            {
                Win32.SetROP2(hdc, nOldRop);
            }

            g2dc.Dispose();
        }
    }
}
