/*
 * Presents a SkiaDocument as a PDF drawing target. A single document DPI value serves both axes
 * and both the logical and physical resolution. The device has no backing image, and it reports
 * alpha as unsupported.
 */
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Devices
{
    internal class PdfCreatorDevice : ISkiaDevice
    {
        public PdfCreatorDevice(SkiaDocument skiaDocument)
        {
            if (skiaDocument == null)
            {
                throw new System.ArgumentNullException(nameof(skiaDocument));
            }

            Document = skiaDocument;
        }

        public SkiaDocument Document { get; private set; }

        public float GetDpiX()
        {
            return Document.DpI;
        }

        public float GetDpiY()
        {
            return Document.DpI;
        }

        /// <summary>
        /// Returns null, so callers must handle the absence of a backing image for this device.
        /// </summary>
        public IImage GetBackingImage()
        {
            return null;
        }

        public GraphicsTechnology GetTechnology()
        {
            return GraphicsTechnology.SkiaPdf;
        }

        /// <summary>
        /// Reports no alpha support whatever the document holds.
        /// </summary>
        public bool IsAlphaChannelSupported()
        {
            return false;
        }

        public ResolutionInformation GetResolutionInformation()
        {
            // The int casts truncate, so a document DPI of 72.5 is reported as 72 in all four
            // fields.
            return new ResolutionInformation
            {
                LogicalDpiX = (int) GetDpiX(),
                LogicalDpiY = (int) GetDpiY(),
                PhysicalDpiX = (int) GetDpiX(),
                PhysicalDpiY = (int) GetDpiY()
            };
        }
    }
}
