using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
    /// <summary>
    /// The graphics export of the program: the image formats offered and the export of a component
    /// (a page, a map, a report) into a file without any dialog.
    /// </summary>
    internal static class GrafikExportProzess
    {
        /// <summary>
        /// The image formats, drawn with the given factory (null: the GDI+ factory), followed by
        /// the formats registered by plug-ins. Formats not available on this machine are left out.
        /// </summary>
        public static List<BaseImageFormat> CreateFormats(IDrawingFactory factory)
        {
            IDrawingFactory fact = factory ?? BriveVik.Drawing.Winforms.WinformsFactory.Default;
            var candidates = new List<Func<BaseImageFormat>>
            {
                () => new PNGImageFormat(fact),
                () => new JPGImageFormat(fact),
                () => new BMPImageFormat(fact),
                () => new TIFFImageFormat(fact),
                () => new MetafileImageFormat(fact),
                () => new EMFPlusImageFormat(fact),
                () => PdfFormatSelector.CreatePdfExportFormat(fact),
            };

            var result = new List<BaseImageFormat>();
            foreach (var create in candidates)
            {
                BaseImageFormat format;
                try
                {
                    format = create();
                }
                catch (Exception ex)
                {
                    // A format whose backend is missing here is not offered.
                    BriveVik.Common.Logging.TraceHelper.TraceError(ex, false);
                    continue;
                }
                if (format != null && format.Available)
                {
                    result.Add(format);
                }
            }
            foreach (BaseImageFormat format in BaseImageFormat.AdditionalFormats)
            {
                if (format != null && format.Available && !result.Contains(format))
                {
                    result.Add(format);
                }
            }
            return result;
        }

        /// <summary>
        /// Exports the component (for a report: all its pages) in the given format (size and
        /// resolution already set) into the file, without asking anything.
        /// </summary>
        public static void DoExportSilent(EMDocument doc, WindowlessComponent component, BaseImageFormat format, string filename)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            using (var export = new EMWindowlessComponentGraphicsExportDocument())
            {
                export.Document = doc;
                export.Component = component;
                export.ImageFormat = format;
                export.Filename = filename;
                export.UseWaitDialog = false;
                export.Export();
            }
        }
    }
}
