/*
 * Exports sheets or report pages into a page-based document format and saves them as one file. The
 * interactive `DoExport` collects the formats that can be used here and offers them in a save
 * dialog. It maps the chosen filter back to a format, picks a range from the active page and calls
 * the non-interactive overload. That overload feeds the format page by page through `AddPage`,
 * either from a report generator or from each `MapView`'s `Zeichenflaeche`. It then calls `Save`
 * once, so each format instance collects the pages of a single file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.Controls;
using BriveVik.ImportExport.Export.DocumentFormat;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Export.DocumentExport {
    /// <summary>
    /// The document export: the sheets of a document (the current one, all of them) or the pages of
    /// a report are handed to a page based document format (Word, PowerPoint, ...) one by one and
    /// saved as one file.
    /// </summary>
    public static class DocumentExportProzess {

        /// <summary>
        /// Interactive export: the user picks the file and, through its extension, one of the
        /// registered formats; the current sheet is exported.
        /// </summary>
        public static void DoExport(EMDocument doc) {
            if (doc == null)
                throw new ArgumentNullException(nameof(doc));

            // Formats that fail to construct or report not `Available` are dropped; if none
            // remain, the export returns without showing anything.
            List<BasePaperBasedDocumentFormat> formats = CreateFormats();
            if (formats.Count == 0)
                return;

            using (var dlg = new SaveFileDialog()) {
                // The filter entries keep the order of `formats`, which the `FilterIndex` mapping
                // below depends on; the clamp keeps an out-of-range index on the first or last
                // format.
                dlg.Filter = string.Join("|", formats.Select(f => f.Filter));
                dlg.DefaultExt = formats[0].DefaultExtension;
                dlg.AddExtension = true;
                dlg.OverwritePrompt = true;
                dlg.FileName = doc.Caption;
                if (dlg.ShowDialog(doc.Form as IWin32Window) != DialogResult.OK)
                    return;

                // FilterIndex is 1-based.
                int index = Math.Max(0, Math.Min(formats.Count - 1, dlg.FilterIndex - 1));
                // Without an active page the whole document is exported instead of the current
                // sheet.
                DocumentExportRange range = doc.ActivePage != null ? DocumentExportRange.AktuelleSeite : DocumentExportRange.GanzeMappe;
                // `interactive` is true here, so a wait cursor is shown during the export.
                DoExport(doc, dlg.FileName, formats[index], range, null, true);
            }
        }

        /// <summary>
        /// Exports without asking anything. For <see cref="DocumentExportRange.Report"/> the pages
        /// of <paramref name="report"/> are generated and exported; with a null report the range
        /// decides alone.
        /// </summary>
        public static void DoExport(EMDocument doc, string filename, BasePaperBasedDocumentFormat format, DocumentExportRange range, EMReportComponent report, bool interactive) {
            if (doc == null)
                throw new ArgumentNullException(nameof(doc));
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));

            // The previous cursor is stored only when interactive and is restored in the finally
            // block even if adding pages or saving throws.
            Cursor oldCursor = interactive ? Cursor.Current : null;
            if (interactive)
                Cursor.Current = Cursors.WaitCursor;
            try {
                // A given report takes precedence over `range`; `Report` without a report fails
                // before any page is added or the file is saved.
                if (report != null || range == DocumentExportRange.Report) {
                    if (report == null)
                        throw new InvalidOperationException("Für den Export eines Reports ist kein Report angegeben.");
                    AddReportPages(doc, format, report);
                }
                else {
                    foreach (MapView mv in GetMapViews(doc, range)) {
                        // Views without a container or `Zeichenflaeche` are skipped, so the file
                        // can hold fewer pages than there are views, or none at all.
                        WindowlessContainer page = mv.MapContainer == null ? null : mv.MapContainer.Zeichenflaeche;
                        if (page != null)
                            format.AddPage(page);
                    }
                }

                // Saving happens once, after every page has been added to the same format
                // instance.
                format.Save(filename);
            }
            finally {
                if (interactive)
                    Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// One instance of every registered format that is available on this machine.
        /// </summary>
        private static List<BasePaperBasedDocumentFormat> CreateFormats() {
            var result = new List<BasePaperBasedDocumentFormat>();
            foreach (Type t in BasePaperBasedDocumentFormat.RegisteredDocumentExport) {
                BasePaperBasedDocumentFormat format;
                try {
                    // Each registered type needs a public parameterless constructor; a type that
                    // throws is traced and skipped instead of stopping the list.
                    format = (BasePaperBasedDocumentFormat)Activator.CreateInstance(t);
                }
                catch (Exception ex) {
                    BriveVik.Common.Logging.TraceHelper.TraceError(ex, false);
                    continue;
                }
                if (format != null && format.Available)
                    result.Add(format);
            }
            return result;
        }

        private static IEnumerable<MapView> GetMapViews(EMDocument doc, DocumentExportRange range) {
            // `AktuelleSeite` falls back to all map views when no page is active, and every other
            // non-report range also yields all map views.
            if (range == DocumentExportRange.AktuelleSeite && doc.ActivePage != null)
                return new[] { doc.ActivePage };
            return doc.FindTypedObject(typeof(MapView), false).OfType<MapView>();
        }

        private static void AddReportPages(EMDocument doc, BasePaperBasedDocumentFormat format, EMReportComponent report) {
            var gen = new EMReportGenerator();
            try {
                gen.Document = doc;
                // The cast throws if the component does not implement `IReport`, before `Start` is
                // called.
                gen.Report = (IReport)report;
                gen.Start();
                try {
                    // Pages are fetched one at a time and released right after use, even when
                    // `AddPage` throws; pages that are not `WindowlessContainer` are released
                    // without being exported.
                    for (int i = 0; i < gen.PageCount; i++) {
                        WindowlessComponent page = gen.GetPage(i);
                        try {
                            if (page is WindowlessContainer container)
                                format.AddPage(container);
                        }
                        finally {
                            gen.ReleasePage(page);
                        }
                    }
                }
                finally {
                    // `End` always follows a successful `Start`, even when a page fails.
                    gen.End();
                }
            }
            finally {
                // The generator is disposed even if `Start` or `End` throws.
                gen.Dispose();
            }
        }
    }
}
