using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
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
                () => new SVGImageFormat(fact),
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
        /// The graphics export with dialog: the user chooses the part of the active page, the
        /// format and the size, then the file; the export runs afterwards and the file is opened
        /// when asked for.
        /// </summary>
        public static void DoExport(EMDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            var view = doc.ActivePage;
            if (view == null || view.MapContainer == null)
            {
                return;
            }

            using (var export = new EMWindowlessComponentGraphicsExportDocument())
            using (var dlg = new EMExportGraphicsDialog())
            {
                export.Document = doc;

                var page = new EMPageExportGraphics();
                var savePage = new EMExportGraphicsSavePage();
                page.ImageFormats = CreateFormats(null).ToArray();
                page.Document = export;
                page.Host = view.MapContainer;
                // The window is titled by the first page's caption on every page, as the other export wizards.
                dlg.Title = page.Caption;

                // The file page offers the chosen format's extension and a name from the chosen
                // part.
                savePage.PageActivating += (sender, e) =>
                {
                    BaseImageFormat format = page.ImageFormat;
                    if (format != null)
                    {
                        savePage.Filter = format.Filter;
                        savePage.DefaultExtension = format.DefaultExtension;
                        if (string.IsNullOrEmpty(savePage.Filename))
                        {
                            savePage.Filename = BriveVik.Common.Controls.Wizard.Special.FileChooseWizardPage.CreateFilename(page.SuggestedGraphicsName, format.DefaultExtension);
                        }
                    }
                };

                dlg.AddPage(page);
                dlg.AddPage(savePage);

                if (dlg.ShowDialog(doc.Form) != DialogResult.OK)
                {
                    return;
                }

                // Reading Document writes the page's settings into the export document.
                var configured = page.Document;
                configured.Filename = savePage.Filename;
                configured.Export();

                string produced = configured.LastProducedFilename ?? configured.Filename;
                if (savePage.OpenInBrowser && !string.IsNullOrEmpty(produced) && File.Exists(produced))
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(produced) { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        BriveVik.Common.Logging.TraceHelper.TraceError(ex, false);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the component (for a report: all its pages) in the given format (size and
        /// resolution already set) into the file, without asking anything; with exportPaper the
        /// sheet's background is drawn, as the graphics export's "Papier exportieren" does.
        /// </summary>
        public static void DoExportSilent(EMDocument doc, WindowlessComponent component, BaseImageFormat format, string filename, bool exportPaper = false)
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
                export.ExportPaper = exportPaper;
                export.Export();
            }
        }
    }
}
