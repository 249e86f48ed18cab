/*
 * Exports a map view as a document file by printing it to a named printer with print-to-file
 * turned on, drawing the view at a fixed 600 dpi. SaveToFile converts the pixel size to hundredths
 * of an inch and picks a matching paper size. It prepares the target file, sets the static raster
 * and grid flags, and calls PrintDocument.Print, whose PrintPage callback draws the whole view
 * onto a single page. Errors raised inside that callback are stored in m_excWhilePrinting and
 * rethrown once Print returns. Cancellation comes from Progress.CancelRequested through
 * PrintControllerWithCancellationEx. Unless Asynchronous is set, the call then waits until the
 * printer has written the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Printing;
using BriveVik.Drawing;
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Printing;
using BriveVik.Export.ImageFormats;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    /// <summary>
    /// Subclasses supply only the printer name and the format file name; the paper selection,
    /// drawing, error handling and waiting all happen here.
    /// </summary>
    [HasNoPixels]
    public abstract class PrinterBasedExportFormat : BaseImageFormat, IVectorImageFormat, IFormatWithFixedResolution
    {
        /// <summary>
        /// The filter is built from the extension; for ".xps" it ends in "(*.xps)|*.xps", so the
        /// file dialog shows only that extension.
        /// </summary>
        public PrinterBasedExportFormat(IDrawingFactory fact, string caption, string defaultExtension)
            : base(fact, caption, DefaultExtension: defaultExtension)
        {
            Filter = string.Format("{0} (*{1})|*{2}", XPSExportResources.XPS_Dokumente, DefaultExtension, DefaultExtension);
        }

        /// <summary>
        /// Builds the same filter string as the constructor, so an override can return a different
        /// one.
        /// </summary>
        protected virtual string GetFilter()
        {
            return string.Format("{0} (*{1})|*{2}", XPSExportResources.XPS_Dokumente, DefaultExtension, DefaultExtension);
        }

        public override ProductionCapabilitiesFlags ProductionCapabilities => ProductionCapabilitiesFlags.FileOutput;

        /// <summary>
        /// Sizes are in hundredths of an inch and may differ by at most 1 on each side. With rotate
        /// set, width is compared against paper height and height against paper width.
        /// </summary>
        private static bool IsSimilarPaperSize(Size s, PaperSize ps, bool rotate)
        {
            if (!rotate)
                return (Math.Abs(s.Width - ps.Width) <= 1) && (Math.Abs(s.Height - ps.Height) <= 1);

            return (Math.Abs(s.Width - ps.Height) <= 1) && (Math.Abs(s.Height - ps.Width) <= 1);
        }

        /// <summary>
        /// Pairs a paper size with the orientation it must be printed in for the target size to
        /// fit.
        /// </summary>
        private struct PaperSizeWithOrientation
        {
            public PaperSize PaperSize { get; set; }
            public bool Landscape { get; set; }
        }

        /// <summary>
        /// Takes the first printer paper that matches, checking portrait before landscape for each
        /// entry. A target of 1169x827 fails the portrait test against an 827x1169 paper, passes
        /// the rotated test, and so yields that paper in landscape.
        /// </summary>
        private static PaperSizeWithOrientation SelectPaperSize(Size s, PrinterSettings.PaperSizeCollection availableSizes)
        {
            foreach (PaperSize ps in availableSizes)
            {
                if (IsSimilarPaperSize(s, ps, false))
                    return new PaperSizeWithOrientation { PaperSize = ps, Landscape = false };
                if (IsSimilarPaperSize(s, ps, true))
                    return new PaperSizeWithOrientation { PaperSize = ps, Landscape = true };
            }

            // When nothing matches, a paper of exactly the target size is built; its Kind is
            // Custom, which SaveToFile checks against IsCustomPaperSizeSupported.
            var ps2 = new PaperSize("Custom", (int)s.Width, (int)s.Height);
            return new PaperSizeWithOrientation { PaperSize = ps2, Landscape = false };
        }

        /// <summary>
        /// When an override returns false, SaveToFile refuses to print any size that the printer's
        /// own paper list does not match.
        /// </summary>
        protected virtual bool IsCustomPaperSizeSupported()
        {
            return true;
        }



        /// <summary>
        /// Converts hundredths of an inch to centimetres rounded to one decimal, using the current
        /// culture; 827 becomes 21.0058 and is shown as "21".
        /// </summary>
        private static string ToCmOutput(float f)
        {
            return Math.Round(f * 0.0254f, 1).ToString();
        }

        /// <summary>
        /// Names the requested size and then every paper size the printer offers, separated by
        /// commas, each shown as width x height in cm followed by its paper name.
        /// </summary>
        private static string GetUnsupportedSizeMessage(PrintDocument pd)
        {
            PaperSize ps = pd.DefaultPageSettings.PaperSize;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(XPSExportResources.ErrNotSupportedSize, ToCmOutput(ps.Width), ToCmOutput(ps.Height));
            sb.Append(XPSExportResources.ErrSupportedSizes);
            int nCount = 0;
            foreach (PaperSize psAvail in pd.PrinterSettings.PaperSizes)
            {
                if (nCount++ != 0)
                    sb.Append(", ");
                string s = ToCmOutput(psAvail.Width) + "x" + ToCmOutput(psAvail.Height) + " (" + psAvail.PaperName + ")";
                sb.Append(s);

            }
            return sb.ToString();
        }

        protected abstract string GetFormatFileName();
        protected abstract string GetPrinterName();
        public bool Asynchronous { get; set; }

        /// <summary>
        /// Caches the installed-printer lookup, so a printer installed or removed after the first
        /// query is not noticed.
        /// </summary>
        private bool? m_bAvailable = null;

        public override bool Available
        {
            get
            {
                if (!m_bAvailable.HasValue)
                {
                    IEnumerable<string> printers = from string printer in InstalledPrinters.GetInstalledPrinters() select printer;
                    m_bAvailable = printers.Contains(GetPrinterName());
                }
                return m_bAvailable.Value;
            }
        }

        protected override void InternalCreateImage(DrawImageEventArgs e)
        {
            throw new NotSupportedException();
        }

        protected override void InternalCreateGraphics(DrawImageEventArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Maps the bounding box of SrcBounds onto a rectangle starting at the origin with the page
        /// size in hundredths of an inch, and clips to the exact SrcBounds shape. When SrcBounds is
        /// null, the transform is left as it is.
        /// </summary>
        protected override void InternalInitTransform(DrawImageEventArgs e)
        {
            if (e.SrcBounds != null)
            {
                Size szTarget = this.GetSizeInPrinterCoordinates();
                RectangleF dest = new RectangleF(0, 0, szTarget.Width, szTarget.Height);
                Matrix m = e.SrcBounds.Bounds.GetTransformation(dest);
                e.Graphics.Transform = m;
                e.Graphics.Clip = e.SrcBounds.ToRgn(((IHasDrawingFactory)e.Graphics).DrawingFactory);
            }
        }

        protected override void InternalSaveImage(DrawImageEventArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts pixels to hundredths of an inch at the fixed resolution; 4961 px / 600 = 8.268
        /// in, which becomes 827.
        /// </summary>
        private int ToPrinterCoordinates(float f)
        {
            f /= Resolution.Width;
            f *= 100; // 1/100 inch
            return (int)Math.Round(f);
        }

        private Size GetSizeInPrinterCoordinates()
        {
            return new Size(ToPrinterCoordinates(this.Width), ToPrinterCoordinates(this.Height));
        }

        public override void SaveToFile(SaveImageToFileEventArgs e)
        {
            // http://msdn.microsoft.com/de-de/library/system.drawing.printing.printdocument.aspx
            PrintDocument pd = new PrintDocument();

            // Targets the subclass's printer. PrintFileName and PrintToFile below send the output
            // to e.Filename and not to a device.
            PrinterSettings ps = new PrinterSettings();
            ps.PrinterName = GetPrinterName();
            pd.PrinterSettings = ps;

            Size szInPrinterCoords = this.GetSizeInPrinterCoordinates();

            var selPs = SelectPaperSize(szInPrinterCoords, pd.PrinterSettings.PaperSizes);
            pd.DefaultPageSettings.PaperSize = selPs.PaperSize;
            pd.DefaultPageSettings.Landscape = selPs.Landscape;

            pd.PrinterSettings.PrintFileName = e.Filename;
            pd.PrinterSettings.PrintToFile = true;

            // With this controller, cancelling the print depends on the shared progress cancel
            // flag.
            PrintControllerWithCancellationEx pcwc = new PrintControllerWithCancellationEx(); // schliesst error-dialog im fehlerfall aus
            pd.PrintController = pcwc;

            // The size check runs before the old file is deleted, so a size that is rejected
            // leaves an existing file untouched.
            if (!IsCustomPaperSizeSupported() && (pd.DefaultPageSettings.PaperSize.Kind == PaperKind.Custom))
            {
                throw new NotSupportedException(GetUnsupportedSizeMessage(pd));
            }
            // An IOException during the delete is retried up to five times, 100 ms apart; a sixth
            // one, or any other exception, propagates.
            if (File.Exists(e.Filename))
            {
                int nCount = 0;
                while (true)
                {
                    try
                    {
                        File.Delete(e.Filename);
                    }
                    catch (IOException) when (nCount < 5)
                    {
                        nCount++;
                        Thread.Sleep(100);
                        continue;
                    }
                    break;
                }
            }

            Progress.ShowCancel = true;
            pd.PrintPage += pd_PrintPage;
            pd.QueryPageSettings += pd_QueryPageSettings;
            // These static flags stay set only while Print runs; the finally block resets them and
            // detaches the handlers even when Print throws.
            RasterLayer.BlowUpOutput = true;
            BostonGridMatrix.UsingPdfConverter = true;
            try
            {
                if (this.PerformanceMonitor != null)
                    this.PerformanceMonitor.BeginAction("Drucken auf " + this.GetPrinterName());
                // Cleared before printing, so that only an error from this run is reported
                // afterwards.
                m_excWhilePrinting = null;
                pd.Print();
            }
            finally
            {
                BostonGridMatrix.UsingPdfConverter = false;
                RasterLayer.BlowUpOutput = false;
                pd.PrintPage -= pd_PrintPage;
                pd.QueryPageSettings -= pd_QueryPageSettings;
                if (this.PerformanceMonitor != null)
                    this.PerformanceMonitor.EndAction("Drucken auf " + this.GetPrinterName());

            }

            // The stored error is wrapped with its message kept and the original as inner
            // exception. It is checked before cancellation, so an error takes precedence over a
            // cancel.
            if (m_excWhilePrinting != null)
            {
                Exception exc = new Exception(m_excWhilePrinting.Message, m_excWhilePrinting);
                m_excWhilePrinting = null;
                throw exc;
            }
            if (pcwc.Cancelled)
                throw new OperationCanceledException();


            // In synchronous mode the call blocks until the file exists, because the printer may
            // still be writing after Print returns.
            if (!this.Asynchronous)
                WaitUntilFileProduced(e.Filename);
        }

        // workaround: falls  virtueller Drucker den Prozess schon beendet, aber noch nicht fertig geschrieben hat, dann können wir nicht sofort auf die Datei zugreifen


        private void WaitUntilFileProduced(string filename)
        {
            // Waits at most 120 seconds, checking every 500 ms.
            WaitUntilFileProduced(filename, 120000, 500);
        }

        /// <summary>
        /// Wait until a file is produced.
        /// After printing (to xps or pdf) printing done by the printer driver might still be in progress, even if the producing process has already exited.
        /// </summary>
        /// <param name="filename">file to check</param>
        /// <param name="timeoutMilliSecs">maximum milliseconds to check, 0 to check only once</param>
        /// <param name="checkFrequencyMilliSecs">interval to check in milliseconds</param>
        /// <returns>true if the file is producted or exists in the first place</returns>
        public static bool WaitUntilFileProduced(string filename, int timeoutMilliSecs, int checkFrequencyMilliSecs)
        {
            // i counts the nominal time slept, not measured time. The i == 0 test makes a timeout
            // of 0 still check once, followed by a single sleep.
            for (int i = 0; i == 0 || i < timeoutMilliSecs; i += checkFrequencyMilliSecs)
            {
                if (File.Exists(filename))
                    return true;
                Thread.Sleep(checkFrequencyMilliSecs);
            }
            return false;
        }

        /// <summary>
        /// Waits until a file is produced and can be opened.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="timeoutMilliSecs"></param>
        /// <param name="checkFrequencyMilliSecs"></param>
        /// <returns></returns>
        public static bool WaitUntilCanReadFile(string filename, int timeoutMilliSecs, int checkFrequencyMilliSecs)
        {
            // http://support.microsoft.com/kb/316461
            if (!File.Exists(filename))
            {
                return false;
            }

            // A missing file returns false at once, and a timeout of 0 gives no attempt at all.
            // Open or read failures are swallowed and retried after the interval.
            for (int i = 0; i < timeoutMilliSecs; i += checkFrequencyMilliSecs)
            {
                try
                {
                    using (FileStream f = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        int nLength = (int)f.Length;
                        byte[] buf = new byte[1];
                        // A file counts as readable only when it is longer than one byte and its
                        // first byte can be read.
                        if (nLength > 1) // sonst kommt XPS-Library mit PNG nicht klar.... Außerdem immernoch nicht ok, da PNG nicht wohlgeformtes XML oder so ähnlich. Das wird bei der Konvertierung von PNG/XPS zu PDF geprüft... 
                        {
                            if (f.Read(buf, 0, 1) == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                Thread.Sleep(checkFrequencyMilliSecs);
            }
            return false;
        }

        private void pd_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
        }
        private Exception m_excWhilePrinting = null;

        /// <summary>
        /// Prints exactly one page. Drawing errors are stored and not rethrown, so SaveToFile can
        /// raise them after Print returns.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            // http://msdn.microsoft.com/en-us/library/system.drawing.printing.printpageeventargs%28v=vs.110%29.aspx

            TraceHelper.Assert(this.FixedResolution.Width == e.Graphics.DpiX);
            TraceHelper.Assert(this.FixedResolution.Height == e.Graphics.DpiY);

            // The format's pixel Size is saved here and restored in finally, after being replaced
            // temporarily by the page size in device units.
            var dea = this.CreateDrawEventArgs(null, this.Viewport);
            dea.Graphics = e.Graphics.FromGDI();
            var szInPixels = this.Size;
            this.InternalInitTransform(dea);
            Matrix mOrig = dea.Graphics.Transform;
            PrinterGraphicsUnitHelper.ChangePageUnitWithTransformAdjustment(dea.Graphics, GraphicsUnit.Pixel);
            mOrig.Multiply(dea.Graphics.Transform.Inverted(), MatrixOrder.Append);

            // Converts PageBounds from Display units into the graphics page unit at the printer's
            // DpiX, and rounds up so that drawing covers the whole page.
            float factor = GraphicsUnitSupport.GetDestPerSrcUnits(GraphicsUnit.Display, (GraphicsUnit)e.Graphics.PageUnit, e.Graphics.DpiX);

            SizeF szInDevUnits = new SizeF(e.PageBounds.Size.Width * factor, e.PageBounds.Size.Height * factor);
            this.Size = Size.Ceiling(szInDevUnits);
            try
            {
                OnBeforeDraw(dea);
                dea.DrawAction = DrawAction.BeginMetafile;
                try
                {
                    if (!dea.Cancel)
                        OnDraw(dea);
                }
                finally
                {
                    // EndMetafile and OnAfterDraw run even when OnDraw throws or is skipped
                    // because of cancellation.
                    dea.DrawAction = DrawAction.EndMetafile;
                    OnAfterDraw(dea);
                }
            }
            catch (Exception exc)
            {
                m_excWhilePrinting = exc;
                e.HasMorePages = false;
            }
            finally
            {
                this.Size = szInPixels;
            }

            // A cancel set during drawing is passed to the print job; HasMorePages stays false in
            // every case.
            e.Cancel = dea.Cancel;

            e.HasMorePages = false;
        }

        Size Resolution => Size.Ceiling(this.FixedResolution);

        #region IVectorImageFormat Members

        /// <summary>
        /// Both axes are fixed at 600 dpi. PrintPage asserts that the printer graphics report these
        /// values, and ToPrinterCoordinates divides by them.
        /// </summary>
        public SizeF FixedResolution => new SizeF(600, 600);

        bool IVectorImageFormat.SupportsEmptyBackground => false;
        #endregion
    }

    /// <summary>
    /// Cancels the running print job when the shared progress cancel flag is set.
    /// </summary>
    public class PrintControllerWithCancellationEx : PrintControllerWithCancellation
    {
        protected override bool ShouldCancel()
        {
            return Progress.CancelRequested;
        }
    }
}
