/*
 * Writes a raster image format to a TIFF file in horizontal strips, so that only one strip is held
 * as a bitmap at a time. For each strip it temporarily shrinks the format's Height and Viewport,
 * renders, and adds the bitmap at its row offset. The full Height and Viewport are restored after
 * every strip, so the format is left as it was afterwards. Progress is reported through a weak
 * event, throttled to one call per 300 ms; a handler that sets Cancel aborts the export with an
 * exception.
 */
using System;
using System.IO;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Export.ImageFormats;
using BriveVik.OGRWrapper.GeoTiff;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    public class TiledImageWriter : IProgressReporter
    {
        int nLastProgress = 0;

        public TiledImageWriter()
        {
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        public PNGImageFormat ImageFormat { get; set; }
        public string Filename { get; set; }

        public void ExportTiled()
        {
            var src = this.ImageFormat.Viewport;


            // Strip height is about 4 MB divided by the width; a width of 2000 gives 4194304 /
            // 2000 = 2097 rows per strip.
            const int MAX_MEMORY = 1 << 22; // 4 MB
            int nStrokeHeight = MAX_MEMORY / this.ImageFormat.Width;

            // Caution: code used rather in "Top's-down coordinates", we want SpanCounterClockwise :
            var vSpanClockwise = src.SpanClockwise;
            // The anticlockwise span is scaled to one strip's share of the height; with a height
            // of 5000 and strips of 2097 rows, each strip covers 0.4194 of it.
            var vSpanCounterClockwise = src.SpanAntiClockwise * ((float)nStrokeHeight / this.ImageFormat.Height);
            var pSrcOriginLeft = src.Origin;


            ProgressEventArgs pea = new ProgressEventArgs(this, TiledRasterImageFormat_resources.VorbereitungDerGrafik);
            FireProgress(pea);

            // Any existing file is removed before TiffCreator opens the path.
            File.Delete(this.Filename);


            var tc = new TiffCreator(this.Filename, this.ImageFormat.Size);
            tc.HorizontalResolution = (float)this.ImageFormat.Resolution.Width;
            tc.VerticalResolution = (float)this.ImageFormat.Resolution.Height;

            // Used only for the percentage. With a height of 5000 and strips of 2097 rows it is 2,
            // while the loop writes strips at rows 0, 2097 and 4194, reporting 0, 50 and 100
            // percent.
            int nNumStrokes = Math.Max(1, this.ImageFormat.Height / nStrokeHeight);
            pea.Text = TiledRasterImageFormat_resources.SchreibenDerStreifen;
            try
            {
                int nStone = 0;
                while (nStone * nStrokeHeight < this.ImageFormat.Height)
                {
                    pea.Percent = 100.0f * nStone / nNumStrokes;
                    bool bCancel = FireProgress(pea);
                    if (bCancel)
                        throw new Exception(TiledRasterImageFormat_resources.GrafikExportAbgebrochen);

                    int nCurrHeight = this.ImageFormat.Height;
                    var vpTotal = this.ImageFormat.Viewport;
                    IBitmap bmp = null;
                    this.ImageFormat.Height = nStrokeHeight;

                    // The strip viewport starts at the current origin and keeps the full clockwise
                    // span, so each strip is as wide as the whole image.
                    this.ImageFormat.Viewport = new ParallelogramF(pSrcOriginLeft, vSpanClockwise, vSpanCounterClockwise);
                    try
                    {
                        bmp = (IBitmap)this.ImageFormat.GetAsImage();

                        // Punkt ist in normalen Koordinaten, und durch die anzahl der Rasterschritte geteilt : kommt aus der Rasterschritt-Berechnung. 
                        // Der Integer-Abrunder muss funktionieren
                        tc.AddBitmap(bmp, new Point(0, nStone * nStrokeHeight));
                    }
                    catch (Exception exc)
                    {
                        // A failing strip is traced and the export is aborted with the error.
                        TraceHelper.TraceError(exc, true);
                        throw;
                    }
                    finally
                    {
                        // The full height and viewport are restored before the next strip, so the
                        // next strip starts from the whole image again. A GEOTIFF format also
                        // recalculates its matrix from them.
                        this.ImageFormat.Height = nCurrHeight;
                        this.ImageFormat.Viewport = vpTotal;
                        if (this.ImageFormat is GEOTIFFImageFormat)
                            ((GEOTIFFImageFormat)this.ImageFormat).RecalcMatrixAtPaint();
                        bmp = null;
                        this.ImageFormat.UnproduceImage();
                    }

                    // Moves the origin down by one strip's span, matching the row offset nStone *
                    // nStrokeHeight.
                    pSrcOriginLeft += vSpanCounterClockwise;
                    nStone++;
                }
            }
            finally
            {

                // The TIFF is disposed even on error or cancel. The final report has Finished set,
                // so it bypasses the throttle.
                tc.Dispose();
                pea.Finished = true;
                FireProgress(pea);
            }
        }

        #region IProgressReporter Members

        private bool FireProgress(ProgressEventArgs pea)
        {
            if (this.ProgressChanged == null)
                return false;
            // Skips reports within 300 ms of the previous one, except the final report. A skipped
            // report returns false, so cancellation is only seen on reports that are actually
            // fired.
            if (Math.Abs(nLastProgress - Environment.TickCount) < 300 && !pea.Finished)
                return false;

            this.ProgressChanged.Fire(this, pea);
            nLastProgress = Environment.TickCount;
            return pea.Cancel;
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
        #endregion
    }
}
