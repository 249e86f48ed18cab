/*
 * Makes base-map files openable as documents. The open handler downloads a local copy of the file
 * and keeps the document's first map view. It inserts the map as a geographic layer onto that
 * view's paper, then optionally fits the paper to the map and opens the layer tables. The file
 * filter lists only those of five extensions whose map provider is installed. Three static
 * switches, all set true by the static constructor and shared by every instance, control the
 * optional steps. On any failure the document is closed and the exception rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Printing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.ControlUI.SpecialCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Resources = BriveVik.Easymap.App.Properties.Resources;


namespace BriveVik.Easymap.App.Factories
{
    /// <summary>
    /// Registers base-map files (melrania, shp, dik, refx, tab) as an openable format that builds a new
    /// document around the map instead of loading a saved document.
    /// </summary>
    class PhysicalMapFileFormat : FileFormatInfo
    {
        #region Konstruktion, Properties

        /// <summary>
        /// The switches are static, so changing one affects every later open through any instance
        /// of this format.
        /// </summary>
        static PhysicalMapFileFormat()
        {
            ReduceToOneMapView = true;
            AutoAdjustPaperSize = true;
            InsertGeographicLayerTables = true;
        }

        private static IEnumerable<string> GetAvailableExtensions()
        {
            // Extensions come from the installed providers' names, so one of the five types only
            // shows up in the filter when its provider is installed.
            return from p in PhysicalMapFactory.GetInstalledProviders() select p.Name;
        }

        private static string GetFilter(bool includeStar)
        {
            var builder = new StringBuilder();
            foreach (var extension in GetAvailableExtensions())
            {
                var lower = extension.ToLower();
                // Provider names are lowercased before the comparison, so any casing matches;
                // providers for other file types are skipped.
                if (lower != "melrania" && lower != "shp" && lower != "dik" && lower != "refx" && lower != "tab") continue;
                if (builder.Length > 0) builder.Append(";");
                // With the star the result reads "*.melrania;*.shp", without it ".melrania;.shp"; the
                // separator goes in only between entries.
                if (includeStar) builder.Append("*");
                builder.AppendFormat(".{0}", lower);
            }
            return builder.ToString();
        }

        private static string GetFilterText()
        {
            var builder = new StringBuilder();
            // The display text is the label followed by the starred list, for example
            // "Kartengrundlagen (*.shp;*.tab)".
            builder.Append("Kartengrundlagen");
            builder.Append(" (");
            builder.Append(GetFilter(true));
            builder.Append(")");
            return builder.ToString();
        }

        /// <summary>
        /// The base class gets the display text, the starred pattern, the bare extensions and
        /// OpenDirect as the open callback; all three strings are built when the instance is
        /// constructed.
        /// </summary>
        public PhysicalMapFileFormat() : base(GetFilterText(), GetFilter(true), GetFilter(false), OpenDirect)
        {
            IsDefaultFileFormat = false;
        }

        public static bool ReduceToOneMapView { get; set; }
        public static bool AutoAdjustPaperSize { get; set; }
        public static bool InsertGeographicLayerTables { get; set; }

        #endregion

        #region Öffnen

        private static async void OpenDirect(object sender, FileFormatArgs e)
        {
            // Without a supplied document, a new empty one is created that skips the welcome
            // screen and is marked as not the default document.
            if (e.Document == null)
            {
                TraceHelper.Assert(false, "Kommt dieser Fall vor? Besser ist es, das Dokument außerhalb zu erzeugen und in den Args mitzugeben, weil hier Infos fehlen (z.B. Show-Flag)");
                e.Document = EMApplication.Current.CreateDoc(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true) { SkipWelcomeScreen = true }, true);
                e.Document.IsDefaultDoc = false;
            }
            var doc = e.Document;
            try
            {
                var fpArgs = new FileProviderArgs(e.Filename, doc.Form.ToIWindow()) { Name = e.Name };
                // The download may rename the file through fpArgs, so the name is copied back to
                // e.Name afterwards.
                var fpInfo = FileManager.Instance.DownloadLocalCopyAsync(fpArgs).WaitModal().Result;
                if (e.Name != fpArgs.Name)
                    e.Name = fpArgs.Name;
                // From here on e.Filename is the local copy, used for the paper caption and the
                // layer factory, while e.Name stays the display name used for the document caption
                // and the error message.
                e.Filename = fpInfo.LocalFilename;
                // A null Exists counts as missing, just like false.
                if (!fpInfo.Exists.GetValueOrDefault())
                    throw new FileNotFoundException(string.Format(Resources.ErrorFileNotFound0, e.Name), e.Name, fpInfo.Exception);
                var main = doc.MainForm as MainForm;
                doc.Caption = Path.GetFileNameWithoutExtension(e.Name);
                // CreateMapView only picks the document's first existing map view, possibly
                // deleting the others; it returns null when the document has none.
                var mapView = CreateMapView(doc);
                if (mapView == null)
                    throw new InvalidOperationException("475943905: CreateMapView fehlgeschlagen");
                mapView.Caption = "Melrania-Ansicht";
                var paper = mapView.MapContainer.Zeichenflaeche;
                paper.Caption = Path.GetFileNameWithoutExtension(e.Filename);
                // The layer factory is chosen from the local filename and must be an
                // EMGeographicLayerFactory, otherwise opening fails.
                var argsFactory = FilenameClipboardFormat.GetGeographicLayerFactoryForFile(e.Document, e.Filename) as EMGeographicLayerFactory;
                if (argsFactory == null)
                    throw new InvalidOperationException();
                argsFactory.Document = e.Document;
                // Dialogs are allowed only when the document is shown and the process runs
                // interactively.
                argsFactory.AllowUI = (e.Document.Show && GlobalConfig.UserInteractive);

                argsFactory.CreateAndInsert(paper);

                // The paper's first child is taken as the map; if it is not a GeographicArea,
                // karte is null and both following steps return without effect.
                var karte = paper.Childs.Cast<WindowlessComponent>().FirstOrDefault() as GeographicArea;
                if (AutoAdjustPaperSize)
                    DoAdjustPaperSize(paper, karte);

                if (doc.Show && InsertGeographicLayerTables)
                    await DoShowGeographicLayerTablesAsync(doc, karte);

                if (doc.Show)
                    await DocumentHelper.ShowInhaltAsync(e.Document);

                // Clearing the undo history and the modified flag makes the freshly built document
                // open as unchanged, with no way to undo the setup steps.
                e.Document.UndoManager.Clear();
                e.Document.Modified = false;
            }
            catch (Exception)
            {
                // An error while closing the half-built document is only reported, so the rethrow
                // below still carries the original exception.
                try
                {
                    EMApplication.Current.CloseDocument(e.Document, false);
                }
                catch (Exception ex2)
                {
                    TraceHelper.TraceAndReportError(ex2, true);
                }
                throw;
            }
        }

        private static MapView CreateMapView(EMDocument doc)
        {
            var mapViews = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<MapView>(doc.NodeManager, false);

            // The loop starts at index 1 to keep the first view; with three views, those at
            // indices 1 and 2 are deleted.
            if (ReduceToOneMapView)
                for (int i = 1; i < mapViews.Count; i++)
                    DocumentHelper.DeleteComponent(doc, mapViews[i]);

            var mapView = mapViews.FirstOrDefault();
            return mapView;
        }

        private static void DoAdjustPaperSize(Paper control, GeographicArea karte)
        {
            // Without a map or a paper the page size is left as it is.
            if (karte == null || control == null) return;
            var oldPaperSettings = control.LogicalPageSettings;
            var width = oldPaperSettings.OuterBounds.Width;
            var height = oldPaperSettings.OuterBounds.Height;
            ParallelogramF dfi = karte.DefaultIntendedViewport;
            // The longer side of the current page is kept and the map viewport's aspect ratio sets
            // the other. Example: page 297 by 210, viewport 400 by 100 gives width 297 and height
            // 297*100/400 = 74.25; viewport 100 by 200 gives height 297 and width 148.5.
            float size = Math.Max(width, height);
            if (dfi.Width > dfi.Height)
            {
                width = size;
                height = width * dfi.Height / dfi.Width;
            }
            else
            {
                height = size;
                width = height * dfi.Width / dfi.Height;
            }
            var dips = new DeviceIndependentPageSettings(width, height, new float[4], oldPaperSettings.Unit);
            // Only the logical page changes; the physical settings, overlap and unit are passed on
            // unchanged.
            control.SetPageParameters(dips, control.PhysicalPageSettings, control.Overlap, true);
        }


        private static async Task DoShowGeographicLayerTablesAsync(EMDocument doc, GeographicArea karte)
        {
            if (karte == null) return;
            foreach (var item in BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<GeographicLayer>(karte, false))
            {
                // Border and border-text layers get no table.
                if (item.LogicalLayer is ILogicalDeadBorderLayer ||
                    item.LogicalLayer is ILogicalTopoBorderLayer ||
                    item.LogicalLayer is ILogicalBordertextLayer) continue;
                var cmd = new CommandOpenGeographicLayerTable(item, doc);
                // Update refreshes Enabled and Visible before they are checked; tables open one
                // after another, each awaited before the next.
                cmd.Update(null);
                if (cmd.Enabled && cmd.Visible)
                    await cmd.ExecuteAsync(null);
            }
        }

        #endregion
    }
}
