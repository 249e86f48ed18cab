using System;
using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
    /// <summary>
    /// Pairs a source bitmap with its target position.
    /// </summary>
    class _SrcBitmap
    {
        public IBitmap Bitmap = null;
        public Point ptDest = new Point();
    }

    /// <summary>
    /// Fügt mehrere Bitmaps luxuriös zusammen
    /// </summary>
    public partial class BitmapConcatenator
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sizeTotal">
        /// Größe der Zielbitmap
        /// </param>
        /// <param name="pf">
        /// Pixelformat der Zielbitmap
        /// </param>
		public //constructor
            BitmapConcatenator(Size sizeTotal, Drawing.Imaging.PixelFormat pf)
        {
            this.m_sizeTotal = sizeTotal;
            this.m_pf = pf;
        }

        /// <summary>
        /// Konstruktor 2
        /// </summary>
        /// <param name="sizeTotal">
        /// Größe der Zielbitmap
        /// </param>
		public //constructor
            BitmapConcatenator(Size sizeTotal)
        {
            this.m_sizeTotal = sizeTotal;
            this.m_pf = default(Drawing.Imaging.PixelFormat);
        }

        /// <summary>
        /// Füge Bitmap ein (oder auch mehrere hintereinander)
        /// </summary>
        /// <param name="bmp">
        /// einzufügende Bitmap
        /// </param>
        /// <param name="ptDest">
        /// Position in der Zielbitmap
        /// </param>
        /// <param name="fact">
        /// erstellt die Ziel-Bitmap
        /// </param>
		public void
            AddBitmap(IBitmap bmp, Drawing.Point ptDest, IDrawingFactory fact)
        {
            // fact is not checked; it is only used on the first call, when the result bitmap is
            // created.
            if (bmp == null)
            {
                throw new ArgumentNullException(nameof(bmp));
            }


            /// Pixelformat der Zielbitmap von der einzufügenden ableiten?
            if (this.m_pf == default(Drawing.Imaging.PixelFormat))
            {
                // The default pixel format acts as "not yet chosen", so the first inserted bitmap
                // fixes the format for all later ones.
                this.m_pf = bmp.PixelFormat;
            }


            /// Pixelformat muß überall gleich sein:
            PixelFormat pf = this.m_pf;
            // Every later bitmap must match exactly; no conversion is attempted.
            if (pf != bmp.PixelFormat)
            {
                throw new ArgumentException(
					"Die Pixelformate aller eingefügten Bitmaps müssen identisch mit dem Pixelformat der Zielbitmap sein.");
            }


            /// Zielbitmap erstmalig anlegen
            if (this.bmpResult == null)
            {
                // The result is created lazily at the full target size, so a concatenator with no
                // added bitmaps returns null from GetDestinationImage.
                IBitmap newBmpResult = fact.CreateBitmap(
                    m_sizeTotal.Width, m_sizeTotal.Height, pf);

                this.bmpResult = newBmpResult;
                // Prefill only takes effect if set before the first AddBitmap, because clearing
                // happens once, at creation.
                this.ClearBitmap(newBmpResult, this.m_btPrefill);
            }

            /// Bitmap mit der Zielbitmap zusammenfügen:
            BitBlt(this.bmpResult, bmp, ptDest);
            System.GC.KeepAlive(this); ///speicherverwaltung versucht der Bitmap die Graphics zu nehmen
        }







        private
            System.Collections.Generic.List<_SrcBitmap> m_insertedBitmaps = null;
        private
            Size m_sizeTotal;
        private
            Drawing.Imaging.PixelFormat
                m_pf;
        private
            byte
            m_btPrefill;
        private
            IBitmap
                bmpResult;

        /// <summary>
        /// Vorgesehen, um alle Referenzen zu eingefügten Bitmaps aufzuheben;
        /// bewirkt derzeit nichts.
        /// </summary>
        public void ClearBitmaps()
        {
        }







        /// <summary>
        /// Liefert die Ziel-Bitmap
        /// </summary>
        /// <returns>
        /// Ziel-Bitmap
        /// </returns>
		public IBitmap GetDestinationImage()
        {
            return bmpResult;
        }







        public byte Preffill
        {
            get
            {
                return m_btPrefill;
            }
            set
            {
                m_btPrefill = value;
            }
        }
    }
}
