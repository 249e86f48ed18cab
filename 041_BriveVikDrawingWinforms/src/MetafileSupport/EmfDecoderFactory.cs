using System;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;

namespace BriveVik.Drawing.Winforms.MetafileSupport
{
    /// <summary>
    /// Decoder für Emf-Files.
    /// </summary>
    internal class WFEmfDecoder : BriveVik.Drawing.MetafileSupport.IEmfDecoder
    {
        /// <summary>
        /// Dekodiert das Emf-File gemäß der Zieloberfläche.
        /// </summary>
        /// <param name="a">Argumente, die zum Playen des Metafiles notwendig sind.</param>
        public void PlayMetafile(PlayMetafileArgs a)
        {
            // A null argument and a null Metafile property both raise ArgumentNullException.
            if (a?.Metafile == null)
            {
                throw new ArgumentNullException(nameof(a));
            }

            var mf = a.Metafile;
            // The decoder only reads EMF+ records. Any other metafile is first converted to
            // EmfPlusOnly, and the default callback is switched to GDI compatibility for the
            // converted content.
            if (!mf.GetMetafileHeader().IsEmfPlusOnly())
            {
                // convert the metafile

                if (!mf.IsConvertSupported)
                {
                    throw new NotSupportedException("Das Metafile kann nicht abgespielt werden, weil keine Konversion nach EMFPlus verfügbar ist.");
                }

                mf = mf.Convert(EmfType.EmfPlusOnly);

                if (a.Callback is DefaultEmfDecoderCallback callback)
                {
                    callback.UseGdiCompatibility = true;
                }
            }

            var sysMf = mf.ToGDI();

            if (sysMf == null)
            {
                throw new NotSupportedException();
            }

            // The 10x10 bitmap only provides a GDI+ graphics context for the decoder; the size
            // does not matter for decoding.
            var bmp = WinformsFactory.Default.CreateBitmap(10, 10);
            var gra = (WFGraphics)bmp.CreateGraphics();

            try
            {
                var decoder = new GDI.EmfInspector.EmfDecoder(
                    sysMf,
                    a.Callback,
                    a.DrawingFactory,
                    gra.GdiplusGraphics);
                // Start completes before the graphics and bitmap are disposed. If it throws, those
                // two objects are still disposed.
                decoder.Start();
            }
            finally
            {
                gra.Dispose();
                bmp.Dispose();
            }
        }
    }

    /// <summary>
    /// Factory für Decoder für Emf-Files.
    /// </summary>
    internal class WFEmfDecoderFactory : IEmfDecoderFactory
    {
        public IEmfDecoder CreateEmfDecoder()
        {
            return new WFEmfDecoder();
        }
    }
}
