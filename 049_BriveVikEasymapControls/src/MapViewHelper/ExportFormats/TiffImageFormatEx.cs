/*
 * Provides a TIFF format that can also write large images in strips, by handing itself to a
 * TiledImageWriter. Progress from the writer is forwarded to the overridable
 * OnSaveToFileLargeProgress hook, and OnAfterSaveToFile runs only when the strip export completes
 * without throwing.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    public class TiffImageFormatEx : TIFFImageFormat
    {
        public TiffImageFormatEx()
            : this(BriveVik.Drawing.Factories.Instance)
        {
        }

        public TiffImageFormatEx(IDrawingFactory fact)
            : base(fact)
        {
        }

        /// <summary>
        /// Declares large-file output alongside normal file output, so SaveToFileLarge is available
        /// for this format.
        /// </summary>
        public override ProductionCapabilitiesFlags ProductionCapabilities => ProductionCapabilitiesFlags.LargeFileOutput | ProductionCapabilitiesFlags.FileOutput;

        public override void SaveToFileLarge(SaveImageToFileEventArgs e)
        {
            var tiledImageWriter = new TiledImageWriter();
            tiledImageWriter.Filename = e.Filename;
            tiledImageWriter.ImageFormat = this;

            // The handler is removed in finally, so the writer keeps no reference to this format
            // after the export, whether or not it succeeded.
            tiledImageWriter.ProgressChanged += TiledImageWriterProgressChanged;
            try
            {
                tiledImageWriter.ExportTiled();
                this.OnAfterSaveToFile(e, tiledImageWriter.Filename);
            }
            finally
            {
                tiledImageWriter.ProgressChanged -= TiledImageWriterProgressChanged;
            }
        }

        void TiledImageWriterProgressChanged(object sender, ProgressEventArgs e)
        {
            OnSaveToFileLargeProgress(e);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to report strip progress.
        /// </summary>
        protected virtual void OnSaveToFileLargeProgress(ProgressEventArgs e)
        {
        }
    }
}
